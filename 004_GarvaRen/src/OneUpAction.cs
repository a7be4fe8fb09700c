using UnityEngine;

/// <summary>
/// Spooner's step up onto a ledge in the jungle levels, tried first when he jumps. The trigger
/// sits on the ledge's top corner; he ends 0.3 past it, on the ledge.
/// </summary>
[AddComponentMenu("GarvaRen/Action/One Up")]
public class OneUpAction : ActionControl
{
	protected virtual int SpecialType
	{
		get { return 37; }
	}

	/// <summary>
	/// Only Spooner, only for the jump (dir -1), on the ground, below the ledge.
	/// </summary>
	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		return c.Name == CharacterControl.NameChar.Spooner && dir.Equals(-1) && !c.animCTRL.GetBool("OnAir") && c.transSELF.position.y < base.transform.position.y;
	}

	public override void PerformAction(CharacterControl c, bool mirror)
	{
		c.StopForAction();
		Vector3 start = c.transSELF.position;
		Vector3 end = base.transform.position;
		// Facing comes from the side of the ledge the character stands on.
		mirror = start.x > end.x;
		end.x += (mirror ? (-0.3f) : 0.3f);
		end.z = start.z;
		float velocity = 0.5f;
		float stopTime = 0f;
		StartCoroutine(Action(c, mirror, start, end, velocity, stopTime));
		c.animCTRL.SetBool("Special", true);
		c.animCTRL.SetInteger("SpecialType", SpecialType);
	}
}
