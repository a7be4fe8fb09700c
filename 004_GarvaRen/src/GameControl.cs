/*
 * Runs the in-game session. Awake registers this object with ControlCenter and InputControl as the
 * input receiver, places the characters at the checkpoint for the current level, and makes sure
 * the pause menu is hidden. Movement and action input goes only to the selected character, and
 * only while the static bPause flag is clear. Pausing hands input to GameMenuControl through
 * ShowInGameMenu. SetPause(false), reached from the menu's "continue", takes input back.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Game Controllers/Game Control")]
public class GameControl : InputSystem
{
	public GameControl.Mode SettingMode;
	public GameCamControl camCTRL;

	public GuiControl guiCTRL;

	/// <summary>
	/// The array is created with three slots, and any of them may be empty. Most loops skip null
	/// entries, but the input forwarding and SetStartPosition's camera step do not.
	/// </summary>
	public CharacterControl[] arrayCharacters = new CharacterControl[3];
	private int iSelectedPlayer;

	/// <summary>
	/// Static, so the flag survives across instances. Awake resets it to false for each new
	/// session.
	/// </summary>
	public static bool bPause;

	/// <summary>
	/// Stays true only when no checkpoint matched the current level; GetTotalTime reports a time
	/// only in that case.
	/// </summary>
	private bool _fromTheBeginning = true;

	public CheckPointControl[] checkpoints;

	public GameMenuControl menuCTRL;
	public SloganControl deadCTRL;

	private float _startTime;

	private void Awake()
	{
		ControlCenter.gameCTRL = this;
		ControlCenter.SetCurrentStage("game");
		InputControl.inputCTRL = this;
		InputControl.bInGame = true;

		menuCTRL = ControlCenter.instance.MenuCTRL;
		bPause = false;

		StartCoroutine(camCTRL.ShowEffect());

		SetStartPosition();
		ControlCenter.instance.GetComponent<AudioListener>().enabled = false;

		//try again if it does not work..
		ControlCenter.instance.MenuCTRL.CheckForStartup();
	}

	public void SwitchCharacter(int c)
	{
		// The outgoing character is told first, before the index changes, and only then is the
		// camera pointed at the new character.
		arrayCharacters[iSelectedPlayer].NotSelected();
		iSelectedPlayer = c;
		camCTRL.SetCharacter(arrayCharacters[iSelectedPlayer].transSELF);
	}

	public void SetStartPosition()
	{
		// The first checkpoint whose iAtLevel equals the current level wins and is disabled.
		// Characters line up 1 unit apart along x from its position: a spawn at x=5 gives 5, 6 and
		// 7. An empty slot still advances the offset. If no checkpoint matches, the characters
		// stay where they are.
		for (int i = 0; i < checkpoints.Length; i++) {
			if (checkpoints[i].iAtLevel == ControlCenter.iCurrentLevel) {
				checkpoints[i].Disable();
				Vector3 vSpawn = checkpoints[i].transSELF.position;
				float fOffset = 1f;
				foreach (CharacterControl charCTRL in arrayCharacters) {
					if (charCTRL) {
						charCTRL.transSELF.position = vSpawn;
					}
					vSpawn.x += fOffset;
				}
				_fromTheBeginning = false;
				break;
			}
		}
		// Timer start for GetTotalTime, taken whether or not a checkpoint was used.
		_startTime = Time.time;

		// Character 0 is used as the camera anchor, so slot 0 must be filled.
		camCTRL.SetPosition(arrayCharacters[0].transSELF.position);
	}

	public void Dead()
	{
		// Setting bPause first stops the Input* forwards from reaching characters while the death
		// screen runs.
		bPause = true;
		deadCTRL.Dead();
		foreach (CharacterControl character in arrayCharacters) {
			if (character != null) 
				character.EnableInput(false);
		}
	}

	public bool IsInLift()
	{
		return arrayCharacters[iSelectedPlayer].IsInLift();
	}

	public bool IsJungleLevel()
	{
		return SettingMode.Equals(GameControl.Mode.Jungle);
	}

	/// <summary>
	/// Whole seconds since SetStartPosition, truncated: a start at 10.0 s and a call at 75.9 s
	/// returns 65. Returns -1 when the run began at a checkpoint.
	/// </summary>
	public int GetTotalTime()
	{
		// Assuming the game is completed after whenever we get this value
		if (_fromTheBeginning) {
			return (int)(Time.time - _startTime);
		}
		return -1;
	}

	public override void InputMoveVertical(float v)
	{
		if (!bPause) {
			arrayCharacters[iSelectedPlayer].InputMoveVertical(v);
		}
	}

	public override void InputMoveHorizontal(float v)
	{
		if (!bPause) {
			arrayCharacters[iSelectedPlayer].InputMoveHorizontal(v);
		}
	}

	public override void InputAction1()
	{
		if (!bPause) {
			arrayCharacters[iSelectedPlayer].InputAction1();
		}
	}

	public override void InputAction2()
	{
		if (!bPause) {
			arrayCharacters[iSelectedPlayer].InputAction2();
		}
	}

	public override void InputSwitch(int dir)
	{
		// Input only moves the GUI selection; the GUI is what leads to SwitchCharacter.
		if (!bPause) {
			//	switch one character
			if (dir > 0) {
				guiCTRL.Next();
			} else {
				guiCTRL.Previous();
			}
		}
	}

	/// <summary>
	/// Only pauses. Unpausing is done by the menu, which owns input while paused.
	/// </summary>
	public override void InputPause()
	{
		if (!bPause) {
			SetPause();
		}
	}

	/// <summary>
	/// Sets the shared flag first, then pauses the camera and every non-null character before
	/// showing or hiding the menu.
	/// </summary>
	public void SetPause(bool b = true)
	{
		bPause = b;
		camCTRL.SetPause(bPause);

		//	turn off inputs for players
		foreach (CharacterControl charCTRL in arrayCharacters) {
			if (charCTRL != null) 
				charCTRL.SetPause(b);
		}
		//	show/hide menu;
		if (b) {
			// ShowInGameMenu makes the menu the input receiver and switches InputControl out of
			// game mode.
			StartCoroutine(menuCTRL.ShowInGameMenu());
		} else {
			menuCTRL.SetInactive();
			// Reclaiming input here is what returns control to the characters; hiding the menu
			// alone would leave GameMenuControl receiving input.
			InputControl.inputCTRL = this;
			InputControl.bInGame = true;
		}
	}

	public enum Mode
	{
		City,
		Jungle
	}
}
