/*
 * Reports a death for a layer 8 collider with a CharacterControl that is not Tent; Tent and
 * colliders without the component pass.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Character/Dead/Nuclear Trigger")]

public class NuclearTrigger : MonoBehaviour {
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer.Equals(8))
        {
            CharacterControl C = col.GetComponent<CharacterControl>();
            if(C && !C.Name.Equals(CharacterControl.NameChar.Tent))
                ControlCenter.gameCTRL.Dead();
        }
    }
}
