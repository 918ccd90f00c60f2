/*
 * Drives a fresh scene through typed command lines and checks the ship's flight, HUD texts, audio
 * sources and effects. Hover and DriveOffTheSide are command sequences that later steps build on.
 * Constructing another DrivingTests calls Engine.Clear, because the engine's state is static.
 * After that only the new instance's scene takes part in frames.
 */
using UnityEngine;
using Xunit;

public class DrivingTests : GameTest
{
	/// <summary>
	/// Sources returns the ship's audio sources in component order. The tests read index 0 as the
	/// engine, 1 as the scrape, 2 as the music and 3 as the boost.
	/// </summary>
	Rigidbody Body() { return scene.ship.GetComponent<Rigidbody>(); }
	AudioSource[] Sources() { return scene.ship.GetComponents<AudioSource>(); }

	// starts a race and lets the engine lift the ship to its hover height
	void Hover() { Type("5", "click GameStart", "20", "1 Accelerate", "100"); }

	// from the start, steers off the right side of the track at speed
	void DriveOffTheSide() { Type("100 Accelerate", "20 Accelerate, hor=0.2", "105 Accelerate"); }

	/// <summary>
	/// A one-frame Accelerate tap in Hover leaves the ship hovering between 3.5 and 5.5. A
	/// one-frame Brake tap at rest then brings it down to 0.5 within 50 frames, with the thruster
	/// range at zero and the engine pitch near zero.
	/// </summary>
	[Fact]
	public void ReleasingAccelerateLiftsTheShipAndBrakeAtRestSettlesIt()
	{
		Hover();
		Assert.InRange(scene.ship.transform.position.y, 3.5f, 5.5f);
		Assert.True(scene.ship.thruster.range > 1);
		Assert.True(Sources()[0].pitch > 0.2f);
		Type("1 Brake", "50");
		Assert.Equal(0.5f, scene.ship.transform.position.y, 2);
		Assert.Equal(0, scene.ship.thruster.range);
		Assert.True(Sources()[0].pitch < 0.05f);
	}

	[Fact]
	public void AcceleratingSpeedsTheShipAlongItsNoseWithTheCameraBehind()
	{
		Hover();
		Type("100 Accelerate");
		// The speed text must hold bare digits, because int.Parse fails on anything else.
		int speed = int.Parse(scene.speedText.text);
		Assert.True(speed > 500);
		Assert.True(scene.ship.transform.position.z > 150);
		Assert.InRange(scene.mainCamera.transform.position.z, scene.ship.transform.position.z - 12, scene.ship.transform.position.z - 8);
		// speed / 200 is integer division, so a speed of 650 demands a field of view above 63.
		Assert.True(scene.mainCamera.fieldOfView > 60 + speed / 200);
		Assert.Equal(scene.mainCamera.fieldOfView, scene.secondCamera.fieldOfView);
		Type("50 Brake");
		Assert.True(int.Parse(scene.speedText.text) < speed / 2);
	}

	[Fact]
	public void BoostPushesTheShipWithSoundBlueThrusterAndParticles()
	{
		Hover();
		// Boost is held for two frames and then the ship coasts for 20. The speed must still
		// exceed 1000, the fourth source must be playing and the thruster's blue channel must be
		// above 1.
		Type("2 Boost", "20");
		Assert.True(int.Parse(scene.speedText.text) > 1000);
		Assert.True(Sources()[3].isPlaying);
		Assert.True(scene.ship.thruster.color.b > 1);
		Assert.True(scene.ship.boostParticles.emissionRate > 0);
		Type("100");
		// After 100 more frames the blue channel has dropped below zero.
		Assert.True(scene.ship.thruster.color.b < 0);
	}

