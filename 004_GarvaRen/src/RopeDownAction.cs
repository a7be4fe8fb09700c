/*
 * Starts a rope descent for a grounded character moving down, if its Name value is 0 or it is
 * Spooner. It assigns the rope, then runs Action from above the trigger to below it.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Rope Down")]
public class RopeDownAction : ActionControl
{
	public RopeClimbControl rope;

	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		if (dir.Equals(1) && ((int)c.Name == 0 || c.Name == CharacterControl.NameChar.Spooner) && !c.animCTRL.GetBool("OnAir"))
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
		// The start sits 0.5 below and 0.5 to the side of the trigger, to the left when mirrored.
		// The end sits 2.2 below at the trigger's x, nudged 0.2 sideways for Spooner.
		position.x += (mirror ? (-0.5f) : 0.5f);
		position.y += -0.5f;
		position2.y += -2.2f;
		float velocity = 0.5f;
		// Assigned before the coroutine starts, so rope-dependent code such as the climb audio
		// already sees it.
		c.rope = rope;
		if (c.Name.Equals(CharacterControl.NameChar.Spooner))
		{
			float num = 0.2f;
			position2.x += (mirror ? num : (0f - num));
		}
		StartCoroutine(Action(c, mirror, position, position2, velocity, "down"));
		c.animCTRL.SetBool("Special", true);
		c.animCTRL.SetInteger("SpecialType", 31);
	}
}
