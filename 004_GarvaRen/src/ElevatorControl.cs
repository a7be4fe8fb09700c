/*
 * Links elevator doors so a character can ride between them. ElevatorDoors[0] is the stop above
 * and ElevatorDoors[1] the stop below; either may be empty. A ride needs this door and every
 * linked door to be interactable. UseElevator runs a timed sequence: open, step in, close, move
 * the character over 1.5 seconds, open the target, step out, close, then free the elevator and
 * hand control back.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("GarvaRen/Object/Dynamic/Elevator Control")]
public class ElevatorControl : ObjectControl
{
	public ElevatorControl[] ElevatorDoors = new ElevatorControl[2];
	[Header ("Animation")]
	public Animation anim;
	public AudioSource LiftSound;

	public void PlayAnimation (string a)
	{
		anim.Play (a);
	}
	
	public bool CanGoUp ()
	{
		return ElevatorDoors [0] != null && CanBeUsed ();
	}

	public bool CanGoDown ()
	{
		return ElevatorDoors [1] != null && CanBeUsed ();
	}
	
	public bool CanBeUsed ()
	{
		
		if (!bCanInteract)
			return false;
		for (int i = 0; i < ElevatorDoors.Length; i++) {
			if (ElevatorDoors [i] != null && !ElevatorDoors [i].bCanInteract)
				return false;
		}
		return true;
	}
	
	public void SetAvailable (bool b = true)
	{
		bCanInteract = b;
	}

	public override bool CheckIfPossible (CharacterControl c, int dir)
	{
		return CanGoUp () || CanGoDown ();
	}

	/// <summary>
	/// Rides up to ElevatorDoors[0] when it can, else down to ElevatorDoors[1].
	/// </summary>
	public override void PerformAction (CharacterControl c, int dir)
	{
		// CheckIfPossible allows the action only when one direction is possible, so falling back
		// to 1 means going down.
		int target = CanGoUp () ? 0 : 1;
		StartCoroutine (UseElevator (c, transSELF.position, ElevatorDoors [target].transSELF.position, target));
	}
	
	public IEnumerator UseElevator (CharacterControl c, Vector3 s, Vector3 e, int targetelevator)
	{
		c.StopForAction ();
		c.EnableInput (false);
		// Aborts the ride if input is still registered after disabling it.
		if (c.IsThereInput ()) {
			yield break;
		}
		SetAvailable (false);
		PlayAnimation ("LiftOpen");
		yield return new WaitForSeconds (0.5f);
		LiftSound.Play ();
		c.transSELF.position = s;
		// Physics is off for the ride so the character can be moved directly by position.
		c.animCTRL.SetBool ("ApplyPhysics", false);
		c.animCTRL.SetInteger ("SpecialType", -1);
		c.animCTRL.SetBool ("Special", true);
		yield return new WaitForSeconds (0.3f);
		PlayAnimation ("LiftClose");
		yield return new WaitForSeconds (0.75f);
		c.SetInLift (true);
		float t = 0f;
		float max = 1.5f;
		while (t < max) {
			c.transSELF.position = Vector3.Lerp (s, e, t / max);
			t += Time.deltaTime;
			yield return null;
		}
		ElevatorDoors [targetelevator].PlayAnimation ("LiftOpen");
		// The lerp ends at the target's z; the character is then placed at z 0 after the doors
		// open.
		e.z = 0;
		yield return new WaitForSeconds (0.5f);
		c.transSELF.position = e;
		yield return new WaitForSeconds (0.3f);
		ElevatorDoors [targetelevator].PlayAnimation ("LiftClose");
		yield return new WaitForSeconds (1f);
		SetAvailable (true);
		c.SetInLift (false);
		c.EnableInput (true);
		c.animCTRL.SetBool ("ApplyPhysics", true);
		c.animCTRL.SetBool ("Special", false);
		yield break;
	}
}
