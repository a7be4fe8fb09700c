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
        public ObjectTests()
        {
            Play.Boot();
            Play.EnterChapter(0);
        }

        [Fact]
        public void TentPushesTheCrateOneCellOnceThePushAnimationRuns()
        {
            Transform crate = GameObject.Find("Crate").transform;
            Scenes.Tent.transSELF.position = new Vector3(28.5f, 0, 0);
            Play.Press(KeyCode.E);
            Play.Seconds(0.6f);
            Play.Press(KeyCode.RightControl);
            Play.Seconds(0.2f);
            Assert.True(Scenes.Tent.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("block"));
            Assert.False(Scenes.Tent.IsThereInput());

            Play.Seconds(1.2f);
            Assert.Equal(34.08f, crate.position.x, 3);
            Assert.Equal(34.08f - 2.64f, Scenes.Tent.transSELF.position.x, 3);
            Assert.True(Scenes.Tent.IsThereInput());
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void HuskStepsUpOntoTheRopeBridgesPlanksAndWalksAcross()
        {
            Scenes.Husk.transSELF.position = new Vector3(112, 0, 0);
            Play.Hold(150, 0.02f, KeyCode.D);
            Assert.True(Scenes.Husk.transSELF.position.x > 125f);
        }

        [Fact]
        public void TheActionKeyRidesTheLiftUpAndKeepsBothEndsBusyMeanwhile()
        {
            ElevatorControl bottom = GameObject.Find("LiftBottom").GetComponent<ElevatorControl>();
            ElevatorControl top = GameObject.Find("LiftTop").GetComponent<ElevatorControl>();
            Scenes.Husk.transSELF.position = new Vector3(103.5f, 0, 0);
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
