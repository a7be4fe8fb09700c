/*
 * Drives Husk and Spooner through pad axes, buttons and held keys in a freshly entered chapter. It
 * checks positions, animator parameters and states, the GUI icon order and the clips the audio
 * sources hold. Stick, Climbing and RunAndJump are shared steps; the rope, tree and pool tests put
 * Husk near one feature, act, then assert the exact spot each climb leaves him at.
 */
using GarvaRenStart;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// The three characters in a chapter, driven with the pad or the keyboard; their Animators play the
    /// start's controllers (Animator.txt), whose clips' events play the characters' sounds.
    /// </summary>
    public class CharacterTests
    {
        /// <summary>
        /// Full deflection for the given time, then the axis is zeroed and one more step runs, so
        /// the release is read before the caller's next action.
        /// </summary>
        static void Stick(float x, float seconds)
        {
            Host.SetAxis("XBOX_XAs", x);
            Play.Seconds(seconds);
            Host.SetAxis("XBOX_XAs", 0f);
            Host.Step();
        }

        [Fact]
        public void HuskWalksAndJumpsThenTheWheelSwitchesToSpoonerWhoKicksHusk()
        {
            Play.Chapter();
            Host.Pads = new[] { "Pad" };
            HuskControl husk = Scenes.Husk;
            SpoonerControl spooner = Scenes.Spooner;
            AudioCharacterControl audio = husk.audioCTRL;

            // 0.4 s of full left stick is expected to carry Husk about 2 units left and turn him
            // left, with grass footsteps.
            Stick(-1f, 0.4f);
            Assert.InRange(husk.transform.position.x, -2.2f, -1.8f);
            Assert.Equal(-1, husk.GetDirection());
            Assert.Contains(audio.Source.clip, audio.FS_Grass);
            // Button 0 jumps: he is above 0.5 after 0.2 s, and 1 s later he is back on the ground
            // with the landing clip.
            Play.Press(KeyCode.JoystickButton0);
            Play.Seconds(0.2f);
            Assert.True(husk.transform.position.y > 0.5f);
            Play.Seconds(1f);
            Assert.InRange(husk.transform.position.y, -0.05f, 0.05f);
            Assert.False(husk.animCTRL.GetBool("OnAir"));
            Assert.False(husk.animCTRL.GetBool("Special"));
            Assert.Contains(audio.Source.clip, audio.Landing_Grass);

            // One frame of full left trigger, then one frame at rest, so the wheel turns exactly
            // once, to Spooner.
            Host.SetAxis("XBOX_TRIGGERL", 1f);
            Host.Step();
            Host.SetAxis("XBOX_TRIGGERL", 0f);
            Host.Step();
            float huskX = husk.transform.position.x;
            Stick(-1f, 0.8f);
            GuiControl gui = ControlCenter.gameCTRL.guiCTRL;
            // Spooner's icon, index 1 in arrCharacterIcons, is expected as the pivot's child 2
            // after the switch.
            Assert.Same(gui.arrCharacterIcons[1], gui.transPivotCharacters.GetChild(2));
            Assert.InRange(spooner.transform.position.x, -3.2f, -2.8f);
            Assert.Equal(huskX, husk.transform.position.x);

            // Button 1 makes Spooner kick (SpecialType 23). Husk, within reach, loses input while
            // his animator is in a fly state, lands past x 3 and gets input back.
            Play.Press(KeyCode.JoystickButton1);
            Assert.Equal(23, spooner.animCTRL.GetInteger("SpecialType"));
            Play.Seconds(0.3f);
            Assert.False(husk.IsThereInput());
            Assert.True(husk.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("fly"));
            Play.Seconds(1.5f);
            Assert.True(husk.transform.position.x > 3f);
            Assert.True(husk.IsThereInput());
            Assert.True(spooner.IsThereInput());
            Assert.Contains(audio.Source.clip, audio.KickLanding);
            Assert.Equal("CombosJungleKick", spooner.GetComponent<AudioComboControl>().AudioCombo.clip.name);
        }

        [Fact]
        public void CrawlZoneLowersHuskOnceHeCrawlsSlowsHimAndForbidsTheJump()
        {
            Play.Chapter();
            Host.Pads = new[] { "Pad" };
            HuskControl husk = Scenes.Husk;
            // Just inside the crawl zone.
            husk.transform.position = new Vector3(132.5f, 0f, 0f);
            // One step lets the zone register; the collider keeps its standing height of 1.45
            // until he crawls.
            Host.Step();
            Assert.Equal(ZoneControl.Zone.Crawl, husk.GetZoneState());
            Assert.Equal(1.45f, husk.charCTRL.height);

            Play.Seconds(0.2f);
            Assert.Equal(0.7f, husk.charCTRL.height);
            // 21 is the jump's SpecialType (see the keyboard test in IntroAndInputTests), so this
            // press is refused in the zone.
            Play.Press(KeyCode.JoystickButton0);
            Assert.NotEqual(21, husk.animCTRL.GetInteger("SpecialType"));
            Stick(1f, 0.2f);
            // About 0.7 units in 0.2 s, against about 2 units in 0.4 s on open ground, shows the
            // crawl slowdown.
            Assert.InRange(husk.transform.position.x, 133.1f, 133.3f);

            // 0.6 s more takes him out of the zone: the crawl footstep clip has played and the
            // height is back to 1.45.
            Stick(1f, 0.6f);
            Assert.Contains(husk.audioCTRL.Source.clip, husk.audioCTRL.FS_GrassCrawl);
            Assert.Equal(ZoneControl.Zone.Default, husk.GetZoneState());
            Assert.Equal(1.45f, husk.charCTRL.height);
            Play.Seconds(0.5f);
            Assert.InRange(husk.transform.position.y, -0.05f, 0.05f);
        }

        /// <summary>
        /// True while layer 0's current state carries the climbing tag, which the rope, tree and
        /// pool tests all use.
        /// </summary>
        static bool Climbing(CharacterControl c)
        {
            return c.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("climbing");
        }

        /// <summary>Husk walks right from x and jumps at xJump, still walking for a second, then stops.</summary>
        static void RunAndJump(float x, float xJump)
        {
            Scenes.Husk.transSELF.position = new Vector3(x, 0, 0);
            Play.Seconds(1.3f);
            // The frame count assumes 0.1 units per 0.02 s frame. For (104, 107) that is 3 / 0.1,
            // about 30 frames, cast down to an int, before the one jump frame.
            Play.Hold((int)((xJump - x) / 0.1f), 0.02f, KeyCode.D);
            Play.Hold(1, 0.02f, KeyCode.D, KeyCode.Space);
            Play.Hold(50, 0.02f, KeyCode.D);
            Play.Seconds(0.3f);
        }

        [Fact]
        public void RopeTriggerTakesHuskDownTheRopeUpOntoTheFloorAndAJumpIntoItsZoneGrabsIt()
        {
            Play.Chapter();
            HuskControl husk = Scenes.Husk;
            // On the lifts' upper floor, facing the rope's trigger.
            husk.transform.position = new Vector3(110f, 8.2f, 0f);
            Play.Seconds(0.3f);

            Play.Press(KeyCode.S);
            // S at the trigger starts the rope descent with SpecialType 31, taking input away
            // while the animator is in a down state.
            Assert.Equal(31, husk.animCTRL.GetInteger("SpecialType"));
            Play.Seconds(0.2f);
            Assert.False(husk.IsThereInput());
            Assert.True(husk.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("down"));

            Play.Seconds(0.8f);
            Assert.InRange(husk.transform.position.x, 111.5f, 114f);
            // He ends hanging on the rope at y 6.3, climbing, with input back.
            Assert.Equal(6.3f, husk.transform.position.y, 3);
            Assert.True(husk.IsThereInput());
            Assert.True(Climbing(husk));

            // W is held through SetKeys for 0.3 s. This climb off the rope's top (SpecialType 32)
            // ends on the floor at x 111.75, y 8.
            Host.SetKeys(new[] { KeyCode.W });
            Play.Seconds(0.3f);
            Host.SetKeys(new KeyCode[0]);
            Assert.Equal(32, husk.animCTRL.GetInteger("SpecialType"));
            Assert.False(husk.IsThereInput());
            Play.Seconds(1.1f);
            Assert.Equal(111.75f, husk.transform.position.x, 3);
            Assert.Equal(8f, husk.transform.position.y, 1);
            Assert.True(husk.IsThereInput());

            RunAndJump(104, 107);
            // The jump from 107 reaches the rope's zone and grabs it with SpecialType 33.
            Assert.Equal(33, husk.animCTRL.GetInteger("SpecialType"));
            Assert.True(Climbing(husk));
            Play.Hold(250, 0.02f, KeyCode.W);
            Play.Seconds(1f);
            Assert.Equal(111.75f, husk.transform.position.x, 3);
            Assert.Equal(8f, husk.transform.position.y, 1);
        }

        [Fact]
        public void HuskClimbsTheTreeOntoItsBranchSlidesDownTheTrunkOntoItsFootAndGrabsItInTheAir()
        {
            Play.Chapter();
            HuskControl husk = Scenes.Husk;
            husk.transSELF.position = new Vector3(140.5f, 0, 0);
            Play.Seconds(0.3f);
            // W next to the tree snaps Husk one unit right onto the trunk, at z -2.
            Play.Press(KeyCode.W);
            Play.Seconds(0.3f);
            Assert.Equal(141.5f, husk.transSELF.position.x, 3);
            Assert.Equal(-2f, husk.transSELF.position.z);
            Assert.True(Climbing(husk));

            Play.Hold(100, 0.02f, KeyCode.W);
            // 2 s of W and a 1.5 s wait put him on the branch at x 142, about 3.57 high, back at z
            // 0.
            Play.Seconds(1.5f);
            Assert.Equal(142f, husk.transSELF.position.x, 3);
            Assert.InRange(husk.transSELF.position.y, 3.55f, 3.6f);
            Assert.Equal(0f, husk.transSELF.position.z);

            Play.Hold(12, 0.02f, KeyCode.D);
            // A short walk right, then S, slides him down the trunk's far side to x 142.5, about
            // 1.9 high.
            Play.Press(KeyCode.S);
            Play.Seconds(1.5f);
            Assert.Equal(142.5f, husk.transSELF.position.x, 3);
            Assert.InRange(husk.transSELF.position.y, 1.8f, 2f);
            Assert.Equal(-2f, husk.transSELF.position.z);
            Assert.True(Climbing(husk));
            // 80 frames of S take him to the foot and off the trunk, free to walk right past 143.
            Play.Hold(80, 0.02f, KeyCode.S);
            Play.Seconds(0.3f);
            Assert.False(Climbing(husk));
            Play.Hold(10, 0.02f, KeyCode.D);
            Assert.True(husk.transSELF.position.x > 143f);

            // 10 frames of walking and a jump from 136.5 carry him onto the trunk at 141.5; Space
            // then lets go.
            RunAndJump(135.5f, 136.5f);
            Assert.True(Climbing(husk));
            Assert.Equal(141.5f, husk.transSELF.position.x, 3);
            Play.Press(KeyCode.Space);
            Play.Seconds(1f);
            Assert.False(Climbing(husk));

            husk.transSELF.position = new Vector3(143.5f, 0, 0);
            Play.Seconds(1f);
            // A standing jump at 143.5 with S held near its top grabs the trunk's right side at
            // 142.5 in the air.
            Play.Press(KeyCode.Space);
            Play.Seconds(0.42f);
            Play.Hold(15, 0.02f, KeyCode.S);
            Assert.True(Climbing(husk));
            Assert.Equal(142.5f, husk.transSELF.position.x, 3);
        }

        [Fact]
        public void HuskJumpsOntoThePoolsEdgeLetsGoDownIntoThePoolAndClimbsOutOverTheEdge()
        {
            Play.Chapter();
            HuskControl husk = Scenes.Husk;
            husk.transSELF.position = new Vector3(176.5f, 0, 0);
            Play.Seconds(0.3f);
            // 40 frames right from 176.5 drop him into the pool, about 2 below the ground.
            Play.Hold(40, 0.02f, KeyCode.D);
            Assert.InRange(husk.transSELF.position.y, -2.05f, -2f);

            // A jump holding the up key onto the edge, where he hangs.
            void Hang()
            {
                Play.Press(KeyCode.Space);
                Play.Hold(12, 0.02f, KeyCode.W);
                Play.Seconds(0.3f);
                Assert.Equal(178.7f, husk.transSELF.position.x, 3);
                Assert.InRange(husk.transSELF.position.y, 0f, 0.1f);
                Assert.Equal(-2f, husk.transSELF.position.z);
                Assert.True(Climbing(husk));
            }
            Hang();
            // S lets go: he falls back to the pool floor at z 0 and can walk left under the edge.
            Play.Hold(25, 0.02f, KeyCode.S);
            Play.Seconds(0.5f);
            Assert.InRange(husk.transSELF.position.y, -2.05f, -2f);
            Assert.Equal(0f, husk.transSELF.position.z);
            Play.Hold(10, 0.02f, KeyCode.A);
            Assert.True(husk.transSELF.position.x < 178f);
            Play.Hold(15, 0.02f, KeyCode.D);

            Hang();
            // W from the hang climbs out over the edge to x 179.5, and walking on keeps him on the
            // ground past 181.
            Play.Hold(10, 0.02f, KeyCode.W);
            Play.Seconds(1.2f);
            Assert.Equal(179.5f, husk.transSELF.position.x, 3);
            Play.Hold(25, 0.02f, KeyCode.D);
            Assert.True(husk.transSELF.position.x > 181f);
            Assert.InRange(husk.transSELF.position.y, -0.05f, 0f);
        }
    }
}
