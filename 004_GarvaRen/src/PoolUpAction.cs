/*
 * Offers a pool climb-up to a character above the trigger and starts the inherited Action
 * coroutine with Special on and SpecialType 33.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Pool Up")]
public class PoolUpAction : ActionControl
{
	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		if (dir.Equals(-1) && (int)c.Name == 0 && c.transSELF.position.y > base.transform.position.y)
		{
			float num = 0.5f;
			// Requires the character to be within 0.5 units either side of the trigger, airborne
			// with positive velocity and Climbing above 0.5, and not in a climbing-tagged state.
			if (c.transSELF.position.x > base.transform.position.x - num && c.transSELF.position.x < base.transform.position.x + num && !c.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("climbing") && c.animCTRL.GetBool("OnAir") && c.GetVelocity() > 0f && c.animCTRL.GetFloat("Climbing") > 0.5f)
			{
				return true;
			}
		}
		return false;
	}

	public override void PerformAction(CharacterControl c, bool mirror)
	{
		Vector3 pos_Target = base.transform.position;
		Vector3 pos_Source = base.transform.position;
		// The incoming mirror is ignored and becomes true when the character is right of the
		// trigger; the target then shifts 0.3 right, else 0.3 left. Example: trigger (10,5,0) with
		// character x 10.2 gives source (10.2,5,0) and target (10.3,6.1,-2).
		mirror = c.transSELF.position.x > pos_Target.x;
		pos_Source.x = c.transSELF.position.x;
		float num = 0.3f;
		pos_Target.x += (mirror ? num : (0f - num));
		pos_Target.y += 1.1f;
		if (pos_Target.y < pos_Source.y)
		{
			pos_Target.y = pos_Source.y;
		}
		pos_Target.z = -2f;
		float velocity = 0.1f;
		float stopTime = 0f;
		StartCoroutine(Action(c, mirror, pos_Source, pos_Target, velocity, stopTime));
		c.animCTRL.SetBool("Special", true);
		c.animCTRL.SetInteger("SpecialType", 33);
	}
}
