/*
 * Finishes an upward tree climb. Only during a climbing-tagged state, it runs Action from the
 * character's position to 0.5 below the trigger and turns Special off with SpecialType 32.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Tree End")]
public class TreeEndAction : ActionControl
{
	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		if (c.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("climbing") && dir.Equals(-1))
		{
			return true;
		}
		return false;
	}

	public override void PerformAction(CharacterControl c, bool mirror)
	{
		Vector3 position = c.transSELF.position;
		Vector3 position2 = base.transform.position;
		// Mirror is recomputed here and is true when the character is right of the trigger.
		mirror = position.x > position2.x;
		position2.y += -0.5f;
		float velocity = 1f;
		float stopTime = 0f;
		StartCoroutine(Action(c, mirror, position, position2, velocity, stopTime));
		c.animCTRL.SetBool("Special", false);
		c.animCTRL.SetInteger("SpecialType", 32);
	}
}
