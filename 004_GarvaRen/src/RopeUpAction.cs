/*
 * Ends a rope climb at the top. The check accepts a character in a 1-unit band under the trigger,
 * and PerformAction runs Action from 2 below the trigger to a point beside it and 0.5 below,
 * turning Special off.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Rope Up")]
public class RopeUpAction : ActionControl
{
	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		// The height band is [trigger−2, trigger−1): with the trigger at y 10, y 8.5 passes and
		// 9.2 fails. The character also needs Climbing above 0, to be grounded or in a
		// climbing-tagged state, and SpecialType other than 34.
		if (dir.Equals(-1) && ((int)c.Name == 0 || c.Name == CharacterControl.NameChar.Spooner) && c.transSELF.position.y < base.transform.position.y - 1f && c.transform.position.y >= base.transform.position.y - 2f && c.animCTRL.GetFloat("Climbing") > 0f && (!c.animCTRL.GetBool("OnAir") || c.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("climbing")) && c.animCTRL.GetInteger("SpecialType") != 34)
		{
			return true;
		}
		return false;
	}

	public override void PerformAction(CharacterControl c, bool mirror)
	{
		Vector3 position = base.transform.position;
		Vector3 position2 = base.transform.position;
		position.x += (mirror ? (-0.75f) : 0.75f);
		position.y += -0.5f;
		position2.y += -2f;
		float velocity = 1f;
		float stopTime = 0f;
		if (c.Name.Equals(CharacterControl.NameChar.Spooner))
		{
			// Spooner's sideways shift flips sign between jungle and other levels.
			float num = (ControlCenter.gameCTRL.IsJungleLevel() ? 0.2f : (-0.2f));
			position.x += (mirror ? num : (0f - num));
		}
		// The lower point position2 is passed first, so the run starts below and ends at the upper
		// side point.
		StartCoroutine(Action(c, mirror, position2, position, velocity, stopTime));
		c.animCTRL.SetBool("Special", false);
		c.animCTRL.SetInteger("SpecialType", 32);
	}
}
