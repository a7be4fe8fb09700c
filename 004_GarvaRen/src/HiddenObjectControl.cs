/*
 * A one-time collectable: if its number is already unlocked at start it hides its diamond and
 * trigger, otherwise the first trigger contact hides them, plays a sound, records the unlock and
 * takes the first character's hands away for one second.
 */
using UnityEngine;
using System;
using System.Collections;

using GarvaRen;

[AddComponentMenu("GarvaRen/Object/Hidden Object")]
public class HiddenObjectControl : MonoBehaviour {
    public GameObject Diamond;
    public AudioSource audioDiamond;
    public int HiddenItemNR;

    void Start() {
		if(ControlCenter.gamificationCTRL.CollectablesCTRL.IsHiddenObjectUnlocked(HiddenItemNR))
		{
			GetComponent<SphereCollider>().enabled = false;
			Diamond.SetActive(false);
			return;
		}
    }

    void OnTriggerEnter(Collider col) {
	// Disabling the trigger first stops later contacts from collecting it again.
	GetComponent<SphereCollider> ().enabled = false;
	Diamond.SetActive(false);
	audioDiamond.Play();

	// Achievement numbers are one higher than the item number, so item 0 unlocks achievement 1.
	ControlCenter.gamificationCTRL.UnlockAchievement (HiddenItemNR + 1);
	ControlCenter.gamificationCTRL.CollectablesCTRL.HiddenObjectUnlocked (HiddenItemNR);

	StartCoroutine(DisableHands());
	}
	#region private void's
	IEnumerator DisableHands()
	{
		ControlCenter.gameCTRL.arrayCharacters[0].HandCTRL.gameObject.SetActive(false);
		ControlCenter.gameCTRL.arrayCharacters[0].PutUpHands(false);
		yield return new WaitForSeconds(1f);
		ControlCenter.gameCTRL.arrayCharacters[0].PutUpHands(false);
		ControlCenter.gameCTRL.arrayCharacters[0].HandCTRL.gameObject.SetActive(true);
	}
	#endregion
}
