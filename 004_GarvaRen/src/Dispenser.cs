/*
 * Animates a rope dispenser that lowers a rope through a line of node transforms and then
 * activates linked objects. The LineRenderer uses point 0 on the wheel, point 1 at a fixed local
 * offset, then one point for each rope node. Update copies the node positions into it every frame
 * while the component is enabled. A dispenser that starts on draws the full rope at once. One that
 * starts off stays disabled until the manual Action has lowered the rope and its animation ends.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("GarvaRen/Object/Dynamic/Rope Dispenser Control")]
public class Dispenser : ObjectControl
{
	public bool IsOn;
	public bool IsManual = true;
	public bool useLocation;
	public float MaxHeight = 1f;
	[Header ("Animation")]
	public Animation anim;
	[SerializeField] LineRenderer _lineRenderer;

	public GameObject SwitchOff;
	public Transform Begin;
	public Transform End;
	public Transform TransWheel;
	public Transform[] WheelPositions;
	public GameObject objParticles;
	public Transform[] arrRopes;
	public GameObject[] ObjectsToActivate;
	public AudioSource RopeDespenderSound;

	void Start ()
	{
		// MaxHeight is given in units of 3.6, so 1 becomes 3.6.
		MaxHeight *= 3.6f;
		if (IsOn) {
			bCanInteract = false;

			_lineRenderer.positionCount = 2 + arrRopes.Length;
			_lineRenderer.SetPosition (0, GetPositionOnTheWheel ());
			_lineRenderer.SetPosition (1, new Vector3 (-1.935f, 0.45f, 0f));
			for (int i = 0; i < arrRopes.Length; i++) {
				_lineRenderer.SetPosition (i + 2, arrRopes [i].localPosition);
			}
			SwitchOff.SetActive (false);

			anim.Play ("RopeDispenserIdle");

			
			for (int i = 0; i < ObjectsToActivate.Length; i++) {
				ObjectsToActivate [i].SetActive (true);
			}


		} else {
			// Disabled so Update does not sync a rope that is not yet lowered.
			enabled = false;
		}	
		if (!IsManual) {
			SwitchOff.SetActive (false);
		}
		
	}
	
	
	public void Update ()
	{
		for (int i = 0; i < arrRopes.Length; i++) {
			_lineRenderer.SetPosition (i + 2, arrRopes [i].localPosition);
		}
	}
	
	public override bool CheckIfPossible (CharacterControl c, int dir)
	{
		// Nothing here sets bCanInteract back to true after Action, so the manual action runs
		// once.
		return (IsManual && bCanInteract);
	}

	public override void PerformAction (CharacterControl c, int dir)
	{
		StartCoroutine (this.Action (c, dir));
	}

	IEnumerator Action (CharacterControl c, int dir)
	{
		bCanInteract = false;
		yield return new WaitForSeconds (0.5f);

		float height = 0f;
		float speedRope = 3.6f;
		float speedWheel = 180f + 0f;
		
		anim.Play ("RopeDispenderTurnedOn");

		RopeDespenderSound.Play ();

		// The rope grows 3.6 units per second while the wheel turns 180 degrees per second,
		// stopping 0.72 short of MaxHeight.
		while (height <= MaxHeight - 0.72f) {
			TransWheel.transform.Rotate (0, (-speedWheel * Time.deltaTime), 0);
			height += speedRope * Time.deltaTime;
			// Point count is 2 fixed points plus the reached nodes plus 1 moving tip: with 4 nodes
			// and 2 reached, hm is 5.
			int hm = HowMuchNotes (height) + 3;
			
			_lineRenderer.positionCount = hm;
			_lineRenderer.SetPosition (0, GetPositionOnTheWheel ());
			_lineRenderer.SetPosition (1, new Vector3 (-1.935f, 0.45f, 0f));
			
			for (int i = 2; i < hm - 1; i++) {
				_lineRenderer.SetPosition (i, arrRopes [i - 2].localPosition);
			}
			// While some node is still unreached, the tip takes that node's x and z at depth
			// -height; once all are reached the tip point is dropped.
			if (hm - 2 <= arrRopes.Length) {
				Vector3 rp = arrRopes [hm - 3].localPosition;
				rp.y = -height;
				_lineRenderer.SetPosition (hm - 1, rp);
			} else {
				_lineRenderer.positionCount = hm - 1;
			}
			
			yield return null;
		}

		// Keeps the rope synced with the animated nodes until the dispenser animation ends.
		while (anim.isPlaying) {
			for (int i = 0; i < arrRopes.Length; i++) {
				_lineRenderer.SetPosition (i + 2, arrRopes [i].localPosition);
			}
			yield return null;
		}

		for (int i = 0; i < ObjectsToActivate.Length; i++) {
			ObjectsToActivate [i].SetActive (true);
		}

		anim.CrossFade ("RopeDispenserIdle2", 1f);

		// Re-enables Update so the rope keeps following the nodes.
		enabled = true;
	}

	/// <summary>
	/// Counts the leading nodes above depth -d and stops at the first deeper node, so the nodes
	/// have to be ordered from top to bottom.
	/// </summary>
	int HowMuchNotes (float d)
	{
		int count = 0;
		for (int i = 0; i < arrRopes.Length; i++) {
			if (d * -1 < arrRopes [i].localPosition.y)
				count++;
			else
				break;
		}
		return count;
	}

	/// <summary>
	/// Picks the wheel marker above Begin that is closest in x, starting from a 10 unit limit;
	/// marker 0 is the fallback.
	/// </summary>
	Vector3 GetPositionOnTheWheel ()
	{
		Vector3 startpoint = Begin.position;
		float distance = 10f;
		int index = 0;

		for (int i = 0; i < WheelPositions.Length; i++) {
			if (WheelPositions [i].position.y > startpoint.y) {
				float seconddistance = Mathf.Abs (WheelPositions [i].position.x - startpoint.x);
				if (seconddistance < distance) {
					distance = seconddistance;
					index = i;
				}
			}
		}
		
		Vector3 result = WheelPositions [index].position;
		// The result is relative to the dispenser, with x mirrored when the dispenser is flipped
		// by a negative x scale.
		result.y -= this.transSELF.position.y;
		if (transSELF.localScale.x > 0f) {
			result.x -= this.transSELF.position.x;
		} else {
			result.x = this.transSELF.position.x - result.x;
		}

		return result;
	}

}
