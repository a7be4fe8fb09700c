/*
 * Active only once the hidden scene is unlocked: it blinks the car lights and lets Husk take the
 * shroom to start the secret level. _alreadyUsed is static, so after one pickup any instance that
 * starts later begins with its shroom and trigger off.
 */
using UnityEngine;
using System;
using System.Collections;

using GarvaRen;

public class ShroomsControl : MonoBehaviour
{
	public GameObject Shroom;
	private static bool _alreadyUsed=false;

	public MeshRenderer CarLights;

	void Start()
	{
		if(ControlCenter.gamificationCTRL.HiddenSceneIsUnlocked())
		{
			if(_alreadyUsed)
			{
				Shroom.SetActive(false);
				GetComponent<BoxCollider>().enabled = false;
			}
			
			// The lights blink every 0.25 s, even when the shroom is already used.
			StartCoroutine(Alarm());
		}
		else
		{
			this.gameObject.SetActive(false);
        }
	}

    void OnTriggerEnter (Collider col)
    {
        CharacterControl c = col.GetComponent <CharacterControl> ();
        if (c && c.Name.Equals(CharacterControl.NameChar.Husk))
        {
			_alreadyUsed=true;
            Shroom.SetActive (false);
            GetComponent<BoxCollider> ().enabled=false;
			
            ControlCenter.SetSecretLevel();
        }
    }

	IEnumerator Alarm()
	{
		while(true)
		{
			CarLights.enabled=true;
			yield return new WaitForSeconds(0.25f);
			
			CarLights.enabled=false;
			yield return new WaitForSeconds(0.25f);
		}
	}
}