	[Fact]
	public void SteeringLeaningSlidingAndDashing()
	{
		Hover();
		// With hor=1 and no throttle, 10 frames turn the nose so that forward.x passes 0.5.
		Type("10 hor=1");
		Assert.True(scene.ship.transform.forward.x > 0.5f);

		// This constructor clears the engine, so the first scene's objects leave the frame loop
		// from here on.
		DrivingTests straight = new DrivingTests();
		straight.Hover();
		straight.Type("100 Accelerate", "10 Accelerate, Lean Left");
		Assert.True(straight.scene.ship.transform.position.x < -1);
		Assert.True(straight.scene.ship.transform.up.x < 0);
		// Lean Left is pressed for one frame between two empty frames. That tap shows the outline
		// and plays the impact clip on the engine source.
		straight.Type("1", "1 Lean Left", "1");
		Assert.True(straight.scene.ship.outline.GetComponent<Renderer>().enabled);
		Assert.Same(straight.scene.ship.impact, straight.Sources()[0].lastOneShot);
		// Holding both leans with Accelerate for 20 frames switches on the ship's own slide
		// particles.
		straight.Type("20 Accelerate, Lean Left, Lean Right");
		Assert.True(straight.scene.ship.GetComponent<ParticleSystem>().enableEmission);
	}

	[Fact]
	public void OffTheTrackTheShipFallsPitchesAndLeavesTheCamera()
	{
		Hover();
		DriveOffTheSide();
		// After leaving the track the ship is past x=200, falling, and the main camera has no
		// parent. Three frames of vert=1 then spin it faster than 1 rad/s about its right axis.
		Assert.True(scene.ship.transform.position.x > 200);
		Assert.True(Body().velocity.y < 0);
		Assert.Null(scene.mainCamera.transform.parent);
		Type("3 vert=1");
		Assert.True(Vector3.Dot(Body().angularVelocity, scene.ship.transform.right) > 1);
	}

	[Fact]
	public void FinishCheckpointsAndFinishAgainMakeALap()
	{
		Hover();
		// This lap runs 250 frames of Accelerate, 250 of Brake, a 60-frame turn, 50 coasting
		// frames and 300 more of Accelerate. The last-lap line must not read zero, and the best
		// line must equal it with "last" replaced by "best".
		Type("250 Accelerate", "250 Brake", "60 hor=0.3", "50", "300 Accelerate");
		Assert.True(Sources()[2].isPlaying);
		Assert.DoesNotContain("0 0:00:000 last", scene.timeText.text);
		Assert.Equal(TimeLine(1).Replace("last", "best"), TimeLine(0));
	}

	[Fact]
	public void OutOfBoundsShowsTheResetMessageUntilStart()
	{
		Hover();
		DriveOffTheSide();
		Type("38 vert=1");
		Assert.Equal("! PRESS START TO RESET !", scene.blinkText.text);
		// The trail's time drops to zero once the reset message shows.
		Assert.Equal(0, scene.ship.GetComponent<TrailRenderer>().time);
		float range = scene.ship.thruster.range, cameraHeight = scene.mainCamera.transform.position.y;
		int digits = scene.speedText.text.Length;
		// Over the next 10 frames the thruster fades, the speed text loses digits and the camera
		// climbs.
		Type("10");
		Assert.True(scene.ship.thruster.range < range);
		Assert.True(scene.speedText.text.Length < digits);
		Assert.True(scene.mainCamera.transform.position.y > cameraHeight);
		// One frame of Start and one empty frame put the ship back at (0, 0.5, 0), with the title
		// text and menu shown and the HUD hidden.
		Type("1 Start", "1");
		Assert.Equal(new Vector3(0, 0.5f, 0), scene.ship.transform.position);
		Assert.Equal("the track is your canvas", scene.resetText.text);
		Assert.False(scene.menu.main.GetBool("isHidden"));
		Assert.False(scene.ship.HUD.activeSelf);
	}

