/*
 * Checks the title screen, the start of a race, pausing and resuming, the credits and controls
 * panels, the link buttons and focus loss. It works through typed commands and the Animator flag
 * "isHidden". Selected gives the label text found under the object the EventSystem has selected.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests : GameTest
{
	string Selected() { return EventSystem.current.currentSelectedGameObject.transform.GetComponentInChildren<Text>().text; }

	[Fact]
	public void TitleScreenShowsTheMenuOverTheShipAtItsStart()
	{
		Type("5");
		Assert.Equal(0.5f, scene.ship.transform.position.y);
		Assert.False(scene.menu.main.GetBool("isHidden"));
		Assert.Equal("the track is your canvas", scene.resetText.text);
		Assert.False(scene.ship.HUD.activeSelf);
		// On the title screen the camera looks almost straight up.
		Assert.True(scene.mainCamera.transform.forward.y > 0.99f);
	}

	[Fact]
	public void PlayHidesTheMenuAndShowsTheHUD()
	{
		Type("5", "click GameStart");
		Assert.True(scene.menu.main.GetBool("isHidden"));
		Assert.True(scene.ship.HUD.activeSelf);
		Assert.Equal("", scene.resetText.text);
		Assert.Equal("", scene.blinkText.text);
		Assert.Equal("resume", Selected());
	}

	[Fact]
	public void StartPausesTheRaceAndCancelResumesIt()
	{
		// Start pressed on the very next frame after GameStart leaves the menu hidden. After 20
		// frames, Start shows it, sets timeScale to 0 and pauses the audio.
		Type("5", "click GameStart", "1 Start");
		Assert.True(scene.menu.main.GetBool("isHidden"));
		Type("20", "1 Start");
		Assert.False(scene.menu.main.GetBool("isHidden"));
		Assert.Equal(0, Time.timeScale);
		Assert.True(AudioListener.pause);
		Type("1 Cancel");
		Assert.True(scene.menu.main.GetBool("isHidden"));
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void CreditsAndControlsOpenAndCloseEachOther()
	{
		// Each panel hides the other one. Cancel closes the open panel and selects the menu button
		// that opens it.
		Type("5", "click ShowCredits");
		Assert.False(scene.menu.credits_content.GetBool("isHidden"));
		Assert.Equal("talnera", Selected());
		Type("click ShowControls");
		Assert.True(scene.menu.credits_content.GetBool("isHidden"));
		Assert.False(scene.menu.controls_content.GetBool("isHidden"));
		Assert.Equal("back", Selected());
		Type("1 Cancel");
		Assert.True(scene.menu.controls_content.GetBool("isHidden"));
		Assert.Equal("controls", Selected());
		Type("click ShowCredits", "1 Cancel");
		Assert.True(scene.menu.credits_content.GetBool("isHidden"));
		Assert.Equal("credits", Selected());
	}

	[Fact]
	public void CreditLinksOpenTheirAddresses()
	{
		// OpenURL writes to standard output, so the output is captured here. It is restored in
		// finally, even when a click throws.
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			Type("5", "click openTALNERA", "click openUNITY3D", "click openETHAN", "click openWATER");
		}
		finally
		{
			Console.SetOut(console);
		}
		// Removing '\r' makes the comparison hold on any platform's newline.
		Assert.Equal("OpenURL http://studio.example\nOpenURL http://unity3d.com/\nOpenURL http://composer.example/\nOpenURL http://artist.example/water-texture\n", output.ToString().Replace("\r", ""));
	}

	[Fact]
	public void LosingFocusPausesTheAudio()
	{
		Type("5", "click GameStart", "20");
		Assert.False(AudioListener.pause);
		// The focus command sends OnApplicationFocus without running a frame.
		Type("focus");
		Assert.True(AudioListener.pause);
	}
}
