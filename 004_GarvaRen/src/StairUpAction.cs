/*
 * Sends a grounded character moving up through FloorsUp floors via WalkStairs with direction 1,
 * starting 0.5 right of and 0.5 below the trigger. It records IsSteel so that stair footsteps
 * choose steel or wooden-floor clips.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Stair Up")]
public class StairUpAction : ActionControl
{
	public bool IsSteel;

	public int FloorsUp = 1;

	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		if (dir.Equals(-1) && !c.animCTRL.GetBool("OnAir"))
		{
			return true;
		}
		return false;
	}

	public override void PerformAction(CharacterControl c, bool mirror)
	{
		c.StopForAction();
		Vector3 position = base.transform.position;
		position.y += -0.5f;
		position.x += 0.5f;
		StartCoroutine(WalkStairs(c, position, FloorsUp, 1));
		c.animCTRL.SetBool("Special", true);
		c.animCTRL.SetInteger("SpecialType", 35);
		c.SetDirection(-1f);
		c.SetOnSteelStair(IsSteel);
	}
}
