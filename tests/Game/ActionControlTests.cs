using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// The ActionControl coroutines, started through real actions on a character.
    /// </summary>
    public class ActionControlTests
    {
        readonly CharacterControl husk;

        public ActionControlTests()
        {
            Host.Reset();
            GameObject go = new GameObject("Husk");
            go.AddComponent<CharacterController>();
            husk = go.AddComponent<CharacterControl>();
            husk.Name = CharacterControl.NameChar.Husk;
            husk.transSELF = go.transform;
            husk.animCTRL = go.AddComponent<Animator>();
            husk.deadCTRL = go.AddComponent<DeadControl>();
            husk.deadCTRL.transSELF = go.transform;
            husk.charCTRL = go.GetComponent<CharacterController>();
            go.transform.position = new Vector3(-1f, 0f, 0f);
            Host.Step();
        }

        static T Trigger<T>(Vector3 at) where T : ActionControl
        {
            GameObject go = new GameObject(typeof(T).Name);
            go.transform.position = at;
            T action = go.AddComponent<T>();
            Host.Step();
            return action;
        }

        static void Run(float seconds)
        {
            for (float t = 0f; t < seconds; t += 0.02f)
                Host.Step();
        }

        [Fact]
        public void TreeUpCarriesTheCharacterToTheTrunkAndGivesInputBack()
        {
            TreeUpAction tree = Trigger<TreeUpAction>(Vector3.zero);
            tree.PerformAction(husk, false);
            Assert.False(husk.IsThereInput());
            Run(0.1f);
            Assert.False(husk.IsThereInput());
            Run(0.2f);
            Assert.Equal(new Vector3(-0.5f, 0.5f, -2f), husk.transSELF.position);
            Assert.True(husk.IsThereInput());
            Assert.Equal(1, husk.GetDirection());
        }

        [Fact]
        public void DownActionHoldsAtTheStartUntilTheDownAnimation()
        {
            TreeDownAction tree = Trigger<TreeDownAction>(Vector3.zero);
            tree.PerformAction(husk, false);
            Run(0.5f);
            Assert.Equal(new Vector3(-0.5f, -0.5f, 0f), husk.transSELF.position);
            Assert.False(husk.IsThereInput());

            husk.animCTRL.SetState(0, "TreeDown", "down");
            Run(1.1f);
            Assert.Equal(new Vector3(-0.5f, -2.2f, -2f), husk.transSELF.position);
            Assert.True(husk.IsThereInput());
        }

        [Fact]
        public void StairsClimbTheFloorsAndEndTheSpecialMove()
        {
            StairUpAction stairs = Trigger<StairUpAction>(Vector3.zero);
            stairs.FloorsUp = 2;
            stairs.IsSteel = true;
            stairs.PerformAction(husk, false);
            Assert.True(husk.IsOnSteelStair());
            Run(3.1f);
            Assert.Equal(new Vector3(0.5f, -0.5f + 7.2f, 0f), husk.transSELF.position);
            Assert.True(husk.IsThereInput());
            Assert.False(husk.animCTRL.GetBool("Special"));
            Assert.False(husk.IsOnSteelStair());
        }
    }
}
