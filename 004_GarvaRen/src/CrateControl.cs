/*
 * Lets the Tent character move a crate 4.08 units sideways, with the character kept 2.64 units
 * away on the far side of the crate. Before moving, the check requires the character to face the
 * crate and no character to be in a box on the side the crate moves to. After the move a short
 * downward raycast decides whether the crate lands at once or falls. A fall waits for ground, then
 * plays a drop sound, shakes the camera and sets off every linked car alarm.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("GarvaRen/Object/Dynamic/Crate Control")]
public class CrateControl : ObjectControl
{
	public LayerMask fallMask;
	public AudioSource audioDrag;
	public AudioClip[] DragSounds;
	public AudioSource audioDrop;
	public LayerMask charMask;
	public CarAlarm[] CarAlarms;
	public CameraShake ShakeFX;

	public override bool CheckIfPossible (CharacterControl c, int dir)
	{
		if (bCanInteract && c.Name.Equals (CharacterControl.NameChar.Tent)) {
			// 1 when the character stands left of the crate, -1 when right; the requested
			// direction has to match it.
			int orgientation = (c.transSELF.position.x < transform.position.x) ? (1) : (-1);
			if (orgientation.Equals (dir)) {
				// Refused while the character is already in a state tagged block.
				if (!c.animCTRL.GetCurrentAnimatorStateInfo (0).IsTag ("block")) {
					return NothingBehind (orgientation);
				}
			}
		}
		return false;
	}
	
	public override void PerformAction (CharacterControl c, int dir)
	{
		// Interaction stays off for the whole move and any fall.
		bCanInteract = false;
		StartCoroutine (Drag (c, dir));
	}
	
	IEnumerator Drag (CharacterControl c, int dir)
	{
		c.EnableInput (false);
		c.StopForAction ();
		
		c.animCTRL.SetBool ("Special", true);
		c.animCTRL.SetInteger ("SpecialType", 43);
		
		c.SetDirection ((c.transSELF.position.x < transform.position.x) ? 1 : -1);
		
		// Non-kinematic during the move so physics can take over if the crate leaves its support.
		GetComponent<Rigidbody> ().isKinematic = false;
		
		// The move only starts once the character's animator reaches a block state.
		while (!c.animCTRL.GetCurrentAnimatorStateInfo (0).IsTag ("block")) {
			yield return null;
		}
		
		audioDrag.clip = DragSounds [Random.Range (0, DragSounds.Length)];
		audioDrag.Play ();
		
		float t = 0f;
		float m = 1.05f;
		
		// For dir 1 and a crate at x 0, the crate ends at 4.08 and the character is held at x -
		// 2.64, ending at 1.44.
		float distance = 2.64f * -dir;
		
		Vector3 tpos;
		Vector3 plpos = c.transSELF.position;
		
		Vector3 start = transSELF.position;
		Vector3 end = start;
		end.x += (dir > 0) ? 4.08f : -4.08f;
		
		while (t < m) {
			transSELF.position = Vector3.Lerp (
                     start, end, t / m);
			tpos = transSELF.position;
			plpos.x = tpos.x + distance;
			c.transSELF.position = plpos;
			t += Time.deltaTime;
			yield return null;
		}
		
		// Snaps both to the exact end, since the loop stops before t/m reaches 1.
		transSELF.position = end;
		tpos = transSELF.position;
		plpos.x = tpos.x + distance;
		c.transSELF.position = plpos;
		
		c.EnableInput (true);
		
		if (IsFalling ()) {
			StartCoroutine (Falling ());
		} else {
			bCanInteract = true;
			GetComponent<Rigidbody> ().isKinematic = true;
		}
	}
	
	bool IsFalling ()
	{
		
		// Casts 2 units down from 1 unit above the pivot, so ground up to 1 unit below the pivot
		// counts as support.
		return !Physics.Raycast (transSELF.position + (Vector3.up * 1f), Vector3.down, 2f, fallMask.value);
	}
	
	IEnumerator Falling ()
	{
		while (IsFalling()) {
			yield return null;
		}
		
		audioDrop.Play ();
		bCanInteract = true;
		ShakeFX.SetScale (1f);
		ShakeFX.enabled = true;

		yield return new WaitForSeconds (0.25f);

		AlarmGoesOff ();
		GetComponent<Rigidbody> ().isKinematic = true;
	}
	
	bool NoObstacles (int dir)
	{
		return (NothingBehind (dir) && NothingUnder (dir));
	}
	
	bool NothingBehind (int dir)
	{
		float l = 3.6f;
		Vector3 pos = transSELF.position;
		pos.x += l * dir;
		// For dir 1 and a crate at x 0 the box spans x 1.8 to 5.4 and z 0 to 3.6, with
		// half-extents of 1.8.
		pos.z += l * 0.5f;
		
		if (Physics.OverlapBox (pos, Vector3.one * l * 0.5f, 
	                        Quaternion.identity, charMask).Length > 0) {
			return false;
		} else {
			return true;
		}
	}
	
	bool NothingUnder (int dir)
	{
		return false;
	}

	private void AlarmGoesOff ()
	{
		for (int i = 0; i < CarAlarms.Length; i++) {
			CarAlarms [i].TriggerTheAlarm ();
		}

	}
}
