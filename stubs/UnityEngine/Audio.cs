// A plain stand-in for the Unity engine's audio: clips of samples, sources that play them, the listener's pause, and the spectrum of what plays.
using System;

namespace UnityEngine
{
	public enum FFTWindow { Hamming }

	public class AudioClip : Object
	{
		public float[] samples;
		public int frequency;
	}

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public bool mute, isPlaying;
		// the host's record of the last clip played over this source
		public AudioClip lastOneShot;
		float position;

		public void Play()
		{
			isPlaying = true;
			position = 0;
		}

		public void Stop() { isPlaying = false; }

		/// <summary>
		/// Only records the clip, unlike Unity, which plays it.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }

		// a frame of play at this pitch, the clip looping, unless the listener is paused
		internal void Advance()
		{
			if (isPlaying && !AudioListener.pause) position = (position + 0.02f * pitch * clip.frequency) % clip.samples.Length;
		}

		// magnitudes of a Hamming-windowed DFT of 2n samples from the play position: n bins from 0 to half the frequency
		public float[] GetSpectrumData(int numSamples, int channel, FFTWindow window)
		{
			float[] spectrum = new float[numSamples];
			int length = 2 * numSamples;
			for (int bin = 0; isPlaying && bin < numSamples; bin++)
			{
				double real = 0, imaginary = 0;
				for (int i = 0; i < length; i++)
				{
					double sample = clip.samples[((int)position + i) % clip.samples.Length] * (0.54 - 0.46 * Math.Cos(2 * Math.PI * i / (length - 1)));
					real += sample * Math.Cos(2 * Math.PI * bin * i / length);
					imaginary -= sample * Math.Sin(2 * Math.PI * bin * i / length);
				}
				spectrum[bin] = (float)(Math.Sqrt(real * real + imaginary * imaginary) / numSamples);
			}
			return spectrum;
		}
	}
}
