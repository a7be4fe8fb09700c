/*
 * Starts a tree descent for a grounded character moving down, running Action from beside the
 * trigger straight down 1.7 units.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Tree Down")]
public class TreeDownAction : ActionControl
{
	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		if (dir.Equals(1) && !c.animCTRL.GetBool("OnAir"))
		{
			return true;
		}
		return false;
	}

	public override void PerformAction(CharacterControl c, bool mirror)
	{
		c.StopForAction();
		Vector3 position = base.transform.position;
		Vector3 position2 = base.transform.position;
		// The start goes to the character's side of the trigger. Example: trigger (4,3) with
		// character x 5 gives start (4.5,2.5), end (4.5,0.8,-2) and mirror true.
		position.x += ((c.transSELF.position.x < position.x) ? (-0.5f) : 0.5f);
		position.y += -0.5f;
		mirror = position.x > position2.x;
		position2.y += -2.2f;
		position2.x = position.x;
		position2.z = -2f;
		float velocity = 1f;
		StartCoroutine(Action(c, mirror, position, position2, velocity, "down"));
		c.animCTRL.SetBool("Special", true);
		c.animCTRL.SetInteger("SpecialType", 31);
	}
}
