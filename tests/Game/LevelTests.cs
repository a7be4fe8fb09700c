/*
 * Runs whole levels from a fresh boot per test. It covers spawn order at checkpoints, the triggers
 * that kill and reload, a team run through the first chapter into the second, the hidden object
 * and the secret level, and the last chapter into the credits. It also checks the Steam save files
 * read and written on the way. EndLevel and Walk are shared steps; the asserts read the active
 * scene, ControlCenter's stage and level, and the files under Play.Steam.
 */
using System;
using System.IO;
using GarvaRenStart;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Deaths, checkpoints, level ends, hidden objects and the Steam save, in the chapters the start
    /// builds, reached through ControlCenter.LoadGame and the loading screen.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from its own boot.
        /// </summary>
        public LevelTests()
        {
            Play.Boot();
        }

        /// <summary>
        /// All three stand in the level end together, and two steps let the triggers register them.
        /// </summary>
        static void EndLevel()
        {
            Scenes.Husk.transSELF.position = new Vector3(170, 0, 0);
            Scenes.Spooner.transSELF.position = new Vector3(171, 0, 0);
            Scenes.Tent.transSELF.position = new Vector3(172, 0, 0);
            Host.Step();
            Host.Step();
        }

        [Fact]
        public void CharactersSpawnAtTheCheckpointOfTheLevelOneUnitApartBySlot()
        {
            Play.Enter(ControlCenter.GetLevelByChapter(1) + 1);
            // Spawns go one unit apart in slot order from the checkpoint at 60.
            Assert.Equal(60f, Scenes.Husk.transSELF.position.x);
            Assert.Equal(61f, Scenes.Spooner.transSELF.position.x);
            Assert.Equal(62f, Scenes.Tent.transSELF.position.x);
            Assert.Equal(-1, ControlCenter.gameCTRL.GetTotalTime());

            ControlCenter.gameCTRL.arrayCharacters[1] = null;
            Scenes.Husk.transSELF.position = Scenes.Tent.transSELF.position = Vector3.zero;
            // With slot 1 emptied, Tent still gets 62, so the offset follows the slot, not the
            // count of characters.
            ControlCenter.gameCTRL.SetStartPosition();
            Assert.Equal(62f, Scenes.Tent.transSELF.position.x);
        }

        [Fact]
        public void HuskDiesAtTheNuclearTriggerTentPassesItToTheDeadTriggerAndTheCliffKillsEachReloadingAtTheCheckpoint()
        {
            Play.Enter(ControlCenter.GetLevelByChapter(0) + 1);
            GameControl before = ControlCenter.gameCTRL;
            Scenes.Husk.transSELF.position = new Vector3(-3, 0, 0);
            Play.Hold(20, 0.02f, KeyCode.A);
            // Walking left into the nuclear trigger pauses at once, but Husk is not dead yet; the
            // slogan shows 0.5 s later.
            Assert.True(GameControl.bPause);
            Assert.False(Scenes.Husk.deadCTRL.IsDead());
            Play.Seconds(0.5f);
            Assert.True(ControlCenter.gameCTRL.deadCTRL.slogans[0].activeSelf);
            Play.Seconds(2.1f);
            // 2.1 s later ControlCenter.gameCTRL is a new instance and Husk is back at the
            // checkpoint.
            Assert.NotSame(before, ControlCenter.gameCTRL);
            Assert.False(GameControl.bPause);
            Assert.Equal(60f, Scenes.Husk.transSELF.position.x);

            Play.Press(KeyCode.E);
            Play.Seconds(0.6f);
            Scenes.Tent.transSELF.position = new Vector3(-3, 0, 0);
            Play.Hold(40, 0.02f, KeyCode.A);
            // Tent walks past the nuclear trigger without a pause; 40 more frames reach the dead
            // trigger, where he dies.
            Assert.False(GameControl.bPause);
            Play.Hold(40, 0.02f, KeyCode.A);
            Assert.True(GameControl.bPause);
            Assert.True(Scenes.Tent.deadCTRL.IsDead());
            Play.Seconds(2.6f);

            Scenes.Husk.transSELF.position = new Vector3(216, 0, 0);
            // Walking right from 216 goes off the cliff, which kills Husk.
            Play.Hold(30, 0.02f, KeyCode.D);
            Play.Seconds(1.5f);
            Assert.True(GameControl.bPause);
            Assert.True(Scenes.Husk.deadCTRL.IsDead());
            Assert.Empty(Host.Errors);
        }

        /// <summary>Switches with the key, then walks right for the frames.</summary>
        static void Walk(KeyCode switchKey, int frames)
        {
            Play.Press(switchKey);
            Play.Seconds(0.6f);
            Play.Hold(frames, 0.02f, KeyCode.D);
        }

        [Fact]
        public void TheTeamPlaysTheChapterThroughFromTheStartWithKeysToTheNextChapter()
        {
            // 8.4 s of intro, Space, then 3.4 s of loading reach the game stage.
            Play.Seconds(8.4f);
            Play.Press(KeyCode.Space);
            Play.Seconds(3.4f);
            Assert.Equal("game", ControlCenter.sCurrentStage);

            // Tent: the crate into its pit, the plank over, the toggle switch, the jungle garage held up.
            Walk(KeyCode.E, 300);
            // Each Right Control press is the action at the spot the preceding walk reaches.
            Play.Press(KeyCode.RightControl);
            Play.Seconds(2.5f);
            Play.Hold(175, 0.02f, KeyCode.D);
            Play.Press(KeyCode.RightControl);
            Play.Seconds(3f);
            Play.Hold(195, 0.02f, KeyCode.D);
            Play.Press(KeyCode.RightControl);
            Play.Seconds(0.6f);
            Play.Hold(250, 0.02f, KeyCode.D);
            Play.Press(KeyCode.RightControl);
            Play.Seconds(3f);

            // Husk and Spooner under the garage, past the checkpoint; Tent lets it down and walks on.
            Walk(KeyCode.Q, 930);
            Walk(KeyCode.Q, 930);
            // Passing the checkpoint moves the current level to the one after chapter 0's first.
            Assert.Equal(ControlCenter.GetLevelByChapter(0) + 1, ControlCenter.iCurrentLevel);
            Play.Press(KeyCode.Q);
            Play.Seconds(0.6f);
            Play.Press(KeyCode.RightControl);
            Play.Seconds(3f);
            Play.Hold(825, 0.02f, KeyCode.D);

            // Husk over the bridge to the level end; Spooner through it, up his ledge, to the level end.
            Walk(KeyCode.Q, 800);
            Walk(KeyCode.Q, 550);
            Assert.InRange(Scenes.Spooner.transSELF.position.y, -2.2f, -2f);
            Play.Press(KeyCode.Space);
            Play.Seconds(1f);
            Play.Hold(460, 0.02f, KeyCode.D);
            Play.Seconds(5f);
            Assert.Equal("Chapter2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal("game", ControlCenter.sCurrentStage);
            // The save starts with chapter 1's level index and 2, and a LEADERBOARD_1 line is
            // written.
            Assert.StartsWith(ControlCenter.GetLevelByChapter(1) + "/2/", File.ReadAllText(Play.Steam("settings.sav")));
            Assert.Contains(File.ReadAllLines(Play.Steam("leaderboards.txt")), line => line.StartsWith("LEADERBOARD_1 "));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheLastHiddenObjectUnlocksTheShroomThatLeadsToTheSecretLevel()
        {
            ControlCenter.SetData("0/1/10/10/10/1/1/1/0/1/1/1/1/1/");
            Play.EnterChapter(3);
            // Before the last hidden object is found, no Shroom exists.
            Assert.Null(GameObject.Find("Shroom"));
            Scenes.Husk.transSELF.position = new Vector3(20, 0, 0);
            Host.Step();
            Host.Step();

            // Reaching it at x 20 hides its diamond, writes ACHIEVEMENT_4 and unlocks the hidden
            // scene.
            Assert.False(GameObject.Find("HiddenObject").GetComponent<HiddenObjectControl>().Diamond.activeSelf);
            Assert.Contains("ACHIEVEMENT_4", File.ReadAllLines(Play.Steam("achievements.txt")));
            Assert.True(ControlCenter.gamificationCTRL.HiddenSceneIsUnlocked());

            ControlCenter.ReloadLevelWithoutLoading();
            Host.Step();
            Host.Step();
            // Only a reload builds the Shroom, which at x 155 sends the loading screen to Secret.
            Assert.NotNull(GameObject.Find("Shroom"));
            Scenes.Husk.transSELF.position = new Vector3(155, 0, 0);
            Host.Step();
            Host.Step();
            Assert.Equal("Secret", LoadingScreen.sLevelToLoad);
            Assert.Equal(1, ControlCenter.GetSceneIndex());

            Play.Seconds(3.2f);
            Assert.Equal("game", ControlCenter.sCurrentStage);
            Assert.Equal("Secret", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            EndLevel();
            Play.Seconds(3.2f);
            Assert.Equal("Credits", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheLastChaptersEndKeepsItsCheckpointForTheNextStartAndShowsTheCredits()
        {
            Play.EnterChapter(8);
            EndLevel();
            // Ending the last chapter saves the level after it; after a restart, LoadGame starts
            // there at the checkpoint x 60.
            Assert.StartsWith(ControlCenter.GetLevelByChapter(8) + 1 + "/", File.ReadAllText(Play.Steam("settings.sav")));
            Play.Seconds(3.2f);
            Assert.Equal("Credits", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            Play.Restart();
            ControlCenter.LoadGame();
            Play.Seconds(3.2f);
            Assert.Equal(60f, Scenes.Husk.transSELF.position.x);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheCloudSaveIsLoadedAtBoot()
        {
            // The save file is written before the restart's boot so that the boot reads it.
            Directory.CreateDirectory(Path.Combine(Play.Folder, "Steam"));
            File.WriteAllText(Play.Steam("settings.sav"), "21/3/10/8/10/1/0/0/0/0/0/0/0/1/");
            Play.Restart();

            Assert.Equal("21/3/10/8/10/1/0/0/0/0/0/0/0/1/", ControlCenter.GetData());
            Assert.Equal(0.8f, ControlCenter.audioMaster.GetMusicVolumeFloat(), 3);
            // An empty string and a shorter one are both refused, leaving the loaded data as it
            // was.
            ControlCenter.SetData("");
            ControlCenter.SetData("89/9/");
            Assert.Equal("21/3/10/8/10/1/0/0/0/0/0/0/0/1/", ControlCenter.GetData());
        }
    }
}
