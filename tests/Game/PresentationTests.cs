/*
 * Checks what the player sees and hears around the chapters. This covers camera follow, limits,
 * shake and zoom, comic playback before a chapter, numbered screenshots, tutorial hint panels
 * built from bound keys, animal reactions to position, landing sounds and menu hover clips. The
 * constructor only boots. Each test then enters a chapter through Play.EnterChapter or drives
 * ControlCenter.LoadGame itself, and each teleports characters by setting transSELF.position
 * before letting frames run.
 */
using System;
using System.IO;
using GarvaRenStart;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Camera, comics, screenshots, tutorial hints, fauna and sounds around the chapters the start builds.
    /// </summary>
    public class PresentationTests
    {
        public PresentationTests()
        {
            Play.Boot();
        }

        [Fact]
        public void TheCameraFollowsTheSelectedCharacterWithinTheLevelLimitsShakesInPlaceAndWidensOverTheBridge()
        {
            Play.EnterChapter(0);
            Transform cam = ControlCenter.gameCTRL.camCTRL.transSELF;
            // Six seconds lets the camera settle on Husk at x 100, to within 0.2, at the default
            // orthographic size of 5.
            Scenes.Husk.transSELF.position = new Vector3(100, 0, 0);
            Play.Seconds(6f);
            Assert.InRange(cam.position.x, 99.8f, 100.2f);
            Assert.Equal(5f, ControlCenter.gameCTRL.camCTRL.cam.orthographicSize);
            float z = cam.position.z;
            CameraShake shake = cam.GetComponent<CameraShake>();
            // A shake at scale 1 turns itself off within 10.1 s and leaves the camera where it
            // was, with z unchanged to two places.
            shake.SetScale(1f);
            shake.enabled = true;
            Play.Seconds(10.1f);
            Assert.False(shake.enabled);
            Assert.InRange(cam.position.x, 99.8f, 100.2f);
            Assert.Equal(z, cam.position.z, 2);

            Scenes.Husk.transSELF.position = new Vector3(113, 0, 0);
            Play.Seconds(6f);
            // Near x 113 the camera centres between 116 and 120 and widens to a size between 6.5
            // and 7.
            Assert.InRange(cam.position.x, 116f, 120f);
            Assert.InRange(ControlCenter.gameCTRL.camCTRL.cam.orthographicSize, 6.5f, 7f);

            Scenes.Husk.transSELF.position = new Vector3(215, 0, 0);
            Play.Seconds(6f);
            Camera view = ControlCenter.gameCTRL.camCTRL.cam;
            // The camera centre is clamped so that its right edge stays inside rectLimit. The
            // limit is max.x minus the half-width, size times aspect; for example, size 5 at
            // aspect 1.6 gives a half-width of 8.
            float limit = ControlCenter.gameCTRL.camCTRL.rectLimit.max.x - view.orthographicSize * view.aspect;
            Assert.InRange(cam.position.x, limit - 0.2f, limit + 0.01f);
        }

        [Fact]
        public void AComicPlaysBeforeItsChapterStepsBothWaysAndSkipsIntoTheLevel()
        {
            // The level one past chapter 2's first goes straight to Chapter3 without a comic.
            // Chapter 2's first level instead shows Comic1 after 5.5 s, with
            // ComicTransitionControl taking input.
            ControlCenter.SetCurrentLevel(ControlCenter.GetLevelByChapter(2) + 1);
            ControlCenter.LoadGame();
            Assert.Equal("Chapter3", LoadingScreen.sLevelToLoad);
            Assert.False(LoadingScreen.LoadComic);
            ControlCenter.SetCurrentLevel(ControlCenter.GetLevelByChapter(2));
            ControlCenter.LoadGame();
            Play.Seconds(5.5f);
            ComicTransitionControl comic = GameObject.Find("MainCamera").GetComponent<ComicTransitionControl>();
            Assert.Same(comic, InputControl.inputCTRL);
            Assert.Equal("Comic1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            Play.Seconds(2.5f);
            // D plays the forward sound and, after 2.5 s, hides panel 0. A plays the backward
            // sound and shows panel 0 again with panel 1 hidden.
            Play.Press(KeyCode.D);
            Assert.True(comic.ForwardSound.isPlaying);
            Play.Seconds(2.5f);
            Assert.False(comic.Comics[0].gameObject.activeSelf);

            Play.Press(KeyCode.A);
            Assert.True(comic.BackwardSound.isPlaying);
            Play.Seconds(2.5f);
            Assert.True(comic.Comics[0].gameObject.activeSelf);
            Assert.False(comic.Comics[1].gameObject.activeSelf);

            // Escape skips the rest of the comic into the loading screen for Chapter3. After 3.2 s
            // the game stage runs with scene index 4.
            Play.Press(KeyCode.Escape);
            Play.Seconds(2.5f);
            Assert.Equal("Chapter3", LoadingScreen.sLevelToLoad);
            Play.Seconds(3.2f);
            Assert.Equal("game", ControlCenter.sCurrentStage);
            Assert.Equal(4, ControlCenter.GetSceneIndex());
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheScreenshotKeySavesNumberedPictures()
        {
            Play.EnterChapter(0);
            // Two S presses with a frame between them write two pictures numbered 000 and 001.
            // They go into Play.Folder, the current directory set by Boot.
            Play.Press(KeyCode.S);
            Host.Step();
            Play.Press(KeyCode.S);
            Assert.Single(Directory.GetFiles(Play.Folder, "*_000_low.png"));
            Assert.Single(Directory.GetFiles(Play.Folder, "*_001_low.png"));
        }

        [Fact]
        public void TheHintZonesShowTheirCharactersHintWithTheBoundKeys()
        {
            Play.EnterChapter(0);
            TutControl tut = GameObject.Find("TutorialHusk").GetComponent<TutControl>();
            GameObject panel = tut.txtInfo.transform.parent.parent.gameObject;
            Play.Seconds(0.1f);
            Assert.False(panel.activeSelf);

            // Spooner standing at x 5 leaves Husk's hint panel hidden. Husk at 5.5 shows it, and
            // moving Husk back to 0 hides it again.
            Scenes.Spooner.transSELF.position = new Vector3(5, 0, 0);
            Play.Seconds(0.1f);
            Assert.False(panel.activeSelf);

            Scenes.Husk.transSELF.position = new Vector3(5.5f, 0, 0);
            Play.Seconds(0.1f);
            Assert.True(panel.activeSelf);
            Assert.StartsWith("Switch with '", tut.txtInfo.text);
            // The hint text is built from the SwitchLeft and SwitchRight prefs, each wrapped in
            // quotes, and ends with a trailing space.
            Assert.Contains(PlayerPrefs.GetString("SwitchLeft") + "' and '", tut.txtInfo.text);
            Assert.EndsWith(PlayerPrefs.GetString("SwitchRight") + "' ", tut.txtInfo.text);
            Scenes.Husk.transSELF.position = Vector3.zero;
            Play.Seconds(0.1f);
            Assert.False(panel.activeSelf);

            Text action = GameObject.Find("TutorialTent").GetComponent<TutControl>().txtInfo;
            Scenes.Tent.transSELF.position = new Vector3(26, 0, 0);
            Play.Seconds(0.1f);
            // Tent's hint names the action key by its default label, Right Control.
            Assert.Equal("Push the crate with Right Control", action.text);
        }

        [Fact]
        public void FliesBuzzABirdFliesOffWhenHuskReachesItAndSpoonerBowsHisHeadInItsZone()
        {
            Play.EnterChapter(0);
            Assert.True(GameObject.Find("Flies").GetComponent<Flys>().Source.isPlaying);
            Transform bird = GameObject.Find("BirdWayPoint").transform;
            // 100 frames of D leave the bird waypoint at x 15. Another 50 frames plus 1.2 s move
            // it to (24, 6) with the FlyAway clip loaded.
            Play.Hold(100, 0.02f, KeyCode.D);
            Assert.Equal(new Vector3(15, 0, 0), bird.position);
            Play.Hold(50, 0.02f, KeyCode.D);
            Play.Seconds(1.2f);
            Assert.Equal(new Vector3(24, 6, 0), bird.position);
            Assert.Equal("FlyAway", bird.GetComponent<AudioSource>().clip.name);

            Scenes.Spooner.transSELF.position = new Vector3(165, 0, 0);
            Play.Seconds(0.1f);
            // Spooner's HeadDown is on at x 165 and off again at x 168.
            Assert.True(Scenes.Spooner.animCTRL.GetBool("HeadDown"));
            Scenes.Spooner.transSELF.position = new Vector3(168, 0, 0);
            Play.Seconds(0.1f);
            Assert.False(Scenes.Spooner.animCTRL.GetBool("HeadDown"));
        }

        [Fact]
        public void ALandingSoundsByTheSteelUnderfootAndShakesTheViewAndTheMenuPlaysItsClips()
        {
            Play.EnterChapter(0);
            AudioCharacterControl audio = Scenes.Husk.audioCTRL;
            // Dropped from height 8.5 at x 150, Husk lands within 1.3 s with a Landing_Steel clip,
            // and CamShake is on.
            Scenes.Husk.transSELF.position = new Vector3(150, 8.5f, 0);
            Play.Seconds(1.3f);
            Assert.Contains(audio.Source.clip, audio.Landing_Steel);
            Assert.True(Scenes.Husk.CamShake.enabled);

            Play.Press(KeyCode.Escape);
            Play.Seconds(0.3f);
            // Moving the menu highlight loads the hover clip into the button audio source and
            // plays it.
            Play.Press(KeyCode.DownArrow);
            GameMenuControl menu = ControlCenter.instance.MenuCTRL;
            Assert.Same(menu.HoverClip, menu.audioButton.clip);
            Assert.True(menu.audioButton.isPlaying);
        }
    }
}
