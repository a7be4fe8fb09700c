using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the climbing and stair actions a TriggerControl offers. The coroutines move the
/// character from start to end, keep its input off while they run and give it back at the end.
/// A mirrored action faces the character left (-1).
/// </summary>
public class ActionControl : MonoBehaviour
{
	/// <summary>
	/// Height of one floor of stairs (the level grid unit) and the seconds a floor takes.
	/// </summary>
	const float FLOOR_HEIGHT = 3.6f;
	const float FLOOR_TIME = 1.5f;

	public virtual bool CheckIfPossible(CharacterControl c, int dir)
	{
		return false;
	}

	public virtual void PerformAction(CharacterControl c, bool mirror)
	{
	}

	/// <summary>
	/// Moves from start to end in velocity seconds, then holds stopTime seconds.
	/// </summary>
	protected IEnumerator Action(CharacterControl c, bool mirror, Vector3 start, Vector3 end, float velocity, float stopTime)
	{
		c.EnableInput(false);
		c.SetDirection(mirror ? -1f : 1f);
		yield return StartCoroutine(Move(c, start, end, velocity));
		if (stopTime > 0f)
		{
			yield return new WaitForSeconds(stopTime);
		}
		c.EnableInput(true);
	}

	/// <summary>
	/// Holds the character at start until its animation reaches the state tagged tag (looked at
	/// from the next frame, as the callers set the animator after this starts), then moves to end
	/// in velocity seconds.
	/// </summary>
	protected IEnumerator Action(CharacterControl c, bool mirror, Vector3 start, Vector3 end, float velocity, string tag)
	{
		c.EnableInput(false);
		c.SetDirection(mirror ? -1f : 1f);
		do
		{
			c.SetVelocity(Vector3.zero);
			c.transSELF.position = start;
			yield return null;
		}
		while (!c.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag(tag));
		yield return StartCoroutine(Move(c, start, end, velocity));
		c.EnableInput(true);
	}

	/// <summary>
	/// Walks floors floors up (direction 1) or down (-1) from start, then ends the special move and
	/// the steel-stair sound.
	/// </summary>
	protected IEnumerator WalkStairs(CharacterControl c, Vector3 start, int floors, int direction)
	{
		c.EnableInput(false);
		Vector3 end = start + Vector3.up * (FLOOR_HEIGHT * floors * direction);
		yield return StartCoroutine(Move(c, start, end, FLOOR_TIME * floors));
		c.animCTRL.SetBool("Special", false);
		c.SetOnSteelStair(false);
		c.EnableInput(true);
	}

	/// <summary>
	/// One step a frame along the line; the character's own speed is cleared every step so gravity
	/// does not build up while it is carried.
	/// </summary>
	IEnumerator Move(CharacterControl c, Vector3 start, Vector3 end, float time)
	{
		float t = 0f;
		while (t < time)
		{
			c.SetVelocity(Vector3.zero);
			c.transSELF.position = Vector3.Lerp(start, end, t / time);
			yield return null;
			t += Time.deltaTime;
		}
		c.SetVelocity(Vector3.zero);
		c.transSELF.position = end;
	}
}
