/*
 * Polls input each frame and forwards it to whichever InputSystem is stored in the static
 * inputCTRL. Two flags pick the source: bInGame selects the gameplay or the menu mapping, and
 * ControlCenter.bController selects controller or keyboard wrappers. Start builds all wrappers
 * once, taking the gameplay keyboard keys from PlayerPrefs strings that hold KeyCode names, with a
 * "keys" flag marking that defaults were written. The SetKey methods rebind one key at runtime and
 * store its name.
 */
using System.Text;
using UnityEngine;

[AddComponentMenu("GarvaRen/Input/Input Control")]
public class InputControl : MonoBehaviour {
    /// <summary>
    /// Set in Start, so it points to the last InputControl started.
    /// </summary>
    public static InputControl Instance;

    //Boolean - detecting if InGame or not.
    public static bool bInGame;

    //input stuff
    public static InputSystem inputCTRL;

    //Is in game is XBOX controlles
    private KeyControl XBOX_keyPause, XBOX_keySelect, XBOX_keyBack;
    //Is in game input XBOX
    private AxisContinueControl XBOX_Horizontal, XBOX_Vertical, XBOX_RIGHT_Horizontal, XBOX_RIGHT_Vertical;
    //Is in Menu input XBOX
    private AxisControl XBOX_axUp, XBOX_axDown, XBOX_axRight, XBOX_axLeft, XBOX_axTriggerL, XBOX_axTriggerR;

    //Is in menu PC
    private KeyButtonControl PC_axPause, PC_axSelect, PC_axBack, PC_axUpMenu, PC_axDownMenu, PC_axRightMenu, PC_axLeftMenu;
    //Is in Game PC
    private KeyControl PC_keyUp, PC_keyDown, PC_keyRight, PC_keyLeft, PC_keySwitchLeft, PC_keySwitchRight, PC_keyJump, PC_keyAction, PC_keyPause;

    //Automatic Starting action
    private void Start() {
        Instance = this;

        // Start runs before the first Update, so every wrapper exists by the time it is polled.
        SetupXBox();
        SetupPC();
    }

    //Every Frame
    private void Update() {
        //if there is no script.
        if (inputCTRL == null) {
            // With no receiver nothing is polled, so the wrappers' hold timers do not advance
            // either.
            return;
        }

        //checks if input in InGame or InMenu
        if (bInGame) {
            // Only one mapping is polled per frame; the wrappers of the other keep whatever hold
            // state they had.
            InGameCheckup();
        } else {
            InMenuCheckup();
        }
    }

    //InGame
    private void InGameCheckup() {
        //if the player uses the controler
        if (ControlCenter.bController) {
            //controller input
            inputCTRL.InputMoveHorizontal(XBOX_Horizontal.GetValue());
            // Stick values are sent every frame; the wrapper turns anything between -0.2 and 0.2
            // into 0.
            inputCTRL.InputMoveVertical(XBOX_Vertical.GetValue());

            // The triggers were built without repeat, so each pull fires one switch, and the
            // trigger must fall back below 0.1 before it can fire again.
            if (XBOX_axTriggerL.CheckUp()) {
                inputCTRL.InputSwitch(-1);
            }
            if (XBOX_axTriggerR.CheckUp()) {
                inputCTRL.InputSwitch(1);
            }

            // These buttons use the default KeyControl flags, so holding one fires only on the
            // frame it is pressed.
            if (XBOX_keyPause.CheckUp()) {
                inputCTRL.InputPause();
            }
            if (XBOX_keySelect.CheckUp()) {
                inputCTRL.InputAction1();
            }
            if (XBOX_keyBack.CheckUp()) {
                inputCTRL.InputAction2();
            }
        }
        else {
            //is in Game but uses Keyboard instead of controller, updating controller code

            if (PC_keyDown.CheckUp()) {
                // Down is checked first, so with both keys held Down wins and sends +1. These keys
                // were built as repeating, so CheckUp stays true on every held frame and the value
                // stays at 1 until release.
                inputCTRL.InputMoveVertical(1);
            }
            else if (PC_keyUp.CheckUp()) {
                inputCTRL.InputMoveVertical(-1);
            }
            else {
                // An explicit 0 on each idle frame tells the receiver the key was released.
                inputCTRL.InputMoveVertical(0);
            }

            // Right likewise wins over Left.
            if (PC_keyRight.CheckUp()) {
                inputCTRL.InputMoveHorizontal(1);
            }
            else if (PC_keyLeft.CheckUp()) {
                inputCTRL.InputMoveHorizontal(-1);
            }
            else {
                inputCTRL.InputMoveHorizontal(0);
            }

            // Jump and Action map to the same handlers as controller buttons 0 and 1.
            if (PC_keyJump.CheckUp()) {
                inputCTRL.InputAction1();
            }
            if (PC_keyAction.CheckUp()) {
                inputCTRL.InputAction2();
            }
            // The switch keys are continuous but not repeating: they fire on the press, then after
            // 0.25 s of holding, then every 0.03 s until release resets the timer.
            if (PC_keySwitchLeft.CheckUp()) {
                inputCTRL.InputSwitch(-1);
            }
            if (PC_keySwitchRight.CheckUp()) {
                inputCTRL.InputSwitch(1);
            }
            if (PC_keyPause.CheckUp()) {
                inputCTRL.InputPause();
            }
        }
    }

