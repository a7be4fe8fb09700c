/*
 * While a character stays in the trigger, pushes it by 5 units per physics call, to the left, or
 * to the right when bRightSide is set.
 */
using UnityEngine;

using GarvaRen;

[AddComponentMenu("GarvaRen/Object/Dynamic/Plank Pusher")]
public class PlankPusher : MonoBehaviour
{
	public bool bRightSide;
	Vector3 Dir = Vector3.left;
	void Start()
	{
		if(bRightSide)
			Dir = Vector3.right;
	}

	void OnTriggerStay (Collider col)
	{
		CharacterControl c = col.GetComponent(typeof(CharacterControl)) as CharacterControl;
		if(c)
			c.PushCharacter(Dir * 5f);
	}
}
