/*
 * Drives the menu overlay through Animator "isHidden" flags: Update reads keys and the flags each
 * frame and calls ToggleMenu or the Hide methods, which also switch button interactivity, time
 * scale and audio pause. The title flag separates the title screen from a running game, and
 * GameStart clears it. Buttons are found by child order and picked by index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class UIManagerScript : MonoBehaviour
{
	public GameObject machine;
	public Animator main;
	public Animator credits_content;
	public Animator controls_content;
	public EventSystem eventsystem;
	public GUIText blinkText;
	public Button[] buttons;
	bool title = true;
	bool running;
	bool hasFocus = true;
	int startdelay;
	/// <summary>
	/// Each call flips hasFocus from its start value of true, so the first focus event pauses
	/// audio.
	/// </summary>
	void OnApplicationFocus()
	{
		hasFocus = !hasFocus;
		if(!hasFocus)
		{
			AudioListener.pause = true;
		}
	}
	
	void Start()
	{
		buttons = GetComponentsInChildren<Button>();
	}
	
		
	public void Update()
	{
		bool credits = credits_content.GetBool("isHidden");
		bool controls = controls_content.GetBool("isHidden");
		bool mainmenu = main.GetBool("isHidden");
		bool cancel = Input.GetButtonDown("Cancel");
		bool confirm = Input.GetButtonDown("Start");

		// An open credits or controls panel takes Cancel before the main menu does.
		if(!credits && cancel)
		{
			HideCredits();
		}
		else if(!controls && cancel)
		{
			HideControls();
		}
		else if((mainmenu && (confirm || (Input.GetMouseButton(0) && title))) || (!mainmenu && cancel && !title))		
		{
			if(blinkText.text != "! PRESS START TO RESET !" && startdelay == 0)
			{
				ToggleMenu();
			}
		}
				
		
		// Alpha runs 0 to 1, for example 0.5 at time 0.
		blinkText.color = new Color(blinkText.color.r,blinkText.color.g,blinkText.color.b,((Mathf.Sin(Time.time)+1)/2));
		
		
		// GameStart sets 10, so toggles are blocked for ten frames after starting.
		if(startdelay > 0)
		 {
		   startdelay--;
		 }
		// Audio stays paused while the main menu is visible.
		if(!main.GetBool("isHidden"))
		{
			AudioListener.pause = true;
		}
		else if(AudioListener.pause)
		{
			AudioListener.pause = false;
		}	
		
	}
	
	public void ToggleMenu()
	{		
		bool isHidden = main.GetBool("isHidden");
		main.SetBool("isHidden",!isHidden);
		HideControls();
		HideCredits();
		buttons[0].Select();
		
		foreach(Button button in buttons){
			button.interactable = !button.interactable;
		}
		
		// Time stops only when the menu opens during a game; on the title screen it stays at 1.
		Time.timeScale = isHidden && !title ? 0 : 1;
		AudioListener.pause = !AudioListener.pause;
		blinkText.enabled = false;
	}
	
	public void HideCredits() {
		credits_content.SetBool("isHidden",true);
		buttons[2].Select();
	}

	public void ShowCredits() {
		HideControls();
		credits_content.SetBool("isHidden",false);
		buttons[3].Select();
	}
	
	public void ShowControls() {
		HideCredits();
		controls_content.SetBool("isHidden",false);
		// Needs at least eight child buttons.
		buttons[7].Select();
	}
	public void HideControls() {
		controls_content.SetBool("isHidden",true);
		buttons[1].Select();
	}
	
	/// <summary>
	/// Goes back to title state only from a running game.
	/// </summary>
	public void ActivateMenu() {
		if(!title)
		{
			main.SetBool("isHidden",false);
			
			foreach(Button button in buttons){
			button.interactable = true;
			}
			
			Time.timeScale = 1;
			AudioListener.pause = true;
			blinkText.enabled = false;
			buttons[0].GetComponentInChildren<Text>().text = "play";
			buttons[0].Select();
			title = true;
		}
	}
	
	public void openTALNERA() {
		Application.OpenURL("http://studio.example");
	}
	
	public void openUNITY3D() {
		Application.OpenURL("http://unity3d.com/");
	}
	
	public void openETHAN() {
		Application.OpenURL("http://composer.example/");
	}
	public void openWATER() {
		Application.OpenURL("http://artist.example/water-texture");
	}
	
	
	
	public void GameStart()
	{
		startdelay = 10;
		// Toggles while title is still true, so timeScale becomes 1.
		ToggleMenu();
		title = false;
		buttons[0].GetComponentInChildren<Text>().text = "resume";
		machine.GetComponent<machine>().GameStart();
	}
	
	
}
