/*
 * Moves a character who is moving down sideways onto the tree's side at its current height, unless
 * SpecialType is already 31 or 33.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Tree Downwards")]
public class TreeDownwardsAction : ActionControl
{
	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		if (dir.Equals(1))
		{
			// SpecialType 31 or 33 breaks out to return false; any other value accepts.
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
		mirror = position.x > position2.x;
		// The end lies 0.5 from the trigger toward the character: trigger x 4 with character x 3
		// gives end x 3.5 and mirror false.
		position2.x += ((position.x > position2.x) ? 0.5f : (-0.5f));
		position2.y = c.transSELF.position.y;
		position2.z = -2f;
		float velocity = 0.2f;
		float stopTime = 0f;
		StartCoroutine(Action(c, mirror, position, position2, velocity, stopTime));
		c.animCTRL.SetBool("Special", true);
		c.animCTRL.SetInteger("SpecialType", 33);
	}
}
