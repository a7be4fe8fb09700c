/*
 * Reports a death when any collider on layer 8 enters this trigger.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Character/Dead/Dead Trigger")]

public class DeadTrigger : MonoBehaviour {
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer.Equals(8))
            ControlCenter.gameCTRL.Dead() ;
    }
}
