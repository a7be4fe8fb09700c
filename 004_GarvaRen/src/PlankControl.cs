/*
 * A plank a character pushes over so it falls to a set side. CheckIfPossible decides by push side,
 * or for metal planks by crate position and character. PerformAction starts Action, which places
 * the character, waits for the "plank" animation, then rotates the plank with growing speed until
 * it lies flat and turns off its collider.
 */
using UnityEngine;
using System.Collections;

using GarvaRen;

[AddComponentMenu("GarvaRen/Object/Dynamic/Plank Control")]
public class PlankControl : ObjectControl
{
	public bool bFallRight = true;
	public bool bMetalPlank = false;

	public AudioSource audioPush;
	public bool CheckForCrate;
	public Transform Crate;

	public AudioClip[] PushPlank;
	public AudioClip[] PushSteel;

	public override bool CheckIfPossible(CharacterControl c , int dir)
	{
		// Metal planks ignore direction and bCanInteract: they refuse Husk, and when CheckForCrate
		// is set they also refuse while the crate is high enough.
		if(bMetalPlank)
		{
			if(CheckForCrate && IsThereACrate())
				return false;
			return !c.Name.Equals(CharacterControl.NameChar.Husk);
		}
		else
			return bFallRight == (dir > 0) && bCanInteract;
	}
	public override void PerformAction(CharacterControl c , int dir)
	{
		bCanInteract = false;

		StartCoroutine(Action(c));
	}

	IEnumerator Action(CharacterControl c)
	{
		c.EnableInput(false);
		c.StopForAction();

		c.animCTRL.SetBool("Special",true);
		c.animCTRL.SetInteger("SpecialType",41);

		{
			RaycastHit hit;
			// Casts up to 1.02 units toward the fall side on the ObjectTriggers layer and, on a
			// hit, stands the character 0.65 back from the hit point.
			if(Physics.Raycast(new Ray(c.GetPlankPushPosition(),bFallRight ? Vector3.right : Vector3.left),out hit,1.02f,LayerMask.GetMask("ObjectTriggers")))
			{
				Vector3 setPos = c.transSELF.position;
				setPos.x = hit.point.x + (bFallRight ? -0.65f : 0.65f);
				c.transSELF.position = setPos;
			}
		}

		while(!c.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("plank"))
			yield return null;

		float fTimer = 0.75f;

		// Tent in City mode waits 0.45 s instead of 0.75 s before the plank tips.
		if(ControlCenter.gameCTRL.SettingMode.Equals(GameControl.Mode.City) && c.Name.Equals(CharacterControl.NameChar.Tent))
			fTimer = 0.45f;

		PlaySound();

		yield return new WaitForSeconds(fTimer);

		float fSpeed = 10f;
		if(bFallRight)
		{
			// eulerAngles.z stays in 0–360, so falling right from upright wraps from 0 to just
			// under 360 and counts down; the loop stops when the next step would drop below 270,
			// which is -90.
			while(transSELF.eulerAngles.z - fSpeed * Time.deltaTime >= 270f || transSELF.eulerAngles.z - fSpeed * Time.deltaTime < 90f)
			{
				transSELF.Rotate(Vector3.forward * (-fSpeed) * Time.deltaTime);
				// Speed starts at 10°/s and grows each frame by (90 + speed) × deltaTime, so the
				// fall speeds up faster and faster.
				fSpeed += (90f+fSpeed) * Time.deltaTime;
				yield return null;
			}

			// The loop stops one step short, so the flat angle is set exactly.
			transSELF.eulerAngles= new Vector3(0f,0f, -90f);
		}
		else
		{
			// Mirror of the right fall: counts up from 0 and stops when the next step would pass
			// 90.
			while(transSELF.eulerAngles.z + fSpeed * Time.deltaTime <= 90f || transSELF.eulerAngles.z + fSpeed * Time.deltaTime > 270f)
			{
				transSELF.Rotate(Vector3.forward * (fSpeed) * Time.deltaTime);
				fSpeed += (90f+fSpeed) * Time.deltaTime;
				yield return null;
			}

			transSELF.eulerAngles= new Vector3(0f,0f, 90f);
		}

		GetComponent<BoxCollider>().enabled = false;
		c.EnableInput(true);
	}

	bool IsThereACrate()
	{
		// The crate counts as present when its y is anywhere above a point 3 units below the
		// plank.
		return Crate.position.y > (transSELF.position.y - 3f);
	}

	void PlaySound()
	{
		//Audio
		if(bMetalPlank)
		{
			// Integer Random.Range excludes the upper bound, so any index is valid; the clip
			// starts 0.5 s later.
			audioPush.clip = PushSteel[Random.Range(0,PushSteel.Length)];
		}
		else
		{
			audioPush.clip = PushPlank[Random.Range(0,PushPlank.Length)];
		}
		audioPush.PlayDelayed(0.5f);
	}
}
