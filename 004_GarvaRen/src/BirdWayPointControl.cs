/*
 * Adds to the bird a one-time flight to a fixed target, set off by the first collider that enters
 * its trigger sphere. Entering stops the random idle loop, flies the bird along a cubic Bezier arc
 * over `time` seconds, snaps it onto the target and then restarts RandomAction.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SphereCollider))] 
[AddComponentMenu("GarvaRen/Fauna/Bird WayPoint")]
public class BirdWayPointControl : BirdControl
{
	public float time = 1f;
	public Vector3 target;
	/// <summary>
	/// Set on the first trigger and never cleared, so later entries are ignored.
	/// </summary>
	bool bStopChecking = false;
	
	void OnTriggerEnter (Collider col)
	{
		if(!bStopChecking)
		{
			bStopChecking = true;
			// Stops the RandomAction chain so it cannot play animations during the flight.
			StopAllCoroutines ();
			StartCoroutine (FlyToWayPoint ());
		}
	}
	
	IEnumerator FlyToWayPoint ()
	{

		
		animCTRL.Play ("Bird_Fly");

		float t = 0f;
		Vector3 _start = transSELF.position;
		// The first control offset is 5 up and 2 sideways, away from the target: for a bird at x
		// 10 with the target at x 0 it is (-2, 5, 0).
		Vector3 _middle = new Vector3(transSELF.position.x > target.x ? -2:2, 5, 0f);

		while (t < time) {
			// Curve runs from the start, through a control point above it, through a control point
			// 1 unit above the target, and ends on the target.
			transSELF.position = BezierPos (_start, _start + _middle,target + Vector3.up, target, t/time);
			t += Time.deltaTime;
			yield return null;
		}
		// The loop stops once t reaches time, which can be short of the curve's end, so the final
		// position is set exactly.
		transSELF.position = target;
		animCTRL.Play ("Bird_Idle");
		StartCoroutine (RandomAction ());
	}
	
	Vector3 BezierPos (Vector3 start, Vector3 startTanget, Vector3 endTanget, Vector3 end, float t)
	{
		//return a point on a cubic Bezier curve with control points start, startTanget, endTanget and end. 
		return  (((-start + 3f * (startTanget - endTanget) + end) * t 
	                     + (3f * (start + endTanget) - 6f * startTanget)) * t 
	                     + 3f * (startTanget - start)) * t + start;
	}
}
