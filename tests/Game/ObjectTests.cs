/*
 * Puts a character at a chosen x by setting transSELF.position, then drives it through Play's key
 * helpers and checks the objects it meets. These are a crate and its pit, a switch door, a plank,
 * a metal door, a garage and a lift. Each test boots a fresh save and enters chapter 0 at the
 * level two past the chapter's first, so the scene's own start positions apply. Most tests end by
 * checking that the host logged no errors.
 */
using GarvaRen;
using GarvaRenStart;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Objects along a chapter, reached with the action key through CharacterControl.CheckForObjects.
    /// </summary>
    public class ObjectTests
    {
        /// <summary>
        /// This runs before every fact. The city test then loads chapter 4 on top of it.
        /// </summary>
        public ObjectTests()
        {
            Play.Boot();
            Play.EnterChapter(0);
        }

        [Fact]
        public void TentPushesTheCrateIntoItsPitWhereItDropsShakesTheViewAndSetsOffTheCar()
        {
            Transform crate = GameObject.Find("Crate").transform;
            // Tent is placed at x 27. After E and 0.6 s, D is held for 30 frames (0.6 s), which
            // brings Tent to the crate with SetHands on.
            Scenes.Tent.transSELF.position = new Vector3(27, 0, 0);
            Play.Press(KeyCode.E);
            Play.Seconds(0.6f);
            Play.Hold(30, 0.02f, KeyCode.D);
            Assert.True(Scenes.Tent.animCTRL.GetBool("SetHands"));
            // The action key puts Tent into a state tagged "block" and withholds its input while
            // the push runs.
            Play.Press(KeyCode.RightControl);
            Play.Seconds(0.2f);
            Assert.True(Scenes.Tent.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("block"));
            Assert.False(Scenes.Tent.IsThereInput());

            Play.Seconds(1.2f);
            // After the push the crate rests at x 34.08, and Tent sits 2.64 behind it at 31.44,
            // with input restored.
            Assert.Equal(34.08f, crate.position.x, 3);
            Assert.Equal(34.08f - 2.64f, Scenes.Tent.transSELF.position.x, 3);
            Assert.True(Scenes.Tent.IsThereInput());

            Play.Seconds(0.5f);
            // Half a second later the crate has dropped to y −2 with its drop sound, and camera
            // shake is on. After 0.3 s more the car alarm is sounding.
            Assert.Equal(-2f, crate.position.y, 3);
            Assert.True(crate.GetComponent<CrateControl>().audioDrop.isPlaying);
            Assert.True(ControlCenter.gameCTRL.camCTRL.GetComponent<CameraShake>().enabled);
            Play.Seconds(0.3f);
            Assert.True(GameObject.Find("Car").GetComponent<CarAlarm>().AlarmSound.isPlaying);
            // 100 frames of D is 2 s of walking, which takes Tent past x 40 over the filled pit.
            Play.Hold(100, 0.02f, KeyCode.D);
            Assert.True(Scenes.Tent.transSELF.position.x > 40f);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheSwitchDoorStaysShutWhenWalkedIntoAndItsToggleSwitchOpensIt()
        {
            DoorControl door = GameObject.Find("SwitchDoor").GetComponent<DoorControl>();
            Scenes.Husk.transSELF.position = new Vector3(66, 0, 0);
            // Walking right from x 66 for 50 frames stops Husk between 67 and 67.5 while the door
            // collider is on.
            Play.Hold(50, 0.02f, KeyCode.D);
            Assert.True(door.CollDoor.enabled);
            Assert.InRange(Scenes.Husk.transSELF.position.x, 67f, 67.5f);

            Play.Hold(35, 0.02f, KeyCode.A);
            Play.Press(KeyCode.D);
            // Husk backs off for 35 frames of A and presses D once. The action key then turns the
            // collider off in the same press, and Husk walks past x 69.
            Play.Press(KeyCode.RightControl);
            Assert.False(door.CollDoor.enabled);
            Play.Hold(50, 0.02f, KeyCode.D);
            Assert.True(Scenes.Husk.transSELF.position.x > 69f);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void InTheCitySpoonerPushesTheMetalPlankTentBashesTheMetalDoorAndLiftsTheUrbanGarage()
        {
            Play.EnterChapter(4);
            PlankControl plank = GameObject.Find("Plank").GetComponent<PlankControl>();
            // Spooner is placed at x 44 and uses the action key. Two seconds later the plank lies
            // at 270° about z with a PushSteel clip loaded, and 3 s of D leave Spooner below x 55.
            Scenes.Spooner.transSELF.position = new Vector3(44, 0, 0);
            Play.Press(KeyCode.Q);
            Play.Press(KeyCode.RightControl);
            Play.Seconds(2f);
            Assert.Equal(270f, plank.transSELF.eulerAngles.z, 3);
            Assert.Contains(plank.audioPush.clip, plank.PushSteel);
            Play.Hold(150, 0.02f, KeyCode.D);
            Assert.True(Scenes.Spooner.transSELF.position.x < 55f);

            Play.Press(KeyCode.Q);
            // Tent is placed at 54.4 and waits 0.6 s before acting. The BashDoor clip is loaded
            // 1.5 s later, and after the door Tent can walk past x 56.
            Scenes.Tent.transSELF.position = new Vector3(54.4f, 0, 0);
            Play.Seconds(0.6f);
            Play.Press(KeyCode.RightControl);
            Play.Seconds(1.5f);
            Assert.Equal("BashDoor", Scenes.Tent.audioCTRL.Source.clip.name);
            Play.Seconds(1.5f);
            Play.Hold(50, 0.02f, KeyCode.D);
            Assert.True(Scenes.Tent.transSELF.position.x > 56f);

            // Tent is placed at height 8 by the garage. It turns left, acts, waits 3 s, and can
            // then walk left below x 101.
            Scenes.Tent.transSELF.position = new Vector3(104.5f, 8, 0);
            Play.Hold(10, 0.02f, KeyCode.A);
            Play.Press(KeyCode.RightControl);
            Play.Seconds(3f);
            Play.Hold(40, 0.02f, KeyCode.A);
            Assert.True(Scenes.Tent.transSELF.position.x < 101f);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheActionKeyRidesTheLiftUpAndKeepsBothEndsBusyMeanwhile()
        {
            ElevatorControl bottom = GameObject.Find("LiftBottom").GetComponent<ElevatorControl>();
            ElevatorControl top = GameObject.Find("LiftTop").GetComponent<ElevatorControl>();
            Scenes.Husk.transSELF.position = new Vector3(103.5f, 0, 0);
            // While the ride runs, neither end accepts use and Husk has no input. After 4 s more
            // Husk stands at x 105 above y 7, and the top end is usable again.
            Play.Press(KeyCode.RightControl);
            Play.Seconds(1f);
            Assert.False(bottom.CanInteract());
            Assert.False(top.CanBeUsed());
            Assert.False(Scenes.Husk.IsThereInput());

            Play.Seconds(4f);
            Assert.Equal(105f, Scenes.Husk.transSELF.position.x, 3);
            Assert.True(Scenes.Husk.transSELF.position.y > 7f);
            Assert.True(top.CanBeUsed());
            Assert.True(Scenes.Husk.IsThereInput());
            Assert.Empty(Host.Errors);
        }
    }
}
