/*
 * Drives the game through Play and Scenes to check a set of gameplay and menu behaviours. Most
 * tests start from Play.EnterChapter, feed key presses, holds and timed waits, and then read
 * positions, animator parameters or controller state. xUnit builds a new instance per test, so the
 * constructor's Play.Boot gives every test a freshly booted game. The characters Husk, Spooner and
 * Tent are reached through Scenes, and game-wide state through ControlCenter and static flags such
 * as GameControl.bPause.
 */
using System.IO;
using GarvaRenStart;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// The default keys, the menu after the controller row, Tent's grab of a tree he falls into, the
    /// rope dispenser's wheel, the bridge's lianas, the jungle garage's death zone, a hidden object's
    /// achievement, Spooner's ledge, the pause, the throw and the alternate idle.
    /// </summary>
    public class SlipTests
    {
        public SlipTests()
        {
            Play.Boot();
        }

        [Fact]
        public void TheDefaultKeysWalkRightTwiceWithoutSwitchingAndQAndESwitch()
        {
            Play.EnterChapter(0);
            // Holds D for 25 steps of 0.02 seconds, which is half a second of walking. The second
            // identical hold, after a 0.2 second pause and with no character switch in between,
            // must carry Husk more than one unit past where the first hold left him.
            Play.Hold(25, 0.02f, KeyCode.D);
            Play.Seconds(0.2f);
            float x = Scenes.Husk.transSELF.position.x;
            Play.Hold(25, 0.02f, KeyCode.D);
            Assert.True(Scenes.Husk.transSELF.position.x > x + 1f);

            GameCamControl cam = ControlCenter.gameCTRL.camCTRL;
            // Which character is controlled is checked through the transform the camera follows. Q
            // must hand it to Spooner, and E, pressed 0.6 seconds later, must hand it back to
            // Husk.
            Play.Press(KeyCode.Q);
            Assert.Same(Scenes.Spooner.transSELF, cam.transCHAR);
            Play.Seconds(0.6f);
            Play.Press(KeyCode.E);
            Assert.Same(Scenes.Husk.transSELF, cam.transCHAR);
        }

        [Fact]
        public void TheMenuStillAnswersAfterTheControllerLayoutRowIsSelected()
        {
            Play.EnterChapter(0);
            // The sub menu array is read before the menu opens. Choose then picks row 3 of sub
            // menu 0, row 2 of sub menu 2 and row 1 of sub menu 6, the last being the controller
            // layout row the test name refers to.
            SubMenuControl[] subs = Play.Menu.arrSubMenus;
            Play.OpenMenu();
            Play.Choose(subs[0], 3);
            Play.Choose(subs[2], 2);
            Play.Choose(subs[6], 1);
            // Once that row has been chosen, Up must still move sub menu 6's selection from row 1
            // to row 0.
            Play.Press(KeyCode.UpArrow);
            Assert.Equal(0, Play.Selected(subs[6]));
        }

        [Fact]
        public void TentFallingIntoATreeZoneGrabsTheTree()
        {
            Play.EnterChapter(0);
            // Builds a tree trigger at (12, 3, 0). It has a child trigger box on layer 12 and a
            // TriggerControl whose single Action runs a TreeLoopAction on the same object.
            GameObject trigger = new GameObject("Trigger");
            trigger.transform.position = new Vector3(12, 3, 0);
            GameObject box = new GameObject("Box");
            box.transform.SetParent(trigger.transform, false);
            box.AddComponent<BoxCollider>().isTrigger = true;
            box.layer = 12;
            trigger.AddComponent<TriggerControl>().arrTriggers = new[] { new Action { action = trigger.AddComponent<TreeLoopAction>() } };
            // A Tree kind ZoneControl with a 2 by 2 by 4 trigger box sits at the same point,
            // spanning y 2 to 4. Tent is placed just above it at y 5, and after half a second his
            // SpecialType must be 33.
            ZoneControl zone = new GameObject("TreeZone").AddComponent<ZoneControl>();
            zone.kindOfZone = ZoneControl.Zone.Tree;
            zone.transform.position = new Vector3(12, 3, 0);
            zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            zone.GetComponent<BoxCollider>().size = new Vector3(2, 2, 4);
            Scenes.Tent.transSELF.position = new Vector3(12, 5, 0);
            Play.Seconds(0.5f);
            Assert.Equal(33, Scenes.Tent.animCTRL.GetInteger("SpecialType"));
        }

        [Fact]
        public void TheRopeLeavesFromWheelMarkerZeroWhenItIsNearestAboveTheStart()
        {
            Play.EnterChapter(0);
            Dispenser dispenser = GameObject.Find("Dispenser").GetComponent<Dispenser>();
            // Wheel marker 0 is moved to (80, 6, 0), five units ahead of and six above Husk at
            // (75, 0, 0). After 0.7 seconds the line renderer's first point must read (0, 2) to
            // three decimals.
            dispenser.WheelPositions[0].position = new Vector3(80, 6, 0);
            Scenes.Husk.transSELF.position = new Vector3(75, 0, 0);
            Play.Seconds(0.7f);
            Vector3 from = dispenser.GetComponent<LineRenderer>().GetPosition(0);
            Assert.Equal(0f, from.x, 3);
            Assert.Equal(2f, from.y, 3);
        }

        [Fact]
        public void LianasHangFromTheNearestBridgePointAtEitherEnd()
        {
            Play.EnterChapter(0);
            RopeBridgeControl bridge = GameObject.Find("RopeBridge").GetComponent<RopeBridgeControl>();
            Transform first = new GameObject("Liana").transform, last = new GameObject("Liana").transform;
            Transform second = new GameObject("Liana").transform;
            first.SetParent(bridge.transform, false);
            second.SetParent(bridge.transform, false);
            last.SetParent(bridge.transform, false);
            // The first liana is at x 115.2, the second 0.1 to its right and the last at 124.8.
            // CreateBridge must move each under its nearest point, so the two ends land on Point_0
            // and Point_9.
            first.position = new Vector3(115.2f, -1, 0);
            second.position = new Vector3(115.3f, -1, 0);
            last.position = new Vector3(124.8f, -1, 0);
            bridge.CreateBridge();
            Assert.Equal("Point_0", first.parent.name);
            Assert.Equal("Point_9", last.parent.name);

            // Rebuilt, a point's two lianas both hang on.
            bridge.CreateBridge();
            Assert.Equal("Point_0", first.parent.name);
            Assert.Same(first.parent, second.parent);
        }

        [Fact]
        public void TheJungleGarageDoorKillsWhoIsUnderItOnceLetDown()
        {
            Play.EnterChapter(0);
            // Tent is placed at x 85.5 and selected with E, then Right Control is pressed twice,
            // 1.5 seconds apart. Husk is moved under the door at x 88.1 only between the two
            // presses, and he must be dead after the second.
            Scenes.Tent.transSELF.position = new Vector3(85.5f, 0, 0);
            Play.Press(KeyCode.E);
            Play.Seconds(0.6f);
            Play.Press(KeyCode.RightControl);
            Play.Seconds(1.5f);
            Scenes.Husk.transSELF.position = new Vector3(88.1f, 0, 0);
            Play.Press(KeyCode.RightControl);
            Play.Seconds(1.5f);
            Assert.True(Scenes.Husk.deadCTRL.IsDead());
        }

        [Fact]
        public void AnAchievedHiddenObjectCountsAsTakenAtTheNextStart()
        {
            // Writes two achievement names, one per line, to the path Play.Steam gives, before
            // Play.Restart. After 6.1 seconds hidden object 3 must count as unlocked, and Host
            // must have recorded no errors.
            File.WriteAllText(Play.Steam("achievements.txt"), "ACHIEVEMENT_4\nACHIEVEMENT_12\n");
            Play.Restart();
            Play.Seconds(6.1f);
            Assert.True(ControlCenter.gamificationCTRL.CollectablesCTRL.IsHiddenObjectUnlocked(3));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void OnlySpoonerStepsUpALedge()
        {
            Play.EnterChapter(0);
            // Both characters stand on the same spot. W with Husk in control must not set
            // SpecialType 37, while the same W after switching to Spooner with Q must set it.
            Scenes.Husk.transSELF.position = Scenes.Spooner.transSELF.position = new Vector3(124.6f, -2, 0);
            Play.Seconds(0.2f);
            Play.Press(KeyCode.W);
            Assert.NotEqual(37, Scenes.Husk.animCTRL.GetInteger("SpecialType"));

            Play.Press(KeyCode.Q);
            Play.Seconds(0.6f);
            Play.Press(KeyCode.W);
            Assert.Equal(37, Scenes.Spooner.animCTRL.GetInteger("SpecialType"));
        }

        [Fact]
        public void PausingStopsTheWalkingCharacter()
        {
            Play.EnterChapter(0);
            // Host.SetKeys makes D the held key, and after half a second Husk must be past x 2.
            Host.SetKeys(new[] { KeyCode.D });
            Play.Seconds(0.5f);
            Assert.True(Scenes.Husk.transSELF.position.x > 2f);

            // Escape comes in the same Press as D, and the game must pause. Husk's x, read right
            // after pausing, must be the same to three decimals half a second later.
            Play.Press(KeyCode.D, KeyCode.Escape);
            Assert.True(GameControl.bPause);
            float x = Scenes.Husk.transSELF.position.x;
            Play.Seconds(0.5f);
            Assert.Equal(x, Scenes.Husk.transSELF.position.x, 3);
        }

        [Fact]
        public void SpoonerThrowsHuskOnlyOnceBothAreInTheComboAnimation()
        {
            // Chapter 4 with Tent moved away to x 20 and Husk at x 2. After switching to Spooner,
            // a single Host.Step after Right Control must put Husk exactly at Spooner's position.
            Play.EnterChapter(4);
            Scenes.Tent.transSELF.position = new Vector3(20, 0, 0);
            Scenes.Husk.transSELF.position = new Vector3(2, 0, 0);
            Play.Press(KeyCode.Q);
            Play.Seconds(0.6f);
            Play.Press(KeyCode.RightControl);
            Host.Step();
            Assert.Equal(Scenes.Spooner.transSELF.position, Scenes.Husk.transSELF.position);

            // At 0.2 seconds both characters must be in an animator state tagged combo, with
            // Husk's velocity not yet positive. A second later Husk must be moving, Spooner must
            // accept input again, and the combo clip must be CombosUrbanThrow.
            Play.Seconds(0.2f);
            Assert.True(Scenes.Spooner.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("combo"));
            Assert.True(Scenes.Husk.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("combo"));
            Assert.True(Scenes.Husk.GetVelocity() <= 0f);

            Play.Seconds(1f);
            Assert.True(Scenes.Husk.GetVelocity() > 0f);
            Assert.True(Scenes.Spooner.IsThereInput());
            Assert.Equal("CombosUrbanThrow", Scenes.Spooner.GetComponent<AudioComboControl>().AudioCombo.clip.name);
        }

        [Fact]
        public void TheAlternateIdlePlaysEveryFiveSeconds()
        {
            // The reads fall at 4.8, 5.2 and 6.7 seconds in total. Tent's Idle float must be 0,
            // then 1, then 0 again, so the alternate idle begins between the first two reads and
            // is over by the third.
            Play.EnterChapter(0);
            Play.Seconds(4.8f);
            Assert.Equal(0f, Scenes.Tent.animCTRL.GetFloat("Idle"));
            Play.Seconds(0.4f);
            Assert.Equal(1f, Scenes.Tent.animCTRL.GetFloat("Idle"));
            Play.Seconds(1.5f);
            Assert.Equal(0f, Scenes.Tent.animCTRL.GetFloat("Idle"));
        }
    }
}
