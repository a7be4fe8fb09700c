/*
 * Drives the pause menu and its sub-menus with simulated keys and checks the results: the pause
 * flag, which sub-menus are open, which row is highlighted, the scene loaded, PlayerPrefs and the
 * settings file written under the Steam folder. Each test starts from a fresh boot inside the
 * first chapter. From there it opens the menu with Play.OpenMenu and walks down the tree with
 * Play.Choose, where each choice names a row of the sub-menu that is showing. Open snapshots the
 * active flags of all eight sub-menus so a whole menu state can be checked in one assertion.
 */
using System;
using System.IO;
using GarvaRenStart;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// The pause menu and its sub-menus, opened in a chapter and driven with the keyboard.
    /// Sub-menus by index: 0 main, 1 load, 2 settings, 3 audio, 4 credits, 5 game, 6 controls, 7 keyboard.
    /// </summary>
    public class MenuTests
    {
        readonly GameMenuControl menu;
        readonly SubMenuControl[] subs;

        /// <summary>
        /// xUnit builds a new instance for every fact, so each test gets its own fresh save folder
        /// and starts in level 0 after the loading screen.
        /// </summary>
        public MenuTests()
        {
            Play.Chapter();
            menu = Play.Menu;
            subs = menu.arrSubMenus;
        }

        /// <summary>
        /// Reads each sub-menu's own activeSelf flag, in index order, so the result lines up with
        /// the eight-entry arrays in the tests.
        /// </summary>
        static bool[] Open(SubMenuControl[] subs)
        {
            return Array.ConvertAll(subs, s => s.gameObject.activeSelf);
        }

        [Fact]
        public void KeyboardMenuRebindsAKeyTheGameThenUsesAndResetRestoresTheDefaults()
        {
            SubMenuKeyboardrControl keyboard = (SubMenuKeyboardrControl)subs[7];
            // Row 3 of the main menu opens settings (2), row 2 of settings opens controls (6), and
            // row 0 of controls opens the keyboard page (7).
            Play.OpenMenu();
            Play.Choose(subs[0], 3);
            Play.Choose(subs[2], 2);
            Play.Choose(subs[6], 0);
            Assert.Equal("Space", keyboard.keys[4].text);
            Assert.Equal("Right Control", keyboard.keys[5].text);

            // Selecting row 4 starts key capture. After 0.2 s, which is ten frames, the label asks
            // for a key, and the next key press is written to both the label and the "Jump" pref
            // at once.
            Play.Choose(keyboard, 4);
            Play.Seconds(0.2f);
            Assert.Equal("Press a key", keyboard.keys[4].text);
            Play.Press(KeyCode.K);
            Assert.Equal("K", keyboard.keys[4].text);
            Assert.Equal("K", PlayerPrefs.GetString("Jump"));

            // Four Backspaces close keyboard, controls, settings and then the main menu, which
            // unpauses the game.
            for (int i = 0; i < 4; i++)
                Play.Press(KeyCode.Backspace);
            Assert.False(GameControl.bPause);
            // Space no longer sets SpecialType to 21 on Husk's animator, while the newly bound K
            // does.
            Play.Press(KeyCode.Space);
            Assert.NotEqual(21, Scenes.Husk.animCTRL.GetInteger("SpecialType"));
            Play.Press(KeyCode.K);
            Assert.Equal(21, Scenes.Husk.animCTRL.GetInteger("SpecialType"));

            Play.OpenMenu();
            Play.Choose(subs[0], 3);
            Play.Choose(subs[2], 2);
            Play.Choose(subs[6], 0);
            // One Up press from the row the keyboard page opens on lands on the row whose Return
            // puts both the pref and the label back to Space.
            Play.Press(KeyCode.UpArrow);
            Play.Press(KeyCode.Return);
            Assert.Equal("Space", PlayerPrefs.GetString("Jump"));
            Assert.Equal("Space", keyboard.keys[4].text);
        }

        [Fact]
        public void PauseOpensTheMenuContinueResumesRestartReloadsAndExitQuits()
        {
            // Escape pauses the game, turns on the menu camera and canvas, and hands input to the
            // menu.
            Play.Press(KeyCode.Escape);
            Assert.True(GameControl.bPause);
            Assert.True(menu.Cam.enabled);
            Assert.True(menu.Canvas.activeSelf);
            Assert.Same(menu, InputControl.inputCTRL);

            // The 0.3 s wait lets Choose's key presses reach the menu. Row 0 resumes the game and
            // gives input back to GameControl.
            Play.Seconds(0.3f);
            Play.Choose(subs[0], 0);
            Assert.False(GameControl.bPause);
            Assert.False(menu.Canvas.activeSelf);
            Assert.IsType<GameControl>(InputControl.inputCTRL);
            Assert.True(InputControl.bInGame);

            Play.OpenMenu();
            // Row 1 reloads through the Loading scene. It hides the menu at once, and after 3.2 s,
            // which is 160 frames, Chapter1 is active again.
            Play.Choose(subs[0], 1);
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Assert.False(menu.Canvas.activeSelf);
            Play.Seconds(3.2f);
            Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);

            string save = Play.Steam("settings.sav");
            // Deleting the file first means that its presence after Return shows that quitting
            // wrote it.
            File.Delete(save);
            Play.OpenMenu();
            // Up from row 0 wraps to the last row, 4. QuitRequested is checked before Return so
            // that the flag is shown to come from that key.
            Play.Press(KeyCode.UpArrow);
            Assert.Equal(4, Play.Selected(subs[0]));
            Assert.False(Host.QuitRequested);
            Play.Press(KeyCode.Return);
            Assert.True(Host.QuitRequested);
            Assert.True(File.Exists(save));
        }

        [Fact]
        public void BackStepsOneLevelAndAParentKeepsItsSelection()
        {
            Play.OpenMenu();
            Play.Choose(subs[0], 3);
            Play.Choose(subs[2], 2);
            Play.Choose(subs[6], 0);
            // A parent stays active under its child: settings stays on beneath controls and
            // keyboard. The main menu, however, is off once settings is open.
            Assert.Equal(new[] { false, false, true, false, false, false, true, true }, Open(subs));

            Play.Press(KeyCode.Backspace);
            Assert.Equal(new[] { false, false, true, false, false, false, true, false }, Open(subs));
            Play.Press(KeyCode.Backspace);
            Assert.Equal(new[] { false, false, true, false, false, false, false, false }, Open(subs));
            // Returning to settings leaves its highlight on row 2, the row that opened controls.
            Assert.Equal(2, Play.Selected(subs[2]));

            Play.Choose(subs[2], 0);
            Assert.Equal(new[] { false, false, true, true, false, false, false, false }, Open(subs));
            Play.Press(KeyCode.Backspace);
            Assert.Equal(new[] { false, false, true, false, false, false, false, false }, Open(subs));
            Play.Press(KeyCode.Backspace);
            Assert.Equal(new[] { true, false, false, false, false, false, false, false }, Open(subs));

            // Main row 2 opens the load page (1). Backing out of it returns to the main menu, and
            // the pause holds until the main menu itself is closed.
            Play.Choose(subs[0], 2);
            Assert.Equal(new[] { false, true, false, false, false, false, false, false }, Open(subs));
            Play.Press(KeyCode.Backspace);
            Assert.Equal(new[] { true, false, false, false, false, false, false, false }, Open(subs));
            Assert.True(GameControl.bPause);
            Play.Press(KeyCode.Backspace);
            Assert.False(GameControl.bPause);
            Assert.False(menu.Canvas.activeSelf);
        }

        [Fact]
        public void LoadMenuOffersReachedChaptersOnlyAndLoadsTheChosenOne()
        {
            // This data differs from Play.Boot's only in its second field, and with it the load
            // page lists chapters up to Three.
            ControlCenter.SetData("0/2/10/10/10/0/0/0/0/0/0/0/0/0/");
            SubMenuLoadControl load = (SubMenuLoadControl)subs[1];
            Play.OpenMenu();
            Play.Choose(subs[0], 2);
            Assert.Equal("Chapter One", load.title.text);

            Play.Press(KeyCode.RightArrow);
            Play.Press(KeyCode.RightArrow);
            Assert.Equal("Chapter Three", load.title.text);
            // A second after Return on Chapter Three, Chapter1 is still active. Chapter Two
            // instead sets the current level to GetLevelByChapter(1) and goes through Loading into
            // Chapter2.
            Play.Press(KeyCode.Return);
            Play.Seconds(1f);
            Assert.Equal("Chapter1", SceneManager.GetActiveScene().name);

            Play.Press(KeyCode.LeftArrow);
            Assert.Equal("Chapter Two", load.title.text);
            Play.Press(KeyCode.Return);
            Play.Seconds(0.6f);
            Assert.Equal(ControlCenter.GetLevelByChapter(1), ControlCenter.iCurrentLevel);
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Play.Seconds(3.2f);
            Assert.Equal("Chapter2", SceneManager.GetActiveScene().name);
            // The current level is moved past chapter 2's first level and then back to 0.
            // GetFurtestGameScene still reports 3, so the reset to 0 does not lower it.
            ControlCenter.SetCurrentLevel(ControlCenter.GetLevelByChapter(2) + 1);
            ControlCenter.SetCurrentLevel(0);
            Assert.Equal(3, ControlCenter.GetFurtestGameScene());
        }

        [Fact]
        public void AudioMenuStepsTheVolumesIntoSlidersAndMixerAndSavesThemOnBack()
        {
            SubMenuAudioControl audio = (SubMenuAudioControl)subs[3];
            Play.OpenMenu();
            Play.Choose(subs[0], 3);
            Play.Choose(subs[2], 0);
            Assert.Equal(1f, audio.Sliders[0].value);

            // Each arrow press steps a volume by 0.1. Row 0 goes 1.0, 0.9, 0.8. After Down, Right
            // leaves row 1 at 1.0 as its top, and Left then brings it to 0.9.
            Play.Press(KeyCode.LeftArrow);
            Play.Press(KeyCode.LeftArrow);
            Play.Press(KeyCode.DownArrow);
            Play.Press(KeyCode.RightArrow);
            Play.Press(KeyCode.LeftArrow);
            Assert.Equal(0.8f, audio.Sliders[0].value);
            Assert.Equal(0.9f, audio.Sliders[1].value);
            float db;
            Assert.True(ControlCenter.audioMaster.mixer.GetFloat("MasterVolume", out db));
            // The mixer receives decibels, 20·log10(volume). For 0.8 that is about −1.938, which
            // is checked to three places.
            Assert.Equal(20f * Mathf.Log10(0.8f), db, 3);

            Play.Press(KeyCode.Backspace);
            Assert.False(audio.gameObject.activeSelf);
            string saved = File.ReadAllText(Play.Steam("settings.sav"));
            // The volumes are saved as tenths: 0.8 becomes 8, 0.9 becomes 9, and the untouched
            // third stays at 10.
            Assert.StartsWith("0/1/8/9/10/", saved);
        }

        [Fact]
        public void GameMenuTogglesHideUIVSyncAndWindowAndAppliesTheChosenResolution()
        {
            SubMenuGameControl game = (SubMenuGameControl)subs[5];
            Play.OpenMenu();
            Play.Choose(subs[0], 3);
            Play.Choose(subs[2], 1);
            Assert.Equal(new[] { "Off", "On", "Fullscreen", "1920x1080 @60Hz" }, Array.ConvertAll(game.GameTexts, t => t.text));

            // Return on row 0 flips hideUI and its label. A second Return flips both back.
            Play.Press(KeyCode.Return);
            Assert.True(ControlCenter.hideUI);
            Assert.Equal("On", game.GameTexts[0].text);
            Play.Press(KeyCode.Return);
            Assert.False(ControlCenter.hideUI);

            Play.Choose(game, 1);
            Assert.Equal(0, QualitySettings.vSyncCount);
            Play.Choose(game, 2);
            Assert.False(Screen.fullScreen);
            Assert.Equal("Windowed", game.GameTexts[2].text);

            // Left on the resolution row only changes the label to the previous mode. Screen width
            // stays 1920 until Return applies 1600x900 in windowed mode.
            Play.Press(KeyCode.DownArrow);
            Play.Press(KeyCode.LeftArrow);
            Assert.Equal("1600x900 @60Hz", game.GameTexts[3].text);
            Assert.Equal(1920, Screen.currentResolution.width);
            Play.Press(KeyCode.Return);
            Assert.Equal(1600, Screen.currentResolution.width);
            Assert.Equal(900, Screen.currentResolution.height);
            Assert.False(Screen.fullScreen);
        }

        [Fact]
        public void ControlsPageShowsTheLayoutOnItsRowAndCreditsFadeIn()
        {
            SubMenuCreditsControl credits = (SubMenuCreditsControl)subs[4];
            // The layout picture is the first child of the controls page's row 1. It is shown only
            // while that row is highlighted, so the Down press from row 0 reveals it.
            GameObject layout = subs[6].buttons[1].transform.GetChild(0).gameObject;
            Play.OpenMenu();
            Play.Choose(subs[0], 3);
            Play.Choose(subs[2], 2);
            Assert.False(layout.activeSelf);
            Play.Press(KeyCode.DownArrow);
            Assert.True(layout.activeSelf);
            Play.Press(KeyCode.Backspace);
            Assert.False(layout.activeSelf);
            Assert.False(subs[6].gameObject.activeSelf);

            // Settings row 3 opens credits with the text fully transparent. After 3.2 s the first
            // text and logo are opaque and the concept image is partly shown.
            Play.Choose(subs[2], 3);
            Assert.True(credits.gameObject.activeSelf);
            Assert.Equal(0f, credits.arrText[0].color.a);
            Play.Seconds(3.2f);
            Assert.Equal(1f, credits.arrText[0].color.a);
            Assert.Equal(1f, credits.Logos[0].color.a);
            Assert.True(credits.imgConcept.color.a > 0f);
            Play.Press(KeyCode.Backspace);
            Assert.False(credits.gameObject.activeSelf);
            Assert.Equal(3, Play.Selected(subs[2]));
        }
    }
}
