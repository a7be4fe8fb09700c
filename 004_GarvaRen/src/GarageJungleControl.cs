/*
 * Raises and lowers a garage door that only Tent can operate, switching between the two on each
 * interaction. PerformAction clears bCanInteract and starts Lift or LetGo according to isOpen.
 * Each of those moves the character, drives the door's height along an animation curve for 0.85 s
 * and sets bCanInteract again only when it finishes. Both measure height from vOrigin, the closed
 * position, which is read in Start and again at every lift. SetPlace runs beside them and slides
 * the character after a delay.
 */
using UnityEngine;
using System.Collections;

using GarvaRen;

[AddComponentMenu("GarvaRen/Object/Static/Garage Jungle Control")]
public class GarageJungleControl : ObjectControl
{
	#region public members
	//Public members
	#region Info fields
	//Info-----------------------------------------
	private Vector3 vOrigin;
	
	#endregion

	#region Animation fields
	//Animation-----------------------------------------
	public AnimationCurve animCurveOpen;
	public AnimationCurve animCurveClose;

	//Audio------------------------------------
	public AudioSource audioOpen;
	public AudioSource audioClose;
	//Audio------------------------------------

	#endregion

	public GameObject objDead;
	#endregion

	#region private members
	//Private members
	bool isOpen;
	#endregion

	#region public void's
	/// <summary>
	/// Only Tent qualifies, and only while no lift or lowering is in progress.
	/// </summary>
	public override bool CheckIfPossible(CharacterControl c , int dir)
	{
		return bCanInteract && c.Name.Equals(CharacterControl.NameChar.Tent);
	}
	public override void PerformAction(CharacterControl c , int dir)
	{
		// Cleared here and restored only at the end of Lift or LetGo, so a second press cannot
		// start an overlapping coroutine.
		bCanInteract = false;
		if(!isOpen)
		{
			StartCoroutine(Lift(c));
		}
		else
		{
			StartCoroutine(LetGo(c));
		}
	}
	#endregion

	#region private void's
	void Start()
	{
		vOrigin = transSELF.position;
	}

	IEnumerator Lift(CharacterControl c)
	{
		c.EnableInput(false);
		c.StopForAction();

		// Reads the closed height again so the lift starts from where the door actually stands.
		vOrigin = transSELF.position;

		//Disable the hand
		objDead.SetActive(false);
		c.HandCTRL.gameObject.SetActive(false);

		//Call Tent to perfom the action
		c.animCTRL.SetBool("Special",true);
		c.animCTRL.SetInteger("SpecialType",42);

		//Wait to get into the special
		c.SetDirection(c.transSELF.position.x < transSELF.position.x ? 1 : -1);
		Vector3 place = c.transSELF.position;
		place.x = transSELF.position.x + (c.transSELF.position.x < transSELF.position.x ? -0.75f : 0.75f);
		c.transSELF.position = place;
		// The door does not move until the animator is in a state tagged "garage".
		while(!c.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("garage"))
			yield return null;

		yield return new WaitForSeconds(0.25f);

		//Audio
		audioOpen.Play();

		Vector3 startPos = place;
		startPos.x = transSELF.position.x;
		// After 0.5 s, slides the character from its side spot to the door's x over 0.5 s while
		// the door rises.
		StartCoroutine(SetPlace(c.transSELF,place,startPos,0.5f,0.5f));

		//Operate the lift Action
		float fStartTime = 0f;
		float fOriginal = 0.85f;
		float fEnd = 2.2f;
		
		Vector3 vPos = vOrigin;

		while(fStartTime < fOriginal)
		{
			// Samples the curve at the elapsed fraction of 0.85 s and scales it by 2.2, so a curve
			// ending at 1 reaches 2.2 units above vOrigin.
			vPos.y = vOrigin.y + fEnd * animCurveOpen.Evaluate(fStartTime / fOriginal);
			transSELF.position = vPos;

			fStartTime += Time.deltaTime;
			yield return null;
		}

		// The loop stops on the last frame before 0.85 s, so the top is set exactly here.
		vPos.y = vOrigin.y + fEnd;
		transSELF.position = vPos;
		c.HoldingSomething(true);

		isOpen = true;
		bCanInteract = true;
		// Input stays off while the door is held up; LetGo turns it back on.
		c.EnableInput(false);
	}
	
	IEnumerator LetGo(CharacterControl c)
	{
		c.HoldingSomething(false);

		//Position for the actions
		Vector3 startPos = c.transSELF.position;
		Vector3 endPos = startPos;
		float fOffset = 2.2f;
		// Moves the character 2.2 units further in its facing direction, starting 0.2 s in and
		// taking 0.8 s.
		endPos.x += c.GetDirection() > 0 ? +fOffset : -fOffset;
		StartCoroutine(SetPlace(c.transSELF,startPos,endPos,0.8f,0.2f));

		//Call Tent to perfom the action
		c.animCTRL.SetInteger("SpecialType",43);

		//Wait to get into the special
		
		yield return new WaitForSeconds(0.25f);
		
		//Audio
		audioClose.Play();

		//Operate the lift Action
		float fStartTime = 0f;
		float fOriginal = 0.85f;
		float fEnd = 2.2f;
		
		// vOrigin is not read again, so lowering ends at the height saved when the lift began; the
		// close curve gives the fraction of 2.2 above it.
		Vector3 vPos = vOrigin;
		while(fStartTime < fOriginal)
		{
			vPos.y = vOrigin.y + fEnd * animCurveClose.Evaluate(fStartTime / fOriginal);
			transSELF.position = vPos;
			
			fStartTime += Time.deltaTime;
			yield return null;
			
		}
		
		// Snaps to exactly the closed height after the loop stops short.
		vPos.y = vOrigin.y;
		transSELF.position = vPos;

		isOpen = false;
		
		bCanInteract = true;
		c.EnableInput(true);
		objDead.SetActive(true);
		c.HandCTRL.gameObject.SetActive(true);
	}

	/// <summary>
	/// Moves trans linearly from s to e over time seconds after waiting delay seconds, then sets e
	/// exactly; if time is zero or less it jumps straight to e.
	/// </summary>
	IEnumerator SetPlace(Transform trans,Vector3 s, Vector3 e,float time, float delay)
	{
		yield return new WaitForSeconds(delay);

		float fOriginal = time;
		
		float fTime = 0;
		while(fTime < fOriginal)
		{
			trans.position = Vector3.Lerp(s,e,fTime / fOriginal);

			fTime += Time.deltaTime;
			yield return null;
		}
		
		trans.position = e;
	}
	#endregion
}
