// A plain stand-in for the Unity engine's loop, time, input, screen and application: the host's part, driven by the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Engine
	{
		// what the player holds this frame and held the frame before: button names ("mouse" for the left mouse button), and axis values
		public static HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		static List<KeyValuePair<float, IEnumerator>> waiting = new List<KeyValuePair<float, IEnumerator>>();

		// one 0.02 s frame in the engine's order
		public static void Frame()
		{
			Time.deltaTime = 0.02f * Time.timeScale;
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>().Where(b => !b.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start", null);
			}
			if (Time.timeScale > 0)
			{
				SendAll("FixedUpdate");
				Physics.Step();
			}
			SendAll("Update");
			foreach (var routine in waiting.Where(w => w.Key <= Time.time).ToList())
			{
				waiting.Remove(routine);
				Run(routine.Value);
			}
			foreach (AudioSource source in All<AudioSource>()) source.Advance();
			Time.time += Time.deltaTime;
			heldBefore = new HashSet<string>(held);
		}

		// empties the scene and the engine's state
		public static void Clear()
		{
			GameObject.all.Clear();
			waiting.Clear();
			held.Clear();
			heldBefore.Clear();
			axes.Clear();
			Physics.touching.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			AudioListener.pause = false;
			EventSystem.current = null;
		}

		// sends a message to every enabled script of the active objects
		public static void SendAll(string message)
		{
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>().Where(b => b.enabled)) Send(behaviour, message, null);
		}

		internal static void Send(GameObject target, string message, object argument)
		{
			foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList()) Send(behaviour, message, argument);
		}

		// a message is a method of that name, private or public, with or without its parameter
		static void Send(MonoBehaviour behaviour, string message, object argument)
		{
			MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null) method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
		}

		internal static List<T> All<T>()
		{
			return GameObject.all.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
		}

		// runs a coroutine up to its next yield; a WaitForSeconds puts it off by that much game time
		internal static void Run(IEnumerator routine)
		{
			if (!routine.MoveNext()) return;
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			waiting.Add(new KeyValuePair<float, IEnumerator>(Time.time + (wait == null ? 0 : wait.seconds), routine));
		}
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
	}

	public static class Input
	{
		public static bool GetButton(string buttonName) { return Engine.held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return Engine.held.Contains(buttonName) && !Engine.heldBefore.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return !Engine.held.Contains(buttonName) && Engine.heldBefore.Contains(buttonName); }
		public static bool GetMouseButton(int button) { return Engine.held.Contains("mouse"); }

		public static float GetAxis(string axisName)
		{
			float value;
			Engine.axes.TryGetValue(axisName, out value);
			return value;
		}
	}

	public struct Resolution
	{
		public int width, height;
	}

	// the window; the host resizes it by setting width and height
	public static class Screen
	{
		public static int width = 1280, height = 808;
		public static bool fullScreen;
		public static Resolution currentResolution = new Resolution { width = 1280, height = 808 };

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Application
	{
		// opening a browser is the host's: it is told on standard output
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}
}
