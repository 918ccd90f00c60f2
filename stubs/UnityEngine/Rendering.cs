// A plain stand-in for the Unity engine's cameras, lights, renderers, particles, GUI texts, animators and UI: plain state that the scripts set and the host shows.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>
		/// With no object tagged MainCamera, this stub throws a NullReferenceException, where
		/// Unity's Camera.main gives null.
		/// </summary>
		public static Camera main { get { return GameObject.FindWithTag("MainCamera").GetComponent<Camera>(); } }
	}

	public class Light : Behaviour
	{
		public Color color;
		public float intensity;
		float lightRange;

		// never below 0, as in the engine
		public float range { get { return lightRange; } set { lightRange = Math.Max(0, value); } }
	}

	public class LensFlare : Behaviour
	{
		public Color color;
		public float brightness;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class Material : Object
	{
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
	}

	public class TrailRenderer : Renderer
	{
		public float time, startWidth, endWidth;
		public Material material;
	}

	public enum ParticleSystemSimulationSpace { Local, World }

	public class ParticleSystem : Component
	{
		public bool enableEmission;
		public float emissionRate;
		public ParticleSystemSimulationSpace simulationSpace;
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation = new Color[5];
		public float sizeGrow;
	}

	public enum FontStyle { Normal, Bold }

	public class GUIText : Behaviour
	{
		public string text = "";
		public Color color;
		public FontStyle fontStyle;
		public int fontSize;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public bool GetBool(string name) { bool value; bools.TryGetValue(name, out value); return value; }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public bool interactable = true;

		public void Select() { EventSystems.EventSystem.current.currentSelectedGameObject = gameObject; }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public static EventSystem current;
		public GameObject currentSelectedGameObject;

		public EventSystem() { current = this; }
	}
}
