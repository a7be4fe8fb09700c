using System.Text;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// ControlCenter's progress, save string and scene choice, with the root the start builds (Play.Boot,
    /// which leaves the progress Fresh) and the scene table that ships with the game (Levels.txt).
    /// </summary>
    public class ControlCenterTests
    {
        const string Fresh = "0/1/10/10/10/0/0/0/0/0/0/0/0/0/";

        readonly Collectables collectables;

        public ControlCenterTests()
        {
            Play.Boot();
            collectables = ControlCenter.gamificationCTRL.CollectablesCTRL;
        }

        [Fact]
        public void SaveStringRoundTripsWithinTheCloudFilesBytes()
        {
            ControlCenter.SetCurrentLevel(90);
            ControlCenter.SetCurrentLevel(ControlCenter.GetLevelByChapter(8) + 9);
            ControlCenter.audioMaster.AddMusicVolume(-3);
            collectables.HiddenObjectUnlocked(4);
            string saved = ControlCenter.GetData();
            byte[] file = Encoding.UTF8.GetBytes(saved);
            Assert.True(file.Length < 64);

            ControlCenter.SetData(Fresh);
            Assert.Equal(Fresh, ControlCenter.GetData());
            ControlCenter.SetData(Encoding.UTF8.GetString(file));
            Assert.Equal(saved, ControlCenter.GetData());
            Assert.Equal(0.7f, ControlCenter.audioMaster.GetMusicVolumeFloat(), 3);
            Assert.True(collectables.IsHiddenObjectUnlocked(4));

            ControlCenter.SetData("");
            ControlCenter.SetData("89/9/");
            Assert.Equal(saved, ControlCenter.GetData());
        }

        [Fact]
        public void ChaptersUnlockAsLaterLevelsAreReached()
        {
            Assert.Equal(1, ControlCenter.GetFurtestGameScene());
            ControlCenter.SetCurrentLevel(ControlCenter.GetLevelByChapter(2) + 1);
            Assert.Equal(3, ControlCenter.GetFurtestGameScene());
            ControlCenter.SetCurrentLevel(ControlCenter.GetLevelByChapter(0));
            Assert.Equal(3, ControlCenter.GetFurtestGameScene());
            Assert.Equal(ControlCenter.GetLevelByChapter(0), ControlCenter.iCurrentLevel);
        }

        [Fact]
        public void LoadGameGoesThroughTheLoadingSceneAndShowsAComicOnlyBeforeItsChapter()
        {
            ControlCenter.SetCurrentLevel(ControlCenter.GetLevelByChapter(2));
            ControlCenter.LoadGame();
            Host.Step();
            Assert.Equal(1, ControlCenter.GetSceneIndex());
            Assert.Equal("Comic1", LoadingScreen.sLevelToLoad);
            Assert.True(LoadingScreen.LoadComic);

            ControlCenter.SetCurrentLevel(ControlCenter.GetLevelByChapter(2) + 1);
            ControlCenter.LoadGame();
            Assert.Equal("Chapter3", LoadingScreen.sLevelToLoad);
            Assert.False(LoadingScreen.LoadComic);

            ControlCenter.SetCurrentLevel(ControlCenter.GetLevelByChapter(1));
            ControlCenter.LoadGame();
            Assert.Equal("Chapter2", LoadingScreen.sLevelToLoad);
            Assert.False(LoadingScreen.LoadComic);
        }
    }
}
