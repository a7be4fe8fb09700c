/*
 * Measures how far the character has moved vertically since falling began. Passing
 * DistanceItCanFall, or touching a "Dead"-tagged trigger, disables this component and reports
 * death; the disabled state is the dead flag. CharacterControl starts and stops the tracking from
 * ApplyPhysics.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Character/Dead/Dead Control")]

public class DeadControl : MonoBehaviour {
	
	public Transform transSELF;
	private bool checkFall = false;
	private float startY = 0f;
	public float DistanceItCanFall = 9f;
	
	public void StartedToFall()
	{
		// Only the first call records startY, so per-frame calls keep the original height.
		if (!checkFall)
		{
			checkFall = true;
			startY = transSELF.position.y;
		}
	}
	
	public void StopFallCheck()
	{
		checkFall = false;
	}

	void Update () 
	{
		if (checkFall)
			if (Mathf.Abs(transSELF.position.y - startY)>DistanceItCanFall)
		{
			enabled = false;
			ControlCenter.gameCTRL.Dead();
		}
	}

	public void OnTriggerEnter(Collider col)
	{
		if (col.CompareTag("Dead"))
		{
			enabled = false;
			ControlCenter.gameCTRL.Dead();
		}
	}

	/// <summary>
	/// Fraction of the limit fallen: 4.5 of 9 gives 0.5; at or past the limit it returns 0. startY
	/// is not cleared by StopFallCheck.
	/// </summary>
	public float ShakePercentage()
	{
		float toReturn = 0f;
		float distance = Mathf.Abs(transSELF.position.y - startY);
		if (distance < DistanceItCanFall)
		{
			return distance / DistanceItCanFall;
		}
		return toReturn;
	}

	public bool IsDead()
	{
		return !enabled;
	}
}
