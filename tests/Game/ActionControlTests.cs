/*
 * Puts Husk at the foot of the first chapter's stairs and checks, through his position, input flag
 * and animator, that the up key walks him up to the steel floor, the down key walks him back, and
 * stepping off the floor's edge neither kills nor pauses.
 */
using GarvaRenStart;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// ActionControl's stair walk, started as Husk's up and down keys reach the chapter's stairs
    /// triggers. The rope and the tree (CharacterTests) go through its other coroutines.
    /// </summary>
    public class ActionControlTests
    {
        [Fact]
        public void TheStairsTakeHuskUpToTheSteelFloorAndDownAndTheFloorsEdgeIsASafeDrop()
        {
            Play.Boot();
            Play.EnterChapter(0);
            HuskControl husk = Scenes.Husk;
            husk.transSELF.position = new Vector3(146.5f, 0, 0);
            Play.Seconds(0.1f);
            Play.Press(KeyCode.S);
            // The down key at the foot starts nothing, so input stays open.
            Assert.True(husk.IsThereInput());

            Play.Press(KeyCode.W);
            Assert.True(husk.IsOnSteelStair());
            Assert.False(husk.IsThereInput());
            Play.Seconds(1.6f);
            // The up walk ends 2 units right of the 146.5 start, within 1.6 s.
            Assert.Equal(148.5f, husk.transSELF.position.x);
            Assert.InRange(husk.transSELF.position.y, 3.55f, 3.6f);
            Assert.True(husk.IsThereInput());
            Assert.False(husk.animCTRL.GetBool("Special"));
            Assert.False(husk.IsOnSteelStair());

            Play.Press(KeyCode.S);
            Play.Seconds(1.6f);
            Assert.Equal(148.5f, husk.transSELF.position.x);
            Assert.InRange(husk.transSELF.position.y, -0.05f, 0f);

            Play.Press(KeyCode.W);
            Play.Seconds(1.6f);
            // 60 frames of 0.02 s walk him right off the floor.
            Play.Hold(60, 0.02f, KeyCode.D);
            Play.Seconds(1f);
            Assert.InRange(husk.transSELF.position.y, -0.05f, 0.05f);
            Assert.False(GameControl.bPause);
            Assert.False(husk.deadCTRL.IsDead());
        }
    }
}
