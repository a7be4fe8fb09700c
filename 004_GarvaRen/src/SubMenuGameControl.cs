/*
 * Game settings submenu with four rows: hide-UI toggle, VSync, window mode, and resolution. Select
 * applies the highlighted row. On row 3, left and right only browse Screen.resolutions by index,
 * and Select applies the browsed entry. Show and every up or down move call SetGameSettings, which
 * redraws the labels from the live settings and re-syncs the browse index to the current
 * resolution.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("GarvaRen/Menu/Submenu Game Settings")]
public class SubMenuGameControl : SubMenuControl
{
	public Text[] GameTexts;
	private int currentRes;

	public override void InputSelect()
	{
		menuCTRL.PlaySelect();
		switch (iSelected) {
			case 0:
				SwitchUI();
				break;

			case 1:
				SwitchVSync();
				break;

			case 2:
				SwitchWindowMode();
				break;

			case 3:
				// Applies the browsed resolution while keeping the present fullscreen state.
				Screen.SetResolution(Screen.resolutions[currentRes].width, Screen.resolutions[currentRes].height, Screen.fullScreen, Screen.resolutions[currentRes].refreshRate);
				break;
		}
		GameMenuControl.bCanInput = true;
	}

	public override void InputBack()
	{
		menuCTRL.CloseSubMenu();
		menuCTRL.PlayReturn();
	}

	public override void InputUp()
	{

		buttons[iSelected].SetActive(false);
		iSelected--;

		if (iSelected < 0) {
			iSelected = buttons.Length - 1;
		}
		
		buttons[iSelected].SetActive(true);
		menuCTRL.PlayHover();
		// Redrawing here also resets the resolution label and index, so a browsed but unapplied
		// resolution is dropped on leaving row 3.
		SetGameSettings();
	}

	public override void InputDown()
	{
		buttons[iSelected].SetActive(false);

		iSelected++;

		if (iSelected > buttons.Length - 1) {
			iSelected = 0;
		}

		buttons[iSelected].SetActive(true);
		menuCTRL.PlayHover();
		SetGameSettings();
	}

	public override void InputLeft()
	{
		if (iSelected == 3) {
			SwitchResolution(-1);
		}
	}

	public override void InputRight()
	{
		if (iSelected == 3) {
			SwitchResolution(1);
		}
	}

	protected override void Show()
	{
		iSelected = 0;
		for (int b = 0; b < buttons.Length; b++) {
			buttons[b].SetActive(false);
		}

		buttons[iSelected].SetActive(true);

		GameMenuControl.bCanInput = true;

		SetGameSettings();
	}

	void SwitchUI()
	{
		// The label shows "On" when hideUI is true, that is, when the UI is hidden.
		ControlCenter.hideUI = !ControlCenter.hideUI;

		if (ControlCenter.hideUI) {
			GameTexts[0].text = "On";
		} else {
			GameTexts[0].text = "Off";
		}
	}

	void SwitchVSync()
	{
		// Any VSync count above 0 becomes 0, and 0 becomes 1.
		if (QualitySettings.vSyncCount > 0) {
			QualitySettings.vSyncCount = 0;
			GameTexts[1].text = "Off";
		} else {
			QualitySettings.vSyncCount = 1;
			GameTexts[1].text = "On";
		}
	}

	void SwitchWindowMode()
	{
		// Fullscreen becomes Windowed; any other mode becomes FullScreenWindow.
		if (Screen.fullScreen) {
			Screen.fullScreenMode = FullScreenMode.Windowed;
			GameTexts[2].text = "Windowed";
		} else {
			Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
			GameTexts[2].text = "Fullscreen";
		}
	}

	void SwitchResolution(int dir)
	{
		// Wraps both ways: with 5 resolutions, +1 from index 4 gives 0, and -1 from 0 gives 4.
		// Only the label changes here.
		currentRes += dir;

		if (currentRes < 0) {
			currentRes = Screen.resolutions.Length - 1;
		} else if (currentRes >= Screen.resolutions.Length) {
			currentRes = 0;
		}

		SetTextResolution(Screen.resolutions[currentRes].width, Screen.resolutions[currentRes].height, Screen.resolutions[currentRes].refreshRate);
	}

	void SetGameSettings()
	{
		if (ControlCenter.hideUI) {
			GameTexts[0].text = "On";
		} else {
			GameTexts[0].text = "Off";
		}

		if (QualitySettings.vSyncCount > 0) {
			GameTexts[1].text = "On";
		} else {
			GameTexts[1].text = "Off";
		}
		
		if (Screen.fullScreen) {
			GameTexts[2].text = "Fullscreen";
		} else {
			GameTexts[2].text = "Windowed";
		}
		SetTextResolution(Screen.currentResolution.width, Screen.currentResolution.height, Screen.currentResolution.refreshRate);
		SetCurrentResCount();
	}

	/// <summary>
	/// If several entries match, the last one wins; if none matches, currentRes keeps its previous
	/// value.
	/// </summary>
	void SetCurrentResCount()
	{
		for (int i = 0; i < Screen.resolutions.Length; i++) {
			if (Screen.resolutions[i].width == Screen.currentResolution.width) {
				if (Screen.resolutions[i].height == Screen.currentResolution.height) {
					if (Screen.currentResolution.refreshRate == Screen.resolutions[i].refreshRate) {
						currentRes = i;
					}
				}
			}
		}
	}

	void SetTextResolution(int w, int h, int r)
	{
		// Formats as width x height @ rate, for example 1920x1080 @60Hz.
		GameTexts[3].text = w + "x" + h + " @" + r + "Hz";
	}
}
