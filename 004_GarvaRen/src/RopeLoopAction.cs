/*
 * Keeps an eligible character climbing a rope while moving up. It assigns the rope and runs Action
 * from the character's position to the trigger's x at the same height.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Action/Rope Loop")]
public class RopeLoopAction : ActionControl
{
	public RopeClimbControl rope;

	public override bool CheckIfPossible(CharacterControl c, int dir)
	{
		// The character must be more than 2 units below the trigger: a trigger at y 10 accepts y
		// 7.5 but not 8.5.
		if (dir.Equals(-1) && ((int)c.Name == 0 || c.Name == CharacterControl.NameChar.Spooner) && base.transform.position.y - 2f > c.transform.position.y)
		{
			return true;
		}
		return false;
	}

	public override void PerformAction(CharacterControl c, bool mirror)
	{
		Vector3 position = base.transform.position;
		Vector3 position2 = base.transform.position;
		position.x = c.transSELF.position.x;
		position.y = c.transSELF.position.y;
		position2.y = c.transSELF.position.y;
		float velocity = 0.2f;
		float stopTime = 0f;
		c.rope = rope;
		// Spooner's end point is offset 0.2 sideways according to mirror and placed 0.85 above the
		// character.
		if (c.Name.Equals(CharacterControl.NameChar.Spooner))
		{
			float num = 0.2f;
			position2.x += (mirror ? num : (0f - num));
			position2.y += 0.85f;
		}
		StartCoroutine(Action(c, mirror, position, position2, velocity, stopTime));
		c.animCTRL.SetBool("Special", true);
		c.animCTRL.SetInteger("SpecialType", 33);
	}
}
