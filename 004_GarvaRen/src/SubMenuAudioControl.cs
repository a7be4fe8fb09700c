/*
 * Audio settings submenu with three rows: master, music and SFX volume. Left and right step the
 * selected volume by one through ControlCenter.audioMaster, then every slider is re-read from the
 * stored values. Up and down wrap around the rows.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("GarvaRen/Menu/Submenu Audio")]
public class SubMenuAudioControl : SubMenuControl
{
	public Slider[] Sliders;

    public override void InputSelect()
	{
		// Nothing to confirm here; it only re-enables the input that GameMenuControl cleared.
		GameMenuControl.bCanInput = true;
	}

	public override void InputBack()
	{
		menuCTRL.CloseSubMenu();
		menuCTRL.PlayReturn();
		// Settings are written after leaving, so volume changes are persisted on exit.
		ControlCenter.gamificationCTRL.WriteFile();
	}

	public override void InputLeft()
	{
		// Rows other than 0 to 2 change nothing, but the sliders are still refreshed and the hover
		// sound still plays.
		switch (iSelected) {
			case 0:
				ControlCenter.audioMaster.AddMasterVolume(-1);
				break;

			case 1:
				ControlCenter.audioMaster.AddMusicVolume(-1);
				break;

			case 2:
				ControlCenter.audioMaster.AddSFXVolume(-1);
				break;
		}
		SetAudioSettings();
		menuCTRL.PlayHover();
	}

	public override void InputRight()
	{
		switch (iSelected) {
			case 0:
				ControlCenter.audioMaster.AddMasterVolume(1);
				break;

			case 1:
				ControlCenter.audioMaster.AddMusicVolume(1);
				break;

			case 2:
				ControlCenter.audioMaster.AddSFXVolume(1);
				break;
		}
		SetAudioSettings();
		menuCTRL.PlayHover();
	}

	public override void InputUp()
	{
		buttons[iSelected].SetActive(false);
		iSelected--;

		// Wraps around: with three buttons, going up from row 0 lands on row 2.
		if (iSelected < 0) {
			iSelected = buttons.Length - 1;
		}

		buttons[iSelected].SetActive(true);
		menuCTRL.PlayHover();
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
	}

	protected override void Show()
	{
		// Runs on every enable: clears all highlights, highlights row 0, re-enables input, and
		// syncs the sliders.
		iSelected = 0;
		for (int b = 0; b < buttons.Length; b++) {
			buttons[b].SetActive(false);
		}

		buttons[iSelected].SetActive(true);

		GameMenuControl.bCanInput = true;

		SetAudioSettings();
	}

	/// <summary>
	/// Slider order must match the row order: master, music, SFX.
	/// </summary>
	private void SetAudioSettings()
	{
		Sliders[0].value = ControlCenter.audioMaster.GetMasterVolumeFloat();
		Sliders[1].value = ControlCenter.audioMaster.GetMusicVolumeFloat();
		Sliders[2].value = ControlCenter.audioMaster.GetSFXVolumeFloat();
	}
}
