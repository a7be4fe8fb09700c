/*
 * Continues an upward tree climb by one step. Unless SpecialType is 31 or 33, it runs Action from
 * the character's position to a point 0.5 beside the trigger, higher than the character.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Tree Loop")]
public class TreeLoopAction : ActionControl
{
	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		if (dir.Equals(-1))
		{
			switch (c.animCTRL.GetInteger("SpecialType"))
			{
			case 31:
			case 33:
				break;
			default:
				return true;
			}
		}
		return false;
	}

	public override void PerformAction(CharacterControl c, bool mirror)
	{
		c.StopForAction();
		Vector3 position = base.transform.position;
		Vector3 position2 = base.transform.position;
		position.x = c.transSELF.position.x;
		position.y = c.transSELF.position.y;
		// Mirror follows the side: true when the character is right of the trigger, and the end x
		// then lies 0.5 to the right.
		mirror = position.x > position2.x;
		position2.x += ((position.x > position2.x) ? 0.5f : (-0.5f));
		// The rise per step is 0.6 for Tent and 1.2 otherwise, so a character at y 3 ends at 4.2,
		// or at 3.6 for Tent.
		if (c.Name.Equals(CharacterControl.NameChar.Tent))
		{
			position2.y = c.transSELF.position.y + 0.6f;
		}
		else
		{
			position2.y = c.transSELF.position.y + 1.2f;
		}
		position2.z = -2f;
		float velocity = 0.2f;
		float stopTime = 0f;
		StartCoroutine(Action(c, mirror, position, position2, velocity, stopTime));
		c.animCTRL.SetBool("Special", true);
		c.animCTRL.SetInteger("SpecialType", 33);
	}
}
