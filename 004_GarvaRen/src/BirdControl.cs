/*
 * Drives an ambient bird that idles and then, every 5 to 15 seconds, randomly either plays a
 * pecking animation or a flying animation before going back to idle. Start slows the idle clip,
 * turns the bird by a random yaw and starts the RandomAction loop. The loop runs until its
 * coroutines are stopped, as BirdWayPointControl does. PlayShirp and PlayFlyAway share one
 * AudioSource.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("GarvaRen/Fauna/Bird")]
public class BirdControl : MonoBehaviour
{
	public Transform transSELF;
	public Animation animCTRL;
	public AudioSource AudioBird;
	public AudioClip Shirp;
	public AudioClip FlyAway;
	
	void Start ()
	{
		// Idle plays at a quarter of its authored speed.
		animCTRL ["Bird_Idle"].speed = 0.25f;
		
		transSELF.Rotate (Vector3.up, Random.Range (0f, 30f), Space.World);
		StartCoroutine (RandomAction ());
	}

	protected IEnumerator RandomAction ()
	{
		yield return new WaitForSeconds (Random.Range (5f, 15f));
		
		// Random.Range with ints excludes the upper bound, so this picks 0 or 1 with even odds.
		if (Random.Range (0, 2).Equals (0)) {
			animCTRL.Play ("Bird_Pick");
			// Skip one frame so isPlaying reflects the Bird_Pick clip that Play has just started.
			yield return null;
			while (animCTRL.isPlaying)
				yield return null;
		} else {
			animCTRL.Play ("Bird_Fly");
			yield return new WaitForSeconds (animCTRL ["Bird_Fly"].length);
		}
		animCTRL.Play ("Bird_Idle");
		
		// Each cycle ends by starting a fresh cycle as a new coroutine.
		StartCoroutine (RandomAction ());
	}
	
	protected void PlayShirp ()
	{
		// Either sound is skipped silently when its source or clip is not assigned.
		if (AudioBird != null && Shirp != null) {
			AudioBird.clip = Shirp;
			AudioBird.Play ();
		}
	}

	protected void PlayFlyAway ()
	{
		if (AudioBird != null && FlyAway != null) {
			AudioBird.clip = FlyAway;
			AudioBird.Play ();
		}
	}
}
