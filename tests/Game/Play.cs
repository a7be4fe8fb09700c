using System;
using System.IO;
using GarvaRenStart;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Runs the game as the start joins it: a fresh save folder, the root scene from Scenes.Boot, then
    /// frames and keys as a player would feed them, and chapters reached through ControlCenter.LoadGame
    /// and the loading screen.
    /// </summary>
    internal static class Play
    {
        static readonly KeyCode[] None = new KeyCode[0];
        public static string Folder;

        /// <summary>
        /// A new, empty folder for PlayerPrefs, the Steam stand-in and screenshots (the current one), the
        /// statics as a new process has them, and the root scene after its first frame.
        /// </summary>
        public static void Boot()
        {
            if (Folder != null && Directory.Exists(Folder))
                Directory.Delete(Folder, true);
            Folder = Path.Combine(Path.GetTempPath(), "garvaren-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Directory.SetCurrentDirectory(Folder);
            Environment.SetEnvironmentVariable("GARVAREN_DATA", Folder);
            Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", Path.Combine(Folder, "Steam"));
            InputControl.bInGame = false;
            ControlCenter.hideUI = false;
            Host.Reset();
            Scenes.Boot();
            Host.Step();
            ControlCenter.SetData("0/1/10/10/10/0/0/0/0/0/0/0/0/0/");
        }

        /// <summary>The game started again on the same save folder.</summary>
        public static void Restart()
        {
            Host.Reset();
            Scenes.Boot();
            Host.Step();
        }

        public static string Steam(string file)
        {
            return Path.Combine(Folder, "Steam", file);
        }

        /// <summary>Boots and goes through the loading screen into the level's chapter, as restart does.</summary>
        public static void Chapter(int level = 0)
        {
            Boot();
            Enter(level);
        }

        /// <summary>Goes to a level as the game does and waits out the loading screen.</summary>
        public static void Enter(int level)
        {
            ControlCenter.SetCurrentLevel(level);
            ControlCenter.LoadGame();
            Seconds(3.2f);
            Assert.Equal("game", ControlCenter.sCurrentStage);
        }

        /// <summary>A level of the chapter without a checkpoint: the characters stand where the scene puts them.</summary>
        public static void EnterChapter(int chapter)
        {
            Enter(ControlCenter.GetLevelByChapter(chapter) + 2);
        }

        public static void Seconds(float s)
        {
            for (int i = (int)Math.Round(s / 0.02f); i > 0; i--)
                Host.Step();
        }

        /// <summary>frames frames of dt seconds with keys held, then released.</summary>
        public static void Hold(int frames, float dt, params KeyCode[] keys)
        {
            Host.SetKeys(keys);
            for (int i = 0; i < frames; i++)
                Host.Step(dt);
            Host.SetKeys(None);
        }

        /// <summary>One frame held, one frame released.</summary>
        public static void Press(params KeyCode[] keys)
        {
            Host.SetKeys(keys);
            Host.Step();
            Host.SetKeys(None);
            Host.Step();
        }

        public static GameMenuControl Menu
        {
            get { return ControlCenter.instance.MenuCTRL; }
        }

        /// <summary>Escape in game, then past the menu's short input block.</summary>
        public static void OpenMenu()
        {
            Press(KeyCode.Escape);
            Seconds(0.3f);
        }

        /// <summary>The highlighted button: the one with the white label.</summary>
        public static int Selected(SubMenuControl sub)
        {
            return Array.FindIndex(sub.buttons, b => b.txtButton.color.r == 1f);
        }

        /// <summary>Down until the button is highlighted, then select it.</summary>
        public static void Choose(SubMenuControl sub, int button)
        {
            for (int i = 0; i < sub.buttons.Length && Selected(sub) != button; i++)
                Press(KeyCode.DownArrow);
            Press(KeyCode.Return);
        }
    }
}