    //InMenu control updating
    private void InMenuCheckup() {
        //in menu if controller
        if (ControlCenter.bController) {
            // Menu directions repeat: crossing 0.5 fires once, holding fires again after 0.25 s
            // and then every 0.03 s, and falling back under 0.1 re-arms the wrapper. Up and Left
            // are built negative, so they read the same axes below -0.5.
            if (XBOX_axDown.CheckUp()) {
                inputCTRL.InputDown();
            }
            if (XBOX_axUp.CheckUp()) {
                inputCTRL.InputUp();
            }
            if (XBOX_axRight.CheckUp()) {
                inputCTRL.InputRight();
            }
            if (XBOX_axLeft.CheckUp()) {
                inputCTRL.InputLeft();
            }

            // Right-stick values only reach the receiver in menu mode.
            inputCTRL.InputMoveHorizontalRIGHT(XBOX_RIGHT_Horizontal.GetValue());
            inputCTRL.InputMoveVerticalRIGHT(XBOX_RIGHT_Vertical.GetValue());

            // Buttons 0 and 1 mean Select and Back here, but Action1 and Action2 in game.
            if (XBOX_keySelect.CheckUp()) {
                inputCTRL.InputSelect();
            }
            if (XBOX_keyBack.CheckUp()) {
                inputCTRL.InputBack();
            }if (XBOX_keyPause.CheckUp()) {
                inputCTRL.InputPause();
            }
        }
        else {
            //in menu if keyboard
            if (PC_axDownMenu.CheckUp()) {
                // Direction buttons fire only when the axis sign matches the wrapper, so one
                // vertical axis serves both Up (negative) and Down. Being continuous, a held key
                // repeats like the stick does.
                inputCTRL.InputDown();
            }
            if (PC_axUpMenu.CheckUp()) {
                inputCTRL.InputUp();
            }
            if (PC_axRightMenu.CheckUp()) {
                inputCTRL.InputRight();
            }
            if (PC_axLeftMenu.CheckUp()) {
                inputCTRL.InputLeft();
            }

            // Pause, Select and Back are not continuous, so each press fires once.
            if (PC_axPause.CheckUp()) {
                inputCTRL.InputPause();
            }
            if (PC_axSelect.CheckUp()) {
                inputCTRL.InputSelect();
            }
            if (PC_axBack.CheckUp()) {
                inputCTRL.InputBack();
            }
        }
    }

    //Setup the XBOX_axis
    private void SetupXBox() {
        // Names are parsed into KeyCode with Enum.Parse, which throws on a name that is not a
        // KeyCode member.
        XBOX_keyPause = new KeyControl("JoystickButton7");
        XBOX_keySelect = new KeyControl("JoystickButton0");
        XBOX_keyBack = new KeyControl("JoystickButton1");
        XBOX_Horizontal = new AxisContinueControl("XBOX_XAs");
        XBOX_Vertical = new AxisContinueControl("XBOX_YAs");

        XBOX_RIGHT_Horizontal = new AxisContinueControl("XBOX_RIGHT_XAs");
        XBOX_RIGHT_Vertical = new AxisContinueControl("XBOX_RIGHT_YAs");

        // Up and Down share one axis but are separate objects, each with its own hold state; true
        // marks the negative direction.
        XBOX_axUp = new AxisControl("XBOX_YAs", true);
        XBOX_axDown = new AxisControl("XBOX_YAs", false);
        XBOX_axRight = new AxisControl("XBOX_XAs", false);
        XBOX_axLeft = new AxisControl("XBOX_XAs", true);
        // The last false turns repeat off for the triggers.
        XBOX_axTriggerL = new AxisControl("XBOX_TRIGGERL", false, false);
        XBOX_axTriggerR = new AxisControl("XBOX_TRIGGERR", false, false);
    }

    //Setup the PC axises
    private void SetupPC() {
        PC_axSelect = new KeyButtonControl("KEY_SELECT");
        PC_axBack = new KeyButtonControl("KEY_BACK");
        PC_axPause = new KeyButtonControl("KEY_PAUSE");
        PC_axUpMenu = new KeyButtonControl("KEY_VERTICAL_MOVEMENT", true, true);
        PC_axDownMenu = new KeyButtonControl("KEY_VERTICAL_MOVEMENT", false, true);
        PC_axRightMenu = new KeyButtonControl("KEY_HORIZONTAL_MOVEMENT", false, true);
        PC_axLeftMenu = new KeyButtonControl("KEY_HORIZONTAL_MOVEMENT", true, true);

        SetKeys();
    }

