using UnityEngine;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// ActionControl's stair walk, which no chapter of the start holds, started through a real
    /// StairUpAction on a character. The rope test (CharacterTests) goes through its other coroutines.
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

        [Fact]
        public void StairsClimbTheFloorsAndEndTheSpecialMove()
        {
            StairUpAction stairs = Trigger<StairUpAction>(Vector3.zero);
            stairs.FloorsUp = 2;
            stairs.IsSteel = true;
            stairs.PerformAction(husk, false);
            Assert.True(husk.IsOnSteelStair());
            Play.Seconds(3.1f);
            Assert.Equal(new Vector3(0.5f, -0.5f + 7.2f, 0f), husk.transSELF.position);
            Assert.True(husk.IsThereInput());
            Assert.False(husk.animCTRL.GetBool("Special"));
            Assert.False(husk.IsOnSteelStair());
        }
    }
}
