using System;
using System.IO;
using GarvaRenStart;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// The game as the start joins it, on a fresh save folder: Scenes.Boot, then a chapter reached
    /// through ControlCenter.LoadGame and the loading screen.
    /// </summary>
    internal static class Chapters
    {
        public static string Folder;

        /// <summary>
        /// With rebind, the switch keys are stored as Q and E (as the keyboard menu would), so the
        /// default D and A only walk.
        /// </summary>
        public static void Boot(bool rebind = false)
        {
            if (Folder != null && Directory.Exists(Folder))
                Directory.Delete(Folder, true);
            Folder = Path.Combine(Path.GetTempPath(), "gt2-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("GARVAREN_DATA", Folder);
            Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", Path.Combine(Folder, "Steam"));
            Host.Reset();
            if (rebind) {
                string[] keys = { "Up", "W", "Down", "S", "Right", "D", "Left", "A", "SwitchLeft", "Q", "SwitchRight", "E",
                    "Jump", "Space", "Action", "RightControl", "Pause", "Escape" };
                for (int i = 0; i < keys.Length; i += 2)
                    PlayerPrefs.SetString(keys[i], keys[i + 1]);
                PlayerPrefs.SetInt("keys", 1);
            }
            Scenes.Boot();
            Host.Step();
            ControlCenter.SetData("0/1/10/10/10/0/0/0/0/0/0/0/0/0/");
        }

        public static string Steam(string file)
        {
            return Path.Combine(Folder, "Steam", file);
        }

        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds; t += 0.02f)
                Host.Step();
        }

        /// <summary>Goes to a level as the game does and waits out the loading screen.</summary>
        public static void Enter(int level)
        {
            ControlCenter.SetCurrentLevel(level);
            ControlCenter.LoadGame();
            Run(3.2f);
            Assert.Equal("game", ControlCenter.sCurrentStage);
        }

        /// <summary>A level of the chapter without a checkpoint: the characters stand where the scene puts them.</summary>
        public static void EnterChapter(int chapter)
        {
            Enter(ControlCenter.GetLevelByChapter(chapter) + 2);
        }

        /// <summary>Holds the keys for one frame.</summary>
        public static void Press(params KeyCode[] keys)
        {
            Host.SetKeys(keys);
            Host.Step();
            Host.SetKeys(new KeyCode[0]);
        }
    }

    /// <summary>
    /// Deaths, checkpoints, level ends, hidden objects and the Steam save, in the chapters the start
    /// builds, reached through ControlCenter.LoadGame and the loading screen.
    /// </summary>
    public class LevelTests
    {
        public LevelTests()
        {
            Chapters.Boot();
        }

        [Fact]
        public void CharactersSpawnAtTheCheckpointOfTheLevelOneUnitApartBySlot()
        {
            Chapters.Enter(ControlCenter.GetLevelByChapter(1) + 1);
            Assert.Equal(60f, Scenes.Husk.transSELF.position.x);
            Assert.Equal(61f, Scenes.Spooner.transSELF.position.x);
            Assert.Equal(62f, Scenes.Tent.transSELF.position.x);
            Assert.Equal(-1, ControlCenter.gameCTRL.GetTotalTime());

            ControlCenter.gameCTRL.arrayCharacters[1] = null;
            Scenes.Husk.transSELF.position = Scenes.Tent.transSELF.position = Vector3.zero;
            ControlCenter.gameCTRL.SetStartPosition();
            Assert.Equal(62f, Scenes.Tent.transSELF.position.x);
        }

        [Fact]
        public void ADeadTriggerShowsASloganAndReloadsTheLevelAtTheLastCheckpoint()
        {
            Chapters.Enter(ControlCenter.GetLevelByChapter(0) + 1);
            GameControl before = ControlCenter.gameCTRL;
            Scenes.Husk.transSELF.position = new Vector3(-10, 0, 0);
            Chapters.Run(0.6f);
            Assert.True(GameControl.bPause);
            Assert.True(ControlCenter.gameCTRL.deadCTRL.slogans[0].activeSelf);

            Chapters.Run(2.1f);
            Assert.NotSame(before, ControlCenter.gameCTRL);
            Assert.False(GameControl.bPause);
            Assert.Equal(60f, Scenes.Husk.transSELF.position.x);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ALevelEndSavesProgressPostsTheChapterTimeToItsBoardAndLoadsTheNextChapter()
        {
            Chapters.EnterChapter(0);
            Chapters.Run(1.5f);
            Scenes.Husk.transSELF.position = new Vector3(170, 0, 0);
            Scenes.Spooner.transSELF.position = new Vector3(171, 0, 0);
            Scenes.Tent.transSELF.position = new Vector3(172, 0, 0);
            Host.Step();
            Host.Step();

            Assert.Equal(ControlCenter.GetLevelByChapter(1), ControlCenter.iCurrentLevel);
            Assert.StartsWith(ControlCenter.GetLevelByChapter(1) + "/2/", File.ReadAllText(Chapters.Steam("settings.sav")));
            string[] boards = File.ReadAllLines(Chapters.Steam("leaderboards.txt"));
            Assert.Contains(boards, line => line.StartsWith("LEADERBOARD_1 "));
            Assert.Contains("LEADERBOARD_2", boards);

            Chapters.Run(1.6f);
            Assert.Equal("loading", ControlCenter.sCurrentStage);
            Chapters.Run(3.2f);
            Assert.Equal(3, ControlCenter.GetSceneIndex());
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheLastHiddenObjectUnlocksTheShroomThatLeadsToTheSecretLevel()
        {
            ControlCenter.SetData("0/1/10/10/10/1/1/1/0/1/1/1/1/1/");
            Chapters.EnterChapter(3);
            Assert.Null(GameObject.Find("Shroom"));
            Scenes.Husk.transSELF.position = new Vector3(20, 0, 0);
            Host.Step();
            Host.Step();

            Assert.False(GameObject.Find("HiddenObject").GetComponent<HiddenObjectControl>().Diamond.activeSelf);
            Assert.Contains("ACHIEVEMENT_4", File.ReadAllLines(Chapters.Steam("achievements.txt")));
            Assert.True(ControlCenter.gamificationCTRL.HiddenSceneIsUnlocked());

            ControlCenter.ReloadLevelWithoutLoading();
            Host.Step();
            Host.Step();
            Assert.NotNull(GameObject.Find("Shroom"));
            Scenes.Husk.transSELF.position = new Vector3(155, 0, 0);
            Host.Step();
            Host.Step();
            Assert.Equal("Secret", LoadingScreen.sLevelToLoad);
            Assert.Equal(1, ControlCenter.GetSceneIndex());
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheCloudSaveIsLoadedAtBoot()
        {
            Host.Reset();
            Directory.CreateDirectory(Path.Combine(Chapters.Folder, "Steam"));
            File.WriteAllText(Chapters.Steam("settings.sav"), "21/3/10/8/10/1/0/0/0/0/0/0/0/1/");
            Scenes.Boot();
            Host.Step();

            Assert.Equal("21/3/10/8/10/1/0/0/0/0/0/0/0/1/", ControlCenter.GetData());
            Assert.Equal(0.8f, ControlCenter.audioMaster.GetMusicVolumeFloat(), 3);
        }
    }
}
