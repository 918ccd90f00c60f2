/*
 * Builds the race scene in code: solid boxes for the track and a wall, trigger boxes carrying the
 * gate and death-zone scripts, the HUD texts, the player machine with its audio, lights and
 * particles, two cameras and the menu. Objects are made in an order that lets later ones take
 * references to earlier ones. The texts exist before the machine and menu are handed them, and the
 * thruster light exists before the halo and trail that share it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// the objects the game's scene would hold, built in code with their tags, layers and inspector values
public class Scene
{
	public machine ship;
	public GUIText speedText, timeText, resetText, blinkText;
	public UIManagerScript menu;
	public Camera mainCamera, secondCamera;

	public Scene()
	{
		// the track on the hover layer, its gates in order along it, a wall, and the death zone round it all
		Box("track", 9, new Vector3(0, -0.5f, 1900), new Vector3(400, 1, 4200));
		// Each gate is a 2-deep trigger across the 400-wide track. The finish spans z 49 to 51, so
		// the machine, spanning z -2 to 2, starts just short of it.
		Box("finish", 2, new Vector3(0, 10, 50), new Vector3(400, 40, 2), "Finish").gameObject.AddComponent<trigger>();
		Box("check1", 2, new Vector3(0, 10, 600), new Vector3(400, 40, 2), "check1").gameObject.AddComponent<trigger>();
		Box("check2", 2, new Vector3(0, 10, 1200), new Vector3(400, 40, 2), "check2").gameObject.AddComponent<trigger>();
		Box("wall", 0, new Vector3(-21, 50, 600), new Vector3(2, 100, 1000));
		// Passing "Untagged" makes this box a trigger while its tag stays the default. It spans x
		// -400..400, y -50..150 and z -400..4400, so the machine is inside it from the first
		// physics step.
		Box("deathZone", 2, new Vector3(0, 50, 2000), new Vector3(800, 200, 4800), "Untagged").gameObject.AddComponent<deathZone>();

		GameObject HUD = new GameObject("HUD");
		speedText = Text("speedText", HUD.transform);
		timeText = Text("timeText", HUD.transform);
		resetText = Text("resetText", null);
		blinkText = Text("blinkText", null);

		GameObject machine = new GameObject("machine") { tag = "Player", layer = 8 };
		// With the 2x1x4 box below, the machine spans y 0 to 1, flush on the track's top face at y
		// 0. The overlap test is strict, so resting there is not yet a collision.
		machine.transform.position = new Vector3(0, 0.5f, 0);
		ship = machine.AddComponent<machine>();
		machine.AddComponent<Rigidbody>();
		machine.AddComponent<Collider>().size = new Vector3(2, 1, 4);
		// The sources come back in the order they were added: index 2 plays the music, and index 3
		// holds the boost clip that is also kept on the script.
		for (int i = 0; i < 4; i++) machine.AddComponent<AudioSource>();
		AudioSource[] sources = ship.GetComponents<AudioSource>();
		sources[2].clip = Music();
		ship.impact = Blank("impact");
		ship.boostSound = sources[3].clip = Blank("boost");
		machine.AddComponent<TrailRenderer>().material = new Material();
		machine.AddComponent<ParticleSystem>();
		ship.speedText = speedText;
		ship.timeText = timeText;
		ship.resetText = resetText;
		ship.blinkText = blinkText;
		ship.HUD = HUD;
		ship.thruster = Child("thruster", machine).AddComponent<Light>();
		GameObject halo = Child("halo", machine);
		halo.AddComponent<Light>();
		halo.AddComponent<LensFlare>();
		halo.AddComponent<thrustHalo>().thruster = ship.thruster;
		GameObject trail = Child("thrustTrail", machine);
		ship.thrustTrail = trail.AddComponent<ParticleAnimator>();
		trail.AddComponent<thrustTrail>().thruster = ship.thruster;
		ship.outline = Child("outline", machine);
		ship.outline.AddComponent<Renderer>().enabled = false;
		ship.sparks = Child("sparks", machine).AddComponent<ParticleSystem>();
		ship.boostParticles = Child("boostParticles", machine).AddComponent<ParticleSystem>();

		GameObject main = new GameObject("Main Camera") { tag = "MainCamera" };
		mainCamera = main.AddComponent<Camera>();
		main.AddComponent<cameraControl>();
		main.AddComponent<AudioListener>();
		main.AddComponent<resize>();
		GameObject second = new GameObject("Second Camera");
		secondCamera = second.AddComponent<Camera>();
		second.AddComponent<copycam>().cam = mainCamera;

		// the menu: its panels' animators and eight buttons in the order the script's indices imply
		GameObject UI = new GameObject("menu") { tag = "menu" };
		menu = UI.AddComponent<UIManagerScript>();
		menu.machine = machine;
		menu.main = Panel("main", false);
		menu.credits_content = Panel("credits", true);
		menu.controls_content = Panel("controls", true);
		// Constructing the EventSystem makes it EventSystem.current, which Button.Select writes
		// to.
		menu.eventsystem = new GameObject("EventSystem").AddComponent<EventSystem>();
		menu.blinkText = blinkText;
		foreach (string label in new[] { "play", "controls", "credits", "talnera", "unity3d", "ethan", "water", "back" })
		{
			GameObject button = Child(label, UI);
			button.AddComponent<Button>();
			Child("Text", button).AddComponent<Text>().text = label;
		}
	}

	static Collider Box(string name, int layer, Vector3 position, Vector3 size, string tag = null)
	{
		GameObject box = new GameObject(name) { layer = layer };
		box.transform.position = position;
		Collider collider = box.AddComponent<Collider>();
		collider.size = size;
		// A box is a trigger exactly when a tag is passed, even "Untagged"; the track and the wall
		// get none and stay solid.
		collider.isTrigger = tag != null;
		if (tag != null) box.tag = tag;
		return collider;
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject child = new GameObject(name);
		child.transform.position = parent.transform.position;
		child.transform.parent = parent.transform;
		return child;
	}

	static GUIText Text(string name, Transform parent)
	{
		GameObject text = new GameObject(name);
		text.transform.parent = parent;
		text.AddComponent<fontscaling>();
		GUIText guiText = text.AddComponent<GUIText>();
		guiText.fontSize = 32;
		return guiText;
	}

	static Animator Panel(string name, bool hidden)
	{
		Animator animator = new GameObject(name).AddComponent<Animator>();
		animator.SetBool("isHidden", hidden);
		return animator;
	}

	// missing art: a second of silence
	static AudioClip Blank(string name)
	{
		return new AudioClip { name = name, samples = new float[8000], frequency = 8000 };
	}

	// four seconds of a low and a high tone, swelling in turn, so both ends of the spectrum move
	static AudioClip Music()
	{
		AudioClip clip = Blank("music");
		clip.samples = new float[32000];
		for (int i = 0; i < clip.samples.Length; i++)
		{
			double t = i / 8000.0;
			// The 200 Hz tone's gain, 0.6+0.4 sin(πt), swings from 0.2 to 1 over 2 s, and the 3700
			// Hz tone's gain does the same with cos. At t = 1 the gains are 0.6 and 0.2. The peak,
			// 0.5 + 0.2 = 0.7, stays within -1..1.
			clip.samples[i] = (float)(0.5 * Math.Sin(2 * Math.PI * 200 * t) * (0.6 + 0.4 * Math.Sin(Math.PI * t)) + 0.2 * Math.Sin(2 * Math.PI * 3700 * t) * (0.6 + 0.4 * Math.Cos(Math.PI * t)));
		}
		return clip;
	}
}
