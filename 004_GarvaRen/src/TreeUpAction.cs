/*
 * Starts climbing a tree when moving up outside down- or climbing-tagged states, resetting gravity
 * and running Action from the character to a point beside the trigger.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Tree Up")]
public class TreeUpAction : ActionControl
{
	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		if (dir.Equals(-1) && !c.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("down") && !c.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("climbing"))
		{
			return true;
		}
		return false;
	}

	public override void PerformAction(CharacterControl c, bool mirror)
	{
		c.StopForAction();
		c.ResetGravity();
		Vector3 position = base.transform.position;
		Vector3 position2 = base.transform.position;
		position.x = c.transSELF.position.x;
		position.y = c.transSELF.position.y;
		mirror = position.x > position2.x;
		// The end x sits 0.5 from the trigger on the character's side, and mirror is true when the
		// character is right of it.
		position2.x += ((position.x > position2.x) ? 0.5f : (-0.5f));
		position2.z = -2f;
		// Unlike TreeLoop, the end height is relative to the trigger, not the character: +0.5 for
		// Husk, +0.75 for Spooner, +0.25 otherwise. A trigger at y 2 gives 2.75 for Spooner.
		if (c.Name.Equals(CharacterControl.NameChar.Husk))
		{
			position2.y += 0.5f;
		}
		else if (c.Name.Equals(CharacterControl.NameChar.Spooner))
		{
			position2.y += 0.75f;
		}
		else
		{
			position2.y += 0.25f;
		}
		float velocity = 0.2f;
		float stopTime = 0f;
		StartCoroutine(Action(c, mirror, position, position2, velocity, stopTime));
		c.animCTRL.SetBool("Special", true);
		c.animCTRL.SetInteger("SpecialType", 33);
	}
}
