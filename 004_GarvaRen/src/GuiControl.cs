/*
 * Drives a ring of character icons that turns around a pivot when the player steps to the next or
 * previous character, then passes the new index to the game controller. Each turn runs as a
 * coroutine that blocks input for half a second, shows the GUI camera, and each frame re-faces,
 * reorders and rescales the icons. While ControlCenter.hideUI is set, Update hides the GUI again
 * after five seconds.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// Modifie le Gui globale du jeux, comme le passage d'un Character à un autre, ou apparition de bouton en fonction d'une action disponible.
/// </summary>
[AddComponentMenu("GarvaRen/GUI/GUI GAME Control")]
public class GuiControl : InputSystem {
	
	#region On Character Switch
	public Transform transPivotCharacters;
	public RectTransform[] arrCharacterIcons;
	
	#endregion
	
	#region Input
	/// <summary>
	/// Icons from this index onward are hidden in Start. Next and Previous act only for 2 or 3.
	/// </summary>
	public int iPlayers = 3;
	int iCurrentPlayer = 0;
	/// <summary>
	/// False while a turn runs, so presses during it are dropped.
	/// </summary>
	bool bCanInput =true;
	
	#endregion
	
	#region Event on Switch
	public AudioSource AudioNext;
	public AudioSource AudioPrevious;
	#endregion
	
	#region Auto-Hide
	[Header("auto hide")]
	public Camera camGUI;
	float guiTime=0f;
	#endregion
	
	#region INITIALIZE
	void Start () {
		for(int i = iPlayers; i<arrCharacterIcons.Length ; i++){arrCharacterIcons[i].gameObject.SetActive(false);}
		LookAtCamera();
		PutIconInFront();
		SetScaleOfIcons();
	}
	
	#endregion
	
	#region UPDATE
	void Update () {
		if(ControlCenter.hideUI){
			guiTime+= Time.deltaTime;
			// Once Update is disabled, the count stops; ShowGUI resets it and turns both back on.
			if(guiTime>5f){enabled=false;camGUI.enabled=false;}
		}
	}
	
	void ShowGUI () {
		guiTime = 0f;enabled = true;camGUI.enabled=true;
	}
	#endregion
	
	
	#region UI Gestion
	
	/// <summary>
	/// Each icon looks toward -z, so it stays flat to the camera while the pivot turns.
	/// </summary>
	void LookAtCamera(){for (int i =0; i<arrCharacterIcons.Length; i++){arrCharacterIcons[i].LookAt(arrCharacterIcons[i].position+Vector3.back);}}
	
	void PutIconInFront () {
		int frontIcon = 0;
		for (int i =1; i<arrCharacterIcons.Length; i++){
			// The smallest z counts as nearest to the camera. Made last sibling, it draws on top,
			// and ties keep the earlier icon.
			if(arrCharacterIcons[i].position.z<arrCharacterIcons[frontIcon].position.z){
				frontIcon=i;
			}
		}
		arrCharacterIcons[frontIcon].SetAsLastSibling();
	}
	
	void SetScaleOfIcons () {
		for (int i =0; i<arrCharacterIcons.Length; i++){
			// Example: z 1.25 gives 1.25/4.25 ≈ 0.294, so a size of about 136.7; z 4.25 or more
			// gives 100.
			arrCharacterIcons[i].sizeDelta = Vector2.one * Mathf.Lerp(152f,100f,Mathf.Clamp(arrCharacterIcons[i].position.z,1.25f,4.25f)/4.25f);
		}
	}
	
	#endregion
	
	#region Character Switch

	IEnumerator RotateCharacterIcons (int rot) {
		bCanInput = false;
		ShowGUI();
		float time = 0.5f;
		iTween.RotateAdd(transPivotCharacters.gameObject,iTween.Hash("time",time,"y",rot));
		
		float t =0f;
		// Refreshes the icons for the same 0.5 s as the tween.
		while (t<=time) {
			LookAtCamera();
			PutIconInFront();
			SetScaleOfIcons();
			t+= Time.deltaTime;
			yield return null;
		}
		bCanInput = true;
	}
	
	public void Next () {
		if(!bCanInput){return;}
		
		if(iPlayers.Equals(2)){
			// With two players, moving to 1 turns by 240 and moving to 0 turns by 120.
			iCurrentPlayer=iCurrentPlayer.Equals(0)?1:0;
			StartCoroutine(RotateCharacterIcons(120 * (iCurrentPlayer + 1)));
		}
		else if(iPlayers.Equals(3)){
			// With three players, Next counts down and wraps from 0 to 2.
			iCurrentPlayer --;
			if(iCurrentPlayer<0){iCurrentPlayer =2;}
			StartCoroutine(RotateCharacterIcons(120));
		}
		else{return;}
		
		// Any other player count has already returned, so no switch and no sound.
		ControlCenter.gameCTRL.SwitchCharacter(iCurrentPlayer);
		AudioNext.Play();
	}
	
	public void Previous () {
		if(!bCanInput){return;}
		if(iPlayers.Equals(2)){
			iCurrentPlayer=iCurrentPlayer.Equals(0)?1:0;
			// -120 and 240 are the same turn modulo 360, so Next and Previous land on the same
			// ring pose.
			StartCoroutine(RotateCharacterIcons(iCurrentPlayer.Equals(0)?-240:-120));
		}
		else if(iPlayers.Equals(3)){
			iCurrentPlayer ++;
			if(iCurrentPlayer>2){iCurrentPlayer =0;}
			StartCoroutine(RotateCharacterIcons(-120));	
		}
		else{return;}
		
		ControlCenter.gameCTRL.SwitchCharacter(iCurrentPlayer);
		AudioPrevious.Play();
	}
	
	#endregion

	
}
