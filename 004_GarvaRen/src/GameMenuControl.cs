/*
 * Pause menu hub. It owns the array of submenus and routes directional, select and back input to
 * the one at iSubMenuSelected. The index follows the action strings: 0 main, 1 load, 2 settings, 3
 * audio, 4 credits, 5 game, 6 controls, 7 keyboard. Activating a submenu's GameObject fires its
 * OnEnable, which runs Show. The static bCanInput gates all input: Select and Back clear it, and
 * the submenu's handler or Show sets it again. The Play* methods give submenus a single shared
 * source for UI sounds.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("GarvaRen/Menu/Game Menu Control")]
public class GameMenuControl : InputSystem
{
	private bool bSubMenuActive;
	private int iSubMenuSelected;
    
	public SubMenuControl[] arrSubMenus;

	/// <summary>
	/// Static and shared with the submenus, which set it back to true after handling select or
	/// back.
	/// </summary>
	public static bool bCanInput;

	public AudioSource audioButton;
	public AudioClip SelectClip;
	public AudioClip HoverClip;
	public AudioClip ReturnClip;
	public AudioClip ForwardClip;
	public AudioClip BackwardClip;
	public AudioClip UnlockedClip;
	public AudioClip LockedClip;

	[Header("To keep the sound working")]
	public Camera Cam;
	public GameObject Canvas;

	/// <summary>
	/// Enables the menu's camera and canvas, takes over input, and opens the main submenu. Input is
	/// blocked for 0.25 s, so a key press that opened the menu does not also act inside it.
	/// </summary>
	public IEnumerator ShowInGameMenu()
	{
		Cam.enabled = true;
		Canvas.SetActive(true);

		bCanInput = false;
		InputControl.inputCTRL = this;
		InputControl.bInGame = false;

		iSubMenuSelected = 0;
		arrSubMenus[iSubMenuSelected].gameObject.SetActive(true);

		yield return new WaitForSeconds(0.25f);

		bCanInput = true;
		bSubMenuActive = true;
	}

	public void CheckForStartup()
	{
		// Hides the current submenu and the menu only if either the camera or the canvas is still
		// showing.
		if (Cam.enabled || Canvas.activeSelf) {
			arrSubMenus[iSubMenuSelected].gameObject.SetActive(false);
			SetInactive();
		}
	}

	public void SetInactive()
	{
		Cam.enabled = false;
		Canvas.SetActive(false);
	}

	/// <summary>
	/// Unknown actions do nothing. "load", "settings" and "main" deactivate the current submenu
	/// before switching. "credits", "audio", "game", "controls" and "keyboard" activate the new one
	/// on top and leave the previous one active. Because that previous submenu is never re-enabled,
	/// its OnEnable and Show do not run when it is returned to, which keeps its selection.
	/// </summary>
	public void ShowSubMenu( string action )
	{
		switch (action) {
			case "isloading":
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(false);
				// SetPause(false) also calls SetInactive and gives input back to GameControl.
				ControlCenter.gameCTRL.SetPause(false);
				break;

			//	game
			case "continue":
				ControlCenter.gameCTRL.SetPause(false);
				break;

			//	restart
			case "restart":
				ControlCenter.LoadGame();
				break;

			//	load
			case "load":
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(false);
				iSubMenuSelected = 1;
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(true);
				break;

			//	settings
			case "settings":
				Debug.Log("ddcd");
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(false);
				iSubMenuSelected = 2;
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(true);
				break;

			//	main
			case "main":
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(false);
				iSubMenuSelected = 0;
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(true);
				break;

			//	credits
			case "credits":
				iSubMenuSelected = 4;
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(true);
				break;

			//	audio
			case "audio":
				iSubMenuSelected = 3;
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(true);
				break;

			//	game
			case "game":
				iSubMenuSelected = 5;
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(true);
				break;

			//	controls
			case "controls":
				iSubMenuSelected = 6;
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(true);
				break;

			//	keyboard
			case "keyboard":
				iSubMenuSelected = 7;
				arrSubMenus[iSubMenuSelected].gameObject.SetActive(true);
				break;

			//	exit
			case "exit":
				// Gamification data is written before the application quits.
				ControlCenter.gamificationCTRL.WriteFile();
				Application.Quit();
				break;
		}
	}

	/// <summary>
	/// Back walks up the tree: 3 to 6 return to settings, 7 returns to controls, 1 and 2 return to
	/// main, and main resumes the game.
	/// </summary>
	public void CloseSubMenu()
	{
		//	if game menu is not main
		if (iSubMenuSelected > 0) {
			if (iSubMenuSelected == 3 || iSubMenuSelected == 4 || iSubMenuSelected == 5 || iSubMenuSelected == 6) {
				// Settings is still active underneath, so re-activating it fires no OnEnable.
				// ReFocus redraws its highlight from the kept selection and re-enables input.
				ShowSubMenu("settings");
				arrSubMenus[iSubMenuSelected].ReFocus();
			} else if (iSubMenuSelected == 7) {
				ShowSubMenu("controls");
				arrSubMenus[iSubMenuSelected].ReFocus();
			} else {
				ShowSubMenu("main");
			}
		} else {
			ShowSubMenu("continue");
		}
		
	}

	public override void InputDown()
	{
		if (bCanInput && bSubMenuActive)
			arrSubMenus[iSubMenuSelected].InputDown();
	}

	public override void InputUp()
	{
		if (bCanInput && bSubMenuActive)
			arrSubMenus[iSubMenuSelected].InputUp();
	}

	public override void InputRight()
	{
		if (bCanInput && bSubMenuActive)
			arrSubMenus[iSubMenuSelected].InputRight();
	}

	public override void InputLeft()
	{
		if (bCanInput && bSubMenuActive)
			arrSubMenus[iSubMenuSelected].InputLeft();
	}

	/// <summary>
	/// The flag is cleared even when no submenu is active, so input stays blocked until something
	/// sets bCanInput again.
	/// </summary>
	public override void InputSelect()
	{
		if (bCanInput) {
			bCanInput = false;
			if (bSubMenuActive) {
				arrSubMenus[iSubMenuSelected].InputSelect();
			}
		}
	}

	public override void InputBack()
	{
		Debug.Log("Back");
		if (bCanInput && bSubMenuActive) {
			bCanInput = false;
			arrSubMenus[iSubMenuSelected].InputBack();
		}
	}

	public void PlaySelect()
	{
		// One AudioSource serves every clip, so playing a new clip replaces whichever one was
		// sounding.
		audioButton.clip = SelectClip;
		audioButton.Play();
	}

	public void PlayHover()
	{
		audioButton.clip = HoverClip;
		audioButton.Play();
	}

	public void PlayReturn()
	{
		audioButton.clip = ReturnClip;
		audioButton.Play();
	}

	public void PlayForward()
	{
		audioButton.clip = ForwardClip;
		audioButton.Play();
	}

	public void PlayBackward()
	{
		audioButton.clip = BackwardClip;
		audioButton.Play();
	}

	public void PlayUnlocked()
	{
		audioButton.clip = UnlockedClip;
		audioButton.Play();
	}

	public void PlayLocked()
	{
		audioButton.clip = LockedClip;
		audioButton.Play();
	}
}
