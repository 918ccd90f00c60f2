/*
 * Drives a fresh scene and checks that music, trail, halo, flare and HUD fonts follow the ship's
 * state. It reads the private field lastHeight of the resize component by reflection to see when
 * the screen height was last polled. A second EffectsTests instance clears the static engine, so
 * only its own scene runs after construction.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class EffectsTests : GameTest
{
	AudioSource Music() { return scene.ship.GetComponents<AudioSource>()[2]; }

	[Fact]
	public void MusicMuteAndPitchAndTheTrailFollowThePlayAndTheSpectrum()
	{
		Type("5", "click GameStart", "20", "1 Accelerate", "100", "100 Accelerate");
		float cruising = Music().pitch;
		TrailRenderer trail = scene.ship.GetComponent<TrailRenderer>();
		float start = trail.startWidth, end = trail.endWidth;
		Assert.True(Music().isPlaying);
		Assert.True(start > 0 && end > 0);
		// Alpha is the fourth channel of the _TintColor entry in the trail material.
		Assert.True(trail.material.colors["_TintColor"].a > 0.2f);
		Type("10");
		Assert.NotEqual(start, trail.startWidth);
		Assert.NotEqual(end, trail.endWidth);
		// Music held for two frames toggles mute only once.
		Type("2 Music");
		Assert.True(Music().mute);
		Type("2 Music");
		Assert.False(Music().mute);
		// a press counts once: kept over a paused frame, used by one of two physics steps in a frame
		Type("1 Start", "1 Music", "1 Cancel", "1");
		Assert.True(Music().mute);
		Type("1 Music");
		// These two FixedUpdate messages run outside Engine.Frame, so held and heldBefore stay as
		// the last frame left them.
		Engine.SendAll("FixedUpdate");
		Engine.SendAll("FixedUpdate");
		Assert.False(Music().mute);
		Type("2 Boost", "1");
		Assert.True(trail.material.colors["_TintColor"].r > 1);

		// This ship hovers without accelerating for the final 100 frames, and its music pitch must
		// be lower than the cruising one.
		EffectsTests parked = new EffectsTests();
		parked.Type("5", "click GameStart", "20", "1 Accelerate", "100", "100");
		Assert.True(cruising > parked.Music().pitch);
	}

	[Fact]
	public void HaloFlareAndTrailParticlesFollowTheThruster()
	{
		Type("5", "click GameStart", "20", "1 Accelerate", "100", "2 Boost", "5");
		Light thruster = scene.ship.thruster, halo = GameObject.Find("halo").GetComponent<Light>();
		Assert.True(thruster.color.b > 0);
		Assert.Equal(thruster.color, halo.color);
		// With a thruster range of 2.6 the halo range must lie between 3 and 4.
		Assert.InRange(halo.range, (thruster.range - .6f) * 1.5f, (thruster.range - .6f) * 2f);
		Assert.Equal(thruster.color, GameObject.Find("halo").GetComponent<LensFlare>().color);
		Assert.True(GameObject.Find("halo").GetComponent<LensFlare>().brightness > 0);
		Assert.Equal(thruster.color, GameObject.Find("thrustTrail").GetComponent<ParticleAnimator>().colorAnimation[0]);
	}

	[Fact]
	public void HudFontsFollowTheScreenHeightWhichIsPolledEveryThreeTenths()
	{
		FieldInfo lastHeight = typeof(resize).GetField("lastHeight", BindingFlags.NonPublic | BindingFlags.Instance);
		resize poll = scene.mainCamera.GetComponent<resize>();
		// The screen command's single frame already gives all four texts font size 16, while
		// lastHeight still holds 808.
		Type("5", "click GameStart", "screen 1280 404");
		foreach (GUIText text in new[] { scene.speedText, scene.timeText, scene.resetText, scene.blinkText }) Assert.Equal(16, text.fontSize);
		Assert.Equal(808, lastHeight.GetValue(poll));
		// At 0.02 s a frame, 15 frames make 0.3 s, and lastHeight then reads 404.
		Type("15");
		Assert.Equal(404, lastHeight.GetValue(poll));
	}
}
