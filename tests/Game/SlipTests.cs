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
            Chapters.Boot(true);
        }

        [Fact]
        public void PausingStopsTheWalkingCharacter()
        {
            Chapters.EnterChapter(0);
            Host.SetKeys(new[] { KeyCode.D });
            Chapters.Run(0.5f);
            Assert.True(Scenes.Husk.transSELF.position.x > 2f);

            Chapters.Press(KeyCode.D, KeyCode.Escape);
            Assert.True(GameControl.bPause);
            float x = Scenes.Husk.transSELF.position.x;
            Chapters.Run(0.5f);
            Assert.Equal(x, Scenes.Husk.transSELF.position.x, 3);
        }

        [Fact]
        public void SpoonerThrowsHuskOnlyOnceBothAreInTheComboAnimation()
        {
            Chapters.EnterChapter(4);
            Scenes.Tent.transSELF.position = new Vector3(20, 0, 0);
            Scenes.Husk.transSELF.position = new Vector3(2, 0, 0);
            Chapters.Press(KeyCode.Q);
            Chapters.Run(0.6f);
            Chapters.Press(KeyCode.RightControl);
            Host.Step();
            Assert.Equal(Scenes.Spooner.transSELF.position, Scenes.Husk.transSELF.position);

            Scenes.Spooner.animCTRL.SetState(0, "Throw", "combo");
            Chapters.Run(1.2f);
            Assert.True(Scenes.Husk.GetVelocity() <= 0f);

            Scenes.Husk.animCTRL.SetState(0, "Thrown", "combo");
            Chapters.Run(1.2f);
            Assert.True(Scenes.Husk.GetVelocity() > 0f);
            Assert.True(Scenes.Spooner.IsThereInput());
        }

        [Fact]
        public void TheAlternateIdlePlaysEveryFiveSeconds()
        {
            Chapters.EnterChapter(0);
            Chapters.Run(4.8f);
            Assert.Equal(0f, Scenes.Tent.animCTRL.GetFloat("Idle"));
            Chapters.Run(0.4f);
            Assert.Equal(1f, Scenes.Tent.animCTRL.GetFloat("Idle"));
            Chapters.Run(1.5f);
            Assert.Equal(0f, Scenes.Tent.animCTRL.GetFloat("Idle"));
        }
    }
}