	[Fact]
	public void StrikingTheWallSparksAndScrapesUntilTheShipParts()
	{
		Hover();
		Type("60 Accelerate", "10 Accelerate, hor=-0.5");
		// The loop steps one frame at a time, at most 60 frames. It stops once the ship is at x ≤
		// -15 and no longer moving left faster than 10.
		for (int frame = 0; frame < 60 && (scene.ship.transform.position.x > -15 || Body().velocity.x < -10); frame++) Type("1 Accelerate");
		// the look-ahead ray has turned the velocity along the wall, and clanked, before the ship reaches it
		Assert.True(scene.ship.transform.position.x > -19);
		Assert.False(scene.ship.sparks.enableEmission);
		Assert.Same(scene.ship.impact, Sources()[0].lastOneShot);
		// Two more frames bring contact: sparks start near x=-20, and the scrape source is
		// unmuted.
		Type("2 Accelerate");
		Assert.True(scene.ship.sparks.enableEmission);
		Assert.InRange(scene.ship.sparks.transform.position.x, -20.5f, -19.5f);
		Assert.Same(scene.ship.impact, Sources()[0].lastOneShot);
		Assert.False(Sources()[1].mute);
		// Steering away for 20 frames ends the contact, so the sparks stop and the scrape source
		// is muted again.
		Type("20 Accelerate, hor=0.5");
		Assert.False(scene.ship.sparks.enableEmission);
		Assert.True(Sources()[1].mute);
	}

	/// <summary>
	/// The time text has one entry per line: index 0 is the best line, 1 the last-lap line and 2
	/// the running time.
	/// </summary>
	string TimeLine(int line) { return scene.timeText.text.Split('\n')[line]; }

	/// <summary>
	/// The gates are called directly and in order, and one frame then lets the lap register.
	/// </summary>
	void Lap()
	{
		scene.ship.checkpoint("check1");
		scene.ship.checkpoint("check2");
		scene.ship.checkpoint("Finish");
		Type("1");
	}

	[Fact]
	public void GatesOutOfOrderAreIgnoredAndBestKeepsTheFasterLap()
	{
		// A Finish before any gate, and then check2 and Finish with check1 skipped, leave the last
		// lap at zero while the running time advances.
		Type("5", "click GameStart");
		scene.ship.checkpoint("Finish");
		Type("20");
		scene.ship.checkpoint("check2");
		scene.ship.checkpoint("Finish");
		Type("1");
		Assert.Equal("0 0:00:000 last", TimeLine(1));
		Assert.NotEqual("0 0:00:000 time", TimeLine(2));
		// Laps about 11 frames apart are followed by one more than 30 frames long. The best line
		// must keep the faster time.
		Lap();
		Type("10");
		Lap();
		string fast = TimeLine(1);
		Type("30");
		Lap();
		Assert.NotEqual(fast, TimeLine(1));
		Assert.Equal(fast.Replace("last", "best"), TimeLine(0));
	}

	[Fact]
	public void OnlyATapOfBrakeBelow30KmhTurnsTheEngineOff()
	{
		Hover();
		// The second line presses Brake again, and holding it for 150 frames gets below 30 while
		// the ship still hovers above 2. Only a fresh one-frame tap at that speed lands it.
		Type("30 Accelerate", "1 Brake", "150 Brake");
		Assert.True(int.Parse(scene.speedText.text) < 30);
		Assert.True(scene.ship.transform.position.y > 2);
		Type("1 Brake", "50");
		Assert.Equal(0.5f, scene.ship.transform.position.y, 2);
	}

	[Fact]
	public void OutOfBoundsOnlyStartOrAClickResets()
	{
		Hover();
		DriveOffTheSide();
		// Cancel, Accelerate and Boost leave the reset message and the HUD up. One frame of the
		// left mouse button resets.
		Type("38 vert=1", "5 Cancel", "5 Accelerate", "5 Boost");
		Assert.Equal("! PRESS START TO RESET !", scene.blinkText.text);
		Assert.True(scene.ship.HUD.activeSelf);
		Type("1 mouse");
		Assert.Equal(new Vector3(0, 0.5f, 0), scene.ship.transform.position);
		Assert.False(scene.ship.HUD.activeSelf);
	}
}
