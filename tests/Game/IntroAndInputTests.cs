/*
 * Checks the intro's timing and the chain of scenes into the chapter. It then checks how
 * InputControl turns keys, pad axes and fed axis tokens into calls on the InputSystem that holds
 * input. Record puts an InputRecorder in that slot so a test can count calls by name. bInGame
 * chooses the game rules, where movement fires every frame and switches repeat, or the menu rules,
 * where steps repeat only after a delay. Timing tests use 1/64 s steps so frame counts map to
 * exact delays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GarvaRenStart;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Game
{
    /// <summary>Takes every call an InputSystem gets, as "name value".</summary>
    public class InputRecorder : InputSystem
    {
        public readonly List<string> Calls = new List<string>();

        public int Count(string call)
        {
            // Counts exact matches only, so "MoveV -1" and "MoveV -0.5" are counted apart.
            return Calls.FindAll(c => c == call).Count;
        }

        public override void InputMoveVertical(float v) { Calls.Add("MoveV " + v); }
        public override void InputMoveHorizontal(float v) { Calls.Add("MoveH " + v); }
        public override void InputAction1() { Calls.Add("Action1"); }
        public override void InputAction2() { Calls.Add("Action2"); }
        public override void InputSwitch(int dir) { Calls.Add("Switch " + dir); }
        public override void InputPause() { Calls.Add("Pause"); }
        public override void InputUp() { Calls.Add("Up"); }
        public override void InputDown() { Calls.Add("Down"); }
        public override void InputRight() { Calls.Add("Right"); }
        public override void InputLeft() { Calls.Add("Left"); }
        public override void InputSelect() { Calls.Add("Select"); }
        public override void InputBack() { Calls.Add("Back"); }
    }

    /// <summary>
    /// The intro into the chapter, and InputControl routing keys and pad to whichever InputSystem
    /// holds input, with the repeat and dead-zone rules of its controls.
    /// </summary>
    public class IntroAndInputTests
    {
        /// <summary>1/64 s frames add up exactly, so the 0.25 s delay ends on a known frame (the 17th).</summary>
        const float Dt = 1f / 64f;

        /// <summary>
        /// Boots first, then overrides whatever input holder the boot set, so only the recorder
        /// sees input.
        /// </summary>
        static InputRecorder Record(bool inGame)
        {
            Play.Boot();
            InputRecorder recorder = new GameObject("Recorder").AddComponent<InputRecorder>();
            InputControl.inputCTRL = recorder;
            InputControl.bInGame = inGame;
            return recorder;
        }

        [Fact]
        public void IntroPromptOpensInputThenContinueLoadsTheChapterThroughTheLoadingScreen()
        {
            Play.Boot();
            IntroControl intro = Assert.IsType<IntroControl>(InputControl.inputCTRL);
            Play.Seconds(4.5f);
            // The continue prompt appears between 4.5 and 5.5 s after boot.
            Assert.False(intro.objNowWayOut.activeSelf);

            Play.Seconds(1f);
            Assert.True(intro.objNowWayOut.activeSelf);
            Assert.Equal("Press 'Space' to continue.", intro.introText.text);
            Play.Press(KeyCode.Space);
            Play.Seconds(0.1f);
            // 0.1 s after the first Space the scene is still Intro; the second Space, 2.6 s later,
            // switches to Loading at once.
            Assert.Equal("Intro", SceneManager.GetActiveScene().name);

            Play.Seconds(2.6f);
            Play.Press(KeyCode.Space);
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Assert.Equal("loading", ControlCenter.sCurrentStage);
            Play.Seconds(2.5f);
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);

            // The loading screen lasts between 2.5 and 3.5 s. Then Chapter1 is active, GameControl
            // holds input and no error has been logged.
            Play.Seconds(1f);
            Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);
            Assert.Equal("game", ControlCenter.sCurrentStage);
            Assert.IsType<GameControl>(InputControl.inputCTRL);
            Assert.True(InputControl.bInGame);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void KeyboardAndPadReachTheCharacterInGameAndTheMenuWhenPaused()
        {
            Play.Chapter();
            HuskControl husk = Scenes.Husk;
            Play.Press(KeyCode.Space);
            // Space in game reaches Husk as a jump, SpecialType 21.
            Assert.Equal(21, husk.animCTRL.GetInteger("SpecialType"));

            Host.Pads = new[] { "Controller (Xbox One For Windows)" };
            Host.SetAxis("XBOX_XAs", -0.8f);
            Play.Seconds(0.1f);
            // The animator's Speed is the stick's size, 0.8, while the sign of -0.8 sets his
            // direction to -1.
            Assert.Equal(0.8f, husk.animCTRL.GetFloat("Speed"));
            Assert.Equal(-1, husk.GetDirection());
            Host.SetAxis("XBOX_XAs", 0f);

            Play.Press(KeyCode.JoystickButton7);
            // Button 7 pauses: the menu takes input and bInGame turns false.
            Assert.Same(Play.Menu, InputControl.inputCTRL);
            Assert.False(InputControl.bInGame);
            Play.Seconds(0.3f);
            Host.SetAxis("XBOX_YAs", 0.9f);
            Host.Step();
            // Positive YAs steps the selection down, from 0 to 1, after a 0.3 s wait.
            Assert.Equal(1, Play.Selected(Play.Menu.arrSubMenus[0]));
        }

        [Fact]
        public void GameKeysRepeatByKindAndAReleaseRestartsTheDelay()
        {
            InputRecorder input = Record(true);

            Play.Hold(5, Dt, KeyCode.W);
            // In game, the up key calls MoveV -1 on every one of the 5 frames, with no repeat
            // delay.
            Assert.Equal(5, input.Count("MoveV -1"));

            Play.Hold(30, Dt, KeyCode.Space);
            Host.Step(Dt);
            Play.Hold(1, Dt, KeyCode.Space);
            // 30 frames of held Space give one Action1; after one released step, the next press
            // gives the second.
            Assert.Equal(2, input.Count("Action1"));

            // A switch key fires on the press, again only after 0.25 s, then every 0.03 s.
            Play.Hold(17, Dt, KeyCode.Q);
            Assert.Equal(1, input.Count("Switch -1"));
            Play.Hold(1, Dt, KeyCode.Q);
            Host.SetKeys(new[] { KeyCode.Q });
            Host.Step(Dt);
            Host.Step(Dt);
            Host.Step(Dt);
            Host.Step(Dt);
            Assert.Equal(4, input.Count("Switch -1"));

            // One released frame restarts the delay: 17 more frames of Q add exactly one Switch.
            Host.SetKeys(new KeyCode[0]);
            Host.Step(Dt);
            Play.Hold(17, Dt, KeyCode.Q);
            Assert.Equal(5, input.Count("Switch -1"));
        }

        [Fact]
        public void MenuKeysStepOnceThenRepeatAfterTheDelayAndReadTheAxisSign()
        {
            InputRecorder input = Record(false);

            Play.Hold(17, Dt, KeyCode.DownArrow);
            // In the menu, 17 frames of 1/64 s give one Down, and the next frame adds the first
            // repeat.
            Assert.Equal(1, input.Count("Down"));
            Play.Hold(1, Dt, KeyCode.DownArrow);
            Assert.Equal(2, input.Count("Down"));
            Assert.Equal(0, input.Count("Up"));

            Play.Hold(1, Dt, KeyCode.W);
            Play.Hold(1, Dt, KeyCode.LeftArrow);
            Play.Hold(40, Dt, KeyCode.Return);
            // W in the menu reads as Up. 40 frames of Return, 0.625 s, give a single Select, since
            // the last three calls hold no second one.
            Assert.Equal(new[] { "Up", "Left", "Select" }, input.Calls.GetRange(input.Calls.Count - 3, 3).ToArray());
        }

        [Fact]
        public void PadSticksPressPastHalfReleaseBelowATenthAndTriggersNeverRepeat()
        {
            InputRecorder input = Record(false);
            Host.Pads = new[] { "Pad" };

            Host.SetAxis("XBOX_YAs", 0.6f);
            Host.Step(Dt);
            Assert.Equal(1, input.Count("Down"));
            // 0.3 is under half but over a tenth, so the stick still counts as held. Going back to
            // 0.6 is no new press, and only the repeat delay adds the second Down.
            Host.SetAxis("XBOX_YAs", 0.3f);
            for (int i = 0; i < 40; i++) Host.Step(Dt);
            Host.SetAxis("XBOX_YAs", 0.6f);
            Host.Step(Dt);
            Assert.Equal(1, input.Count("Down"));
            for (int i = 0; i < 16; i++) Host.Step(Dt);
            Assert.Equal(2, input.Count("Down"));

            // 0.05 is below a tenth, a release, so -0.6 right after it is a fresh press, read as
            // Up.
            Host.SetAxis("XBOX_YAs", 0.05f);
            Host.Step(Dt);
            Host.SetAxis("XBOX_YAs", -0.6f);
            Host.Step(Dt);
            Assert.Equal(1, input.Count("Up"));
            Host.SetAxis("XBOX_YAs", 0f);

            InputControl.bInGame = true;
            Host.SetAxis("XBOX_TRIGGERR", 1f);
            // 64 frames (1 s) of full right trigger in game give a single Switch 1.
            for (int i = 0; i < 64; i++) Host.Step(Dt);
            Assert.Equal(1, input.Count("Switch 1"));
        }

        [Fact]
        public void TheStartsPadAxisTokensWalkOnlyPastTheStickDeadZoneAndUnknownTokensAreSkipped()
        {
            Play.Chapter();
            Host.Pads = new[] { "Pad" };
            float x = Scenes.Husk.transSELF.position.x;
            // 0.19 is inside the stick dead zone, so Husk stays put, though the other tokens are
            // fed along with it.
            Program.Feed("XBOX_XAs=0.19 KEY_SELECT=1 Nonsense");
            Play.Seconds(0.5f);
            Assert.Equal(x, Scenes.Husk.transSELF.position.x);

            Program.Feed("XBOX_XAs=-0.2");
            Play.Seconds(0.5f);
            // -0.2 is past the dead zone: half a second walks him more than 0.4 left.
            Assert.True(Scenes.Husk.transSELF.position.x < x - 0.4f);
        }

        [Fact]
        public void ARebindIsStoredByKeyNameAndReadBackAfterARestart()
        {
            Play.Boot();
            Assert.Equal("Escape", PlayerPrefs.GetString("Pause"));
            InputControl.Instance.SetKeyJump(KeyCode.LeftShift);
            // Keys are saved under the action's name as KeyCode names.
            Assert.Equal("LeftShift", PlayerPrefs.GetString("Jump"));

            Play.Restart();
            InputRecorder input = new GameObject("Recorder").AddComponent<InputRecorder>();
            InputControl.inputCTRL = input;
            InputControl.bInGame = true;
            Play.Press(KeyCode.Space);
            // After the restart, the saved LeftShift replaces Space for the jump.
            Assert.Equal(0, input.Count("Action1"));
            Play.Press(KeyCode.LeftShift);
            Assert.Equal(1, input.Count("Action1"));
        }
    }
}
