/*
 * Reads commands from standard input and prints one status line for each non-blank line, running
 * the game through the static Engine. Command splits off the first word: "click" calls a menu
 * method by reflection, "focus" sends OnApplicationFocus to every enabled script, "screen" resizes
 * the window and runs one frame, and anything else is a frame count followed by inputs. Those
 * inputs sit in Engine.held and Engine.axes only for that line's frames and are cleared
 * afterwards. Status then reads the scene's ship, texts, cameras, audio and effects into one line
 * separated by " | ".
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// plays the host's part: runs the game's frames from typed commands and prints what the game shows after each
public static class Program
{
	public static void Main()
	{
		// With the invariant culture, every "F1"/"F2" format and every parse uses '.' as the
		// decimal point on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scene scene = new Scene();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length > 0) Console.WriteLine(Command(scene, line.Trim()));
		}
	}

	// "<frames> [input, input, ...]", "click <name>", "focus" or "screen <w> <h>"
	public static string Command(Scene scene, string line)
	{
		// The split makes at most two parts, so "20 Accelerate, hor=0.2" becomes "20" and
		// "Accelerate, hor=0.2".
		string[] words = line.Split(new[] { ' ' }, 2);
		if (words[0] == "click")
		{
			// The rest of the line must name a public, parameterless method of UIManagerScript. It
			// runs at once on the scene's menu and no frame passes.
			typeof(UIManagerScript).GetMethod(words[1]).Invoke(scene.menu, null);
		}
		else if (words[0] == "focus")
		{
			Engine.SendAll("OnApplicationFocus");
		}
		else if (words[0] == "screen")
		{
			string[] size = words[1].Split(' ');
			// One frame follows the resize so that scripts see the new size in their Start or
			// Update.
			Screen.width = int.Parse(size[0]);
			Screen.height = int.Parse(size[1]);
			Engine.Frame();
		}
		else
		{
			// "Accelerate, hor=0.2" holds the button Accelerate and sets axis hor to 0.2. A bare
			// count such as "50" runs frames with nothing held.
			foreach (string input in (words.Length > 1 ? words[1] : "").Split(',').Select(i => i.Trim()).Where(i => i.Length > 0))
			{
				string[] axis = input.Split('=');
				if (axis.Length == 2) Engine.axes[axis[0]] = float.Parse(axis[1], CultureInfo.InvariantCulture);
				else Engine.held.Add(input);
			}
			// a line presses its buttons anew, even those the line before held
			Engine.heldBefore.ExceptWith(Engine.held);
			// A count of zero or less runs no frame, but inputs still reach heldBefore through the
			// line above.
			for (int frame = int.Parse(words[0]); frame > 0; frame--) Engine.Frame();
			// Clearing after the frames makes the next line's first frame see these buttons in
			// heldBefore but not in held. That is a release for GetButtonUp.
			Engine.held.Clear();
			Engine.axes.Clear();
		}
		// A click or a focus line also prints the status.
		return Status(scene);
	}

	static string Status(Scene scene)
	{
		// The status relies on the ship's AudioSource order: index 0 gives the engine pitch and
		// index 2 the music. It also needs a current EventSystem and an object named "halo".
		machine ship = scene.ship;
		AudioSource[] sources = ship.GetComponents<AudioSource>();
		AudioSource music = sources[2];
		TrailRenderer trail = ship.GetComponent<TrailRenderer>();
		GameObject selected = EventSystem.current.currentSelectedGameObject;
		Transform camera = scene.mainCamera.transform;
		GameObject halo = GameObject.Find("halo");
		return string.Join(" | ",
			"t " + Time.time.ToString("F2"),
			"ship " + Show(ship.transform.position),
			"speed \"" + scene.speedText.text + "\"",
			"time \"" + scene.timeText.text.Replace("\n", " / ") + "\"",
			"roof \"" + scene.resetText.text + "\"",
			"blink " + (scene.blinkText.enabled ? "\"" + scene.blinkText.text + "\"" : "off"),
			"HUD " + (ship.HUD.activeSelf ? "on" : "off"),
			"hidden main " + scene.menu.main.GetBool("isHidden") + " credits " + scene.menu.credits_content.GetBool("isHidden") + " controls " + scene.menu.controls_content.GetBool("isHidden"),
			"selected " + (selected == null ? "none" : "\"" + selected.transform.GetComponentInChildren<Text>().text + "\""),
			"timeScale " + Time.timeScale,
			"audio paused " + AudioListener.pause,
			"music " + (music.isPlaying ? "playing" : "stopped") + (music.mute ? " muted" : "") + " pitch " + music.pitch.ToString("F3"),
			"engine pitch " + sources[0].pitch.ToString("F2"),
			"thruster " + Show(ship.thruster),
			"halo " + Show(halo.GetComponent<Light>()) + " flare " + halo.GetComponent<LensFlare>().brightness.ToString("F2"),
			"trail " + trail.startWidth.ToString("F2") + "/" + trail.endWidth.ToString("F2"),
			"camera " + Show(camera.position) + " fov " + scene.mainCamera.fieldOfView.ToString("F1") + " copy " + scene.secondCamera.fieldOfView.ToString("F1"),
			"sparks " + (ship.sparks.enableEmission ? "on" : "off") + " slide " + (ship.GetComponent<ParticleSystem>().enableEmission ? "on" : "off") + " boost " + ship.boostParticles.emissionRate.ToString("F0"),
			"outline " + (ship.outline.GetComponent<Renderer>().enabled ? "on" : "off"),
			"font " + scene.resetText.fontSize);
	}

	static string Show(Light light)
	{
		// Each colour channel is shown with one decimal and the range with two.
		return "(" + light.color.r.ToString("F1") + "," + light.color.g.ToString("F1") + "," + light.color.b.ToString("F1") + ") range " + light.range.ToString("F2");
	}

	static string Show(Vector3 v)
	{
		return "(" + v.x.ToString("F1") + ", " + v.y.ToString("F1") + ", " + v.z.ToString("F1") + ")";
	}
}
