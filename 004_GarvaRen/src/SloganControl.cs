/*
 * Runs a death sequence once: it fades the background in, plays a random death sound after 0.4 s,
 * shows a random slogan at 0.5 s, and reloads the level 2 s later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


[AddComponentMenu("GarvaRen/GUI/Slogan Control")]
public class SloganControl : MonoBehaviour {
	public Image bg;
	public GameObject[] slogans;
	int slogan;
	
	bool _alreadyDead;
	
	public AudioSource AudioSrc;
	public AudioClip[] DeathSounds;
	
	public void Dead () {
		if (!_alreadyDead) {
			StartCoroutine(DeadAnimation());
		}
	}

	IEnumerator DeadAnimation () {
		_alreadyDead = true;
		StartCoroutine(ShowBG());
		AudioSrc.clip = DeathSounds[Random.Range(0,DeathSounds.Length)];
		AudioSrc.PlayDelayed(0.4f);
		yield return new WaitForSeconds(0.5f);
		slogan = Random.Range(0,slogans.Length);
		slogans[slogan].SetActive(true);
		yield return new WaitForSeconds(2f);
		ControlCenter.ReloadLevelWithoutLoading();
	}

	IEnumerator ShowBG () {
		float t =0f;
		float m = 0.15f;
		Color c = bg.color;
		while(t< m){
			// Alpha goes from 0 to 1 over 0.15 s, and the final set makes the colour fully black.
			c.a = t/m;
			bg.color = c;
			t+=Time.deltaTime;
			yield return null;
		}
		bg.color = Color.black;
	}
	
}
