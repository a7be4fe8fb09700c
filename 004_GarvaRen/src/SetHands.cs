/*
 * While the character is free, meaning input allowed, no special action and not airborne, a ray
 * along DirCheck.forward looks for LayerToCheck within MaxDistance. A hit raises the hands and
 * pushes the character back until the gap reaches MaxDistance. The box trigger, stretched to
 * MaxDistance, wakes the component, which disables itself once the ray misses or the character is
 * busy.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Character/Set Hands")]
public class SetHands : MonoBehaviour {

	public CharacterControl charCTRL;
	public Transform DirCheck;
	public float MaxDistance = 1.5f;
	RaycastHit _hit;
	public BoxCollider BoxCol;
	public LayerMask LayerToCheck;

	void Start()
	{
		// The box spans from the local origin to MaxDistance along z, centred halfway.
		Vector3 size = BoxCol.size;
		size.z = MaxDistance;
		BoxCol.size = size;
		size = BoxCol.center;
		size.z = MaxDistance / 2f;
		BoxCol.center = size;
	}

	void Update () 
	{
		if (charCTRL.IsThereInput() && !charCTRL.animCTRL.GetBool ("Special") && !charCTRL.animCTRL.GetBool ("OnAir")) {
			if (Physics.Raycast (new Ray (DirCheck.position, DirCheck.forward), out _hit, MaxDistance, LayerToCheck)) {
				float dist = _hit.distance;
				// A hit at 1.0 with MaxDistance 1.5 pushes 0.5 against forward.
				dist = MaxDistance - dist;
				if(dist > 0f) 
				{
					charCTRL.PutUpHands (true);
                    charCTRL.OffsetCharacter (DirCheck.forward*-dist);	
				}
				else {
					charCTRL.PutUpHands (false);
				}
			} else {
				charCTRL.PutUpHands (false);
				enabled = false;
            }
		} else {
			charCTRL.PutUpHands (false);
			enabled = false;
		}
	}

	void OnTriggerEnter(Collider col)
	{
        if (!charCTRL.animCTRL.GetBool("Special") && charCTRL.IsThereInput() && !charCTRL.animCTRL.GetBool("OnAir"))
        {
            enabled = true;
		}
	}

	void OnTriggerStay(Collider col)
	{
        if (!charCTRL.animCTRL.GetBool("Special") && charCTRL.IsThereInput() && !charCTRL.animCTRL.GetBool("OnAir"))
        {
            enabled = true;
		}
	}

	void OnTriggerExit(Collider col)
	{
		charCTRL.PutUpHands (false);
		enabled = false;
	}

	/// <summary>
	/// Lowers the hands on every disable.
	/// </summary>
	void OnDisable()
	{
		charCTRL.PutUpHands (false);
		enabled = false;
	}
}
