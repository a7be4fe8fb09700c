/*
 * Sends a grounded character moving down through FloorsDown floors via WalkStairs with direction
 * -1, starting 0.5 right of and 0.5 below the trigger. It records IsSteel so that stair footsteps
 * (SFX type 4) pick steel or wooden-floor clips.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Stair Down")]
public class StairDownAction : ActionControl
{
	public bool IsSteel;

	public int FloorsDown = 1;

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
		position.y += -0.5f;
		position.x += 0.5f;
		StartCoroutine(WalkStairs(c, position, FloorsDown, -1));
		c.animCTRL.SetBool("Special", true);
		c.animCTRL.SetInteger("SpecialType", 36);
		c.SetDirection(-1f);
		c.SetOnSteelStair(IsSteel);
	}
}
