/*
 * Marks a checkpoint or level end that fires once, when every living character is near it. Each
 * trigger entry checks all three character slots against a range test that is strict on the left
 * and only checks height on the right. Firing shakes the camera, plays the local animation and
 * records the level. A non-checkpoint also saves a leaderboard time and the gamification file,
 * then loads the next game scene or one of the credit sequences.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("GarvaRen/Object/Static/Check Point")]
public class CheckPointControl : MonoBehaviour
{
	public Transform transSELF;
	public bool bCheckPoint = true;
	public int iAtLevel = 1;
	/// <summary>
	/// Cleared on firing or by Disable, so Action runs at most once.
	/// </summary>
	private bool bNotActiveYet = true;
	public bool bEndOfDemo = false;
	public bool bEndOfSecretLevel = false;
	public CameraShake CamShake;

	void OnTriggerEnter (Collider col)
	{
		if (bNotActiveYet && !GameControl.bPause && CheckPlayers ()) {
			bNotActiveYet = false;
			StartCoroutine (Action ());
		}
	}

	bool CheckPlayers ()
	{
		int available = 0;
		int reached = 0;
		// Empty character slots are skipped, so only existing characters have to reach the point.
		for (int i = 0; i < 3; i++) {
			if (ControlCenter.gameCTRL.arrayCharacters [i]) {
				available++;
				if(IsInRange(ControlCenter.gameCTRL.arrayCharacters [i].transSELF.position))
					reached++;
			}
		}
		return (available == reached);
	}

	bool IsInRange (Vector3 pos)
	{
		// A character left of the point must be within 3 units in height and 8.16 units in
		// straight-line distance; at or right of it only the 3 unit height band counts.
		if (pos.x < transSELF.position.x) {
			if (Mathf.Abs (transSELF.position.y - pos.y) < 3 && Vector3.Distance (transSELF.position, pos) <= 8.16)
				return true;
		} else {
			if (Mathf.Abs (transSELF.position.y - pos.y) < 3)
				return true;
		}
		return false;
	}
	
	IEnumerator Action ()
	{
		CamShake.SetScale (1f);
		GetComponent<Animation> ().Play ();
		ControlCenter.SetCurrentLevel (iAtLevel);
		
		if (!bCheckPoint) {
			// A leaderboard entry is written only when the total time is above zero.
			if (ControlCenter.gameCTRL.GetTotalTime () > 0) {
				int index = ControlCenter.GetSceneIndex () - 2;
				// Leaderboards exist only for scene indices 2 to 10, stored as 0 to 8.
				if (index >= 0 && index <= 8) {
					ControlCenter.gamificationCTRL.SetLeaderboard (index, ControlCenter.gameCTRL.GetTotalTime ());
				}
			}
			
			ControlCenter.gamificationCTRL.WriteFile ();
			if (!bEndOfDemo && !bEndOfSecretLevel) {
				// Only the normal level end waits 1.5 seconds before loading; the credit loads
				// start at once.
				yield return new WaitForSeconds (1.5f);
				ControlCenter.LoadGame ();
			} else if (bEndOfSecretLevel) {
				ControlCenter.LoadCreditsSecretLevel ();
			} else if (bEndOfDemo) {
				ControlCenter.LoadCreditsDemo ();
			}
		}
	}

	/// <summary>
	/// Hides the checkpoint and marks it used, so it cannot fire later.
	/// </summary>
	public void Disable ()
	{
		gameObject.SetActive (false);
		bNotActiveYet = false;
	}
}
