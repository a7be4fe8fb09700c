/*
 * Stair action available only when the input direction equals Direction and the character is not
 * on air.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Stair Reach")]
public class StairReachAction : ActionControl
{
	[Header("Direction of the movement")]
	[Tooltip("1 == down, -1 == up")]
	public int Direction = 1;

	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		if (dir.Equals(Direction) && !c.animCTRL.GetBool("OnAir"))
		{
			return true;
		}
		return false;
	}

	public override void PerformAction(CharacterControl c, bool mirror)
	{
	}
}
