/*
 * Pushes every character except Tent that stays in the trigger away from the barrel, 5 units per
 * physics call.
 */
using UnityEngine;

using GarvaRen;

[AddComponentMenu("GarvaRen/Object/Static/Toxic Barrel Control")]
public class ToxicBarrelControl : MonoBehaviour
{
	public Transform TransSELF;

	void OnTriggerStay (Collider col)
	{
		CharacterControl c = col.GetComponent(typeof(CharacterControl)) as CharacterControl;
		if(c && !c.Name.Equals(CharacterControl.NameChar.Tent))
			c.PushCharacter(GetDir(c.transSELF.position.x) * 5f);
	}

    /// <summary>
    /// Right when x is greater than the barrel's, left otherwise, including when exactly level.
    /// </summary>
    public Vector3 GetDir(float x)
    {
        if (x > TransSELF.position.x)
            return Vector3.right;
        return Vector3.left;
    }
}
