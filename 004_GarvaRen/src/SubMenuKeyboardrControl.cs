/*
 * Runs the keyboard settings submenu, where each row shows a bound key and selecting it captures a
 * new one. CheckForKeyInput polls every KeyCode each frame until a key goes down. It then stores
 * the key on InputControl for the selected row, or restores the old label if Backspace was
 * pressed. While capturing, _waitingForInput blocks navigation, back and select. A button whose
 * action is not "key" resets every binding and reloads the labels from PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("GarvaRen/Menu/Submenu Keyboard Config")]
public class SubMenuKeyboardrControl : SubMenuControl
{
	/// <summary>
	/// True from the start of a capture until the captured key has been applied.
	/// </summary>
	bool _waitingForInput;
	public Text[] keys;
	
	private IEnumerator CheckForKeyInput ()
	{
		_waitingForInput = true;
		//needed so the enter from the menu (that caused this method) doesnt get counter and messes up the key input
		yield return new WaitForSeconds (0.1f);
		string keyBackup = keys [iSelected].text;
		keys [iSelected].text = "Press a key";
		bool hit = false;
		KeyCode key = KeyCode.Backspace;
		while (!hit) {
			// When several keys go down in the same frame, the last one in enum order wins.
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) {
				if (Input.GetKeyDown (k)) {
					hit = true;
					key = k;
					Debug.Log ("KeyCode pressed: " + k);
				}
			}
			
			yield return null;
		}
		
		//Backspace pressed - use backup
		if (key == KeyCode.Backspace) {
			keys [iSelected].text = keyBackup;
		} else {
			keys [iSelected].text = InsertSpaceBeforeUpperCase (key.ToString ());
			// Row order 0 to 8 matches the order of labels in SetCorrectKeys.
			switch (iSelected) {
			case 0:
				InputControl.Instance.SetKeyLeft (key);
				break;
			case 1:
				InputControl.Instance.SetKeyRight (key);
				break;
			case 2:
				InputControl.Instance.SetKeyUp (key);
				break;
			case 3:
				InputControl.Instance.SetKeyDown (key);
				break;
			case 4:
				InputControl.Instance.SetKeyJump (key);
				break;
			case 5:
				InputControl.Instance.SetKeyAction (key);
				break;
			case 6:
				InputControl.Instance.SetKeySwitchLeft (key);
				break;
			case 7:
				InputControl.Instance.SetKeySwitchRight (key);
				break;
			case 8:
				InputControl.Instance.SetKeyPause (key);
				break;
			}
		}
		menuCTRL.PlaySelect ();
		_waitingForInput = false;
		// Menu input is handed back only after the capture ends.
		GameMenuControl.bCanInput = true;
	}

	public override void InputSelect ()
	{
		if (_waitingForInput)
			return;

		// Buttons without the "key" action act as a reset-to-defaults entry.
		if (!buttons [iSelected].sAction.Equals ("key")) {
			InputControl.Instance.ResetKeys ();
			SetCorrectKeys ();
			GameMenuControl.bCanInput = true;
		} else {
			StartCoroutine (CheckForKeyInput ());
		}
		menuCTRL.PlaySelect ();
	}

	public override void InputBack ()
	{
		if (!_waitingForInput) {
			gameObject.SetActive (false);
			menuCTRL.CloseSubMenu ();
			menuCTRL.PlayReturn ();
		}
	}

	public override void InputUp ()
	{
		if (_waitingForInput)
			return;

		buttons [iSelected].SetActive (false);
		iSelected--;
		// Wraps from the first row to the last.
		if (iSelected < 0) {
			iSelected = buttons.Length - 1;
		}
		buttons [iSelected].SetActive (true);
		menuCTRL.PlayHover ();
	}

	public override void InputDown ()
	{
		if (_waitingForInput)
			return;

		buttons [iSelected].SetActive (false);
		iSelected++;
		// Wraps from the last row to the first.
		if (iSelected > buttons.Length - 1) {
			iSelected = 0;
		}
		buttons [iSelected].SetActive (true);
		menuCTRL.PlayHover ();
	}

	protected override void Show ()
	{
		iSelected = 0;
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].SetActive (false);
		}
		buttons [iSelected].SetActive (true);
		SetCorrectKeys ();
		GameMenuControl.bCanInput = true;
	}

	void SetCorrectKeys ()
	{
		// Labels are read back from PlayerPrefs under the action names rather than from
		// InputControl.
		keys [0].text = InsertSpaceBeforeUpperCase (PlayerPrefs.GetString ("Left"));
		keys [1].text = InsertSpaceBeforeUpperCase (PlayerPrefs.GetString ("Right"));
		keys [2].text = InsertSpaceBeforeUpperCase (PlayerPrefs.GetString ("Up"));
		keys [3].text = InsertSpaceBeforeUpperCase (PlayerPrefs.GetString ("Down"));
		keys [4].text = InsertSpaceBeforeUpperCase (PlayerPrefs.GetString ("Jump"));
		keys [5].text = InsertSpaceBeforeUpperCase (PlayerPrefs.GetString ("Action"));
		keys [6].text = InsertSpaceBeforeUpperCase (PlayerPrefs.GetString ("SwitchLeft"));
		keys [7].text = InsertSpaceBeforeUpperCase (PlayerPrefs.GetString ("SwitchRight"));
		keys [8].text = InsertSpaceBeforeUpperCase (PlayerPrefs.GetString ("Pause"));
	}

	/// <summary>
	/// Spaces out enum names such as "LeftArrow" into "Left Arrow", adding no space where one
	/// already precedes the capital; strings of length 0 or 1 come back unchanged.
	/// </summary>
	public static string InsertSpaceBeforeUpperCase (string str)
	{
		if (str.Length <= 1)
			return str;

		string nstr = str [0].ToString ();
		for (int i = 1; i < str.Length; i++) {
			if (char.IsUpper (str [i])) {
				if (str [i - 1] != ' ') {
					nstr += " ";
				}
			}
			nstr += str [i].ToString ();
		}
		return nstr;
	}
}
