/*
 * Drives the chapter select submenu: left and right cycle through chapter buttons, play a spin
 * animation and set the title. Show unlocks the buttons whose index is below the furthest game
 * scene reached. Selecting an unlocked chapter sets the current level from the chapter and loads
 * the game after half a second; a locked one only plays a sound and returns input.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[AddComponentMenu("GarvaRen/Menu/Submenu Load")]
public class SubMenuLoadControl : SubMenuControl
{
	public Text title;
	public Animation anim;

	IEnumerator LoadNextLevel ()
	{
		yield return new WaitForSeconds (0.5f);
		// iSelected is the chapter index, which GetLevelByChapter turns into a level.
		ControlCenter.SetCurrentLevel (ControlCenter.GetLevelByChapter (iSelected));
		ControlCenter.LoadGame ();
	}
	
	public override void InputSelect ()
	{
		if (buttons [iSelected].Active) {
			StartCoroutine (LoadNextLevel ());
			menuCTRL.PlayUnlocked ();
		} else {
			menuCTRL.PlayLocked ();
			GameMenuControl.bCanInput = true;
		}
	}

	public override void InputLeft ()
	{
		buttons [iSelected].SetActive (false);
		iSelected--;
		if (iSelected < 0) {
			iSelected = buttons.Length - 1;
		}
		buttons [iSelected].SetActive (true);
		// Moving left plays the spin backwards.
		Spinning (-1);
		menuCTRL.PlayBackward ();
	}
	
	public override void InputRight ()
	{
		buttons [iSelected].SetActive (false);
		iSelected++;
		if (iSelected > buttons.Length - 1) {
			iSelected = 0;
		}
		buttons [iSelected].SetActive (true);
		Spinning (1);
		menuCTRL.PlayForward ();
	}

	public override void InputBack ()
	{
		menuCTRL.CloseSubMenu ();
		menuCTRL.PlayReturn ();
	}

	protected override void Show ()
	{
		iSelected = 0;
		SetTitle ();

		int furtest = ControlCenter.GetFurtestGameScene ();
		for (int i = 0; i < buttons.Length; i++) {
			// With a furthest scene of 3, buttons 0, 1 and 2 are unlocked.
			buttons [i].Active = (i < furtest);
			buttons [i].SetActive (false);
		}
		buttons [iSelected].SetActive (true);
		GameMenuControl.bCanInput = true;
	}

	protected override void Hide ()
	{
		// Jumping to the end of LoadChapter1 leaves the spin in its first chapter's final pose.
		anim ["LoadChapter1"].normalizedTime = 1f;
		anim.Play ("LoadChapter1");
	}

	void Spinning (int dir)
	{
		SetTitle ();
		
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].SetActive (false);
		}
		buttons [iSelected].SetActive (true);

		if (dir > 0) {
			// Forward plays the new chapter's clip, named with a 1-based number.
			anim ["LoadChapter" + (iSelected + 1)].speed = 1;
			anim.Play ("LoadChapter" + (iSelected + 1));
		} else {
			// Backward replays the clip of the chapter just left, reversed from its end: from 3 to
			// 2 that is LoadChapter4, and wrapping from 0 to the last of 9 plays LoadChapter1.
			int chapter = (iSelected + 1) % buttons.Length;
			anim ["LoadChapter" + (chapter + 1)].speed = -1f;
			anim ["LoadChapter" + (chapter + 1)].normalizedTime = 1f;
			anim.Play ("LoadChapter" + (chapter + 1));
		}
	}

	void SetTitle ()
	{
		string newTitle = "Chapter ";
		// Only indices 0 to 8 have names; any other index leaves the title as "Chapter ".
		switch (iSelected) {
		case 0:
			newTitle += "One";
			break;
		case 1:
			newTitle += "Two";
			break;
		case 2:
			newTitle += "Three";
			break;
		case 3:
			newTitle += "Four";
			break;
		case 4:
			newTitle += "Five";
			break;
		case 5:
			newTitle += "Six";
			break;
		case 6:
			newTitle += "Seven";
			break;
		case 7:
			newTitle += "Eight";
			break;
		case 8:
			newTitle += "Nine";
			break;
		}
		title.text = newTitle;
	}
}
