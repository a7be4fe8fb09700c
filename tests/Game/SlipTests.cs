using GarvaRenStart;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// The mended slips of the characters, the elevator and the tutorial hint, in the chapters the
    /// start builds. The switch keys are rebound off the walking keys (as the keyboard menu stores
    /// them), so holding a walking key only walks.
    /// </summary>
    public class SlipTests
    {
        public SlipTests()
        {
            Play.Boot(true);
        }

        [Fact]
        public void PausingStopsTheWalkingCharacter()
        {
            Play.EnterChapter(0);
            Host.SetKeys(new[] { KeyCode.D });
            Play.Seconds(0.5f);
            Assert.True(Scenes.Husk.transSELF.position.x > 2f);

            Play.Press(KeyCode.D, KeyCode.Escape);
            Assert.True(GameControl.bPause);
            float x = Scenes.Husk.transSELF.position.x;
            Play.Seconds(0.5f);
            Assert.Equal(x, Scenes.Husk.transSELF.position.x, 3);
        }

        [Fact]
        public void SpoonerThrowsHuskOnlyOnceBothAreInTheComboAnimation()
        {
            Play.EnterChapter(4);
            Scenes.Tent.transSELF.position = new Vector3(20, 0, 0);
            Scenes.Husk.transSELF.position = new Vector3(2, 0, 0);
            Play.Press(KeyCode.Q);
            Play.Seconds(0.6f);
            Play.Press(KeyCode.RightControl);
            Host.Step();
            Assert.Equal(Scenes.Spooner.transSELF.position, Scenes.Husk.transSELF.position);

            Play.Seconds(0.2f);
            Assert.True(Scenes.Spooner.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("combo"));
            Assert.True(Scenes.Husk.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("combo"));
            Assert.True(Scenes.Husk.GetVelocity() <= 0f);

            Play.Seconds(1f);
            Assert.True(Scenes.Husk.GetVelocity() > 0f);
            Assert.True(Scenes.Spooner.IsThereInput());
        }

        [Fact]
        public void TheAlternateIdlePlaysEveryFiveSeconds()
        {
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