    //Setup Key codes by the players set controls
    private void SetKeys() {
        // The "keys" flag is written only by ResetKeys, so on a first run this calls ResetKeys,
        // which writes the defaults and calls back here once.
        if(PlayerPrefs.HasKey("keys")) {
            // Movement keys are repeating, so they report on every held frame.
            PC_keyUp = new KeyControl(PlayerPrefs.GetString("Up"), false, true);
            PC_keyDown = new KeyControl(PlayerPrefs.GetString("Down"), false, true);
            PC_keyRight = new KeyControl(PlayerPrefs.GetString("Right"), false, true);
            PC_keyLeft = new KeyControl(PlayerPrefs.GetString("Left"), false, true);
            // Switch keys are continuous; Jump, Action and Pause fire once per press.
            PC_keySwitchLeft = new KeyControl(PlayerPrefs.GetString("SwitchLeft"), true);
            PC_keySwitchRight = new KeyControl(PlayerPrefs.GetString("SwitchRight"), true);
            PC_keyJump = new KeyControl(PlayerPrefs.GetString("Jump"));
            PC_keyAction = new KeyControl(PlayerPrefs.GetString("Action"));
            PC_keyPause = new KeyControl(PlayerPrefs.GetString("Pause"));
        } else {
            ResetKeys();
        }
    }

    //Reset all keys
    public void ResetKeys() {
        PlayerPrefs.SetString("Up", "W");
        PlayerPrefs.SetString("Down", "S");
        PlayerPrefs.SetString("Right", "D");
        PlayerPrefs.SetString("Left", "A");
        PlayerPrefs.SetString("SwitchLeft", "Q");
        PlayerPrefs.SetString("SwitchRight", "E");
        PlayerPrefs.SetString("Jump", "Space");
        PlayerPrefs.SetString("Action", "RightControl");
        PlayerPrefs.SetString("Pause", "Escape");
        // The flag is set before SetKeys is called, so the nested call finds it and builds the
        // controls instead of resetting again.
        PlayerPrefs.SetInt("keys", 1);
        SetKeys();
    }

    //upadtes when the play decides to change a key
    public void SetKeyUp(KeyCode key) {
        // Copies the old key's continuous and repeating flags, so only the key changes; this needs
        // SetKeys to have run first. The name from ToString is what SetKeys parses back on the
        // next start.
        PC_keyUp = new KeyControl(key, PC_keyUp.IsKeyContinuos(), PC_keyUp.IsKeyRepeating());
        PlayerPrefs.SetString("Up", key.ToString());
    }

    //upadtes when the play decides to change a key
    public void SetKeyDown(KeyCode key) {
        PC_keyDown = new KeyControl(key, PC_keyDown.IsKeyContinuos(), PC_keyDown.IsKeyRepeating());
        PlayerPrefs.SetString("Down", key.ToString());
    }

    //upadtes when the play decides to change a key
    public void SetKeyRight(KeyCode key) {
        PC_keyRight = new KeyControl(key, PC_keyRight.IsKeyContinuos(), PC_keyRight.IsKeyRepeating());
        PlayerPrefs.SetString("Right", key.ToString());
    }

    //upadtes when the play decides to change a key
    public void SetKeyLeft(KeyCode key) {
        PC_keyLeft = new KeyControl(key, PC_keyLeft.IsKeyContinuos(), PC_keyLeft.IsKeyRepeating());
        PlayerPrefs.SetString("Left", key.ToString());
    }

    //upadtes when the play decides to change a key
    public void SetKeySwitchLeft(KeyCode key) {
        PC_keySwitchLeft = new KeyControl(key, PC_keySwitchLeft.IsKeyContinuos(), PC_keySwitchLeft.IsKeyRepeating());
        PlayerPrefs.SetString("SwitchLeft", key.ToString());
    }

    //upadtes when the play decides to change a key
    public void SetKeySwitchRight(KeyCode key) {
        PC_keySwitchRight = new KeyControl(key, PC_keySwitchRight.IsKeyContinuos(), PC_keySwitchRight.IsKeyRepeating());
        PlayerPrefs.SetString("SwitchRight", key.ToString());
    }

    //upadtes when the play decides to change a key
    public void SetKeyJump(KeyCode key) {
        PC_keyJump = new KeyControl(key, PC_keyJump.IsKeyContinuos(), PC_keyJump.IsKeyRepeating());
        PlayerPrefs.SetString("Jump", key.ToString());
    }

    //upadtes when the play decides to change a key
    public void SetKeyAction(KeyCode key) {
        PC_keyAction = new KeyControl(key, PC_keyAction.IsKeyContinuos(), PC_keyAction.IsKeyRepeating());
        PlayerPrefs.SetString("Action", key.ToString());
    }

    //upadtes when the play decides to change a key
    public void SetKeyPause(KeyCode key) {
        PC_keyPause = new KeyControl(key, PC_keyPause.IsKeyContinuos(), PC_keyPause.IsKeyRepeating());
        PlayerPrefs.SetString("Pause", key.ToString());
    }
}
