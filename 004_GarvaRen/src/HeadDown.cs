/*
 * Sets the Animator's "HeadDown" flag on a Spooner while it is inside this trigger and clears it
 * on exit; other colliders are ignored.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Character/Move head down")]
public class HeadDown : MonoBehaviour {
    void OnTriggerEnter(Collider col)
    {
        CharacterControl C = col.GetComponent<CharacterControl>();
        if (C && C.Name.Equals(CharacterControl.NameChar.Spooner))
            C.animCTRL.SetBool("HeadDown", true);
    }

    void OnTriggerExit(Collider col)
    {
        CharacterControl C = col.GetComponent<CharacterControl>();
        if (C && C.Name.Equals(CharacterControl.NameChar.Spooner))
            C.animCTRL.SetBool("HeadDown", false);
    }
}
