using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CarAlarm : MonoBehaviour {
	public MeshRenderer CarLights;
	private bool _IsAlreadyBeenActived;
	
	public enum AlarmType  {
		Alarm_01, Alarm_02, Alarm_03
	}
	
	public AlarmType TypeOfAlarm;
	public AudioSource AlarmSound;
	
	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name="other">Other.</param>
	void OnTriggerEnter(Collider other) {
		// The alarm can fire only once per car, and each touch rolls the dice again until it does.
		if (!_IsAlreadyBeenActived && GoesOff(other)) {
			TriggerTheAlarm();
		}
	}
	
	public void TriggerTheAlarm () {
		StartCoroutine(Alarm());
	}
	
	/// <summary>
	/// Alarm this instance.
	/// </summary>
	IEnumerator Alarm () {
		// Set before the first yield so further touches during the alarm cannot start a second
		// one.
		_IsAlreadyBeenActived = true;
		int max = 15;
		float lightson = 0.5f;
		float lightsof = 0.5f;
		
		if(TypeOfAlarm.Equals(AlarmType.Alarm_02)){
			// Flash timings per type; Alarm_01 lasts 15 × 1.0 = 15 s, Alarm_02 13 × 1.05 = 13.65
			// s, Alarm_03 22 × 0.6 = 13.2 s, plus 0.1 s.
			max = 13;
			lightson = 0.525f;
			lightsof = 0.525f;
		}
		else if(TypeOfAlarm.Equals(AlarmType.Alarm_03)){
			max = 22;
			lightson = 0.4f;
			lightsof = 0.2f;
		}
		
		AlarmSound.Play();
		yield return new WaitForSeconds(.1f);
		
		for(int i = 0; i < max; i++){
			CarLights.enabled = true;
			yield return new WaitForSeconds(lightson);
			CarLights.enabled = false;
			yield return new WaitForSeconds(lightsof);
		}
	}
	
	/// <summary>
	/// Decides at random whether the alarm goes off for the character that touched the car.
	/// </summary>
	/// <returns><c>true</c>, if the alarm goes off, <c>false</c> otherwise.</returns>
	/// <param name="other">Other.</param>
	private bool GoesOff (Collider other) {
		// SetUp
		CharacterControl cc = other.GetComponent<CharacterControl>();
		
		if (cc) {
			// Chance per touch: Husk 2 %, Spooner 5 %, any other character 7.5 %.
			float mine = Random.Range(0f, 1f);
			if (cc.Name.Equals(CharacterControl.NameChar.Husk)) {
				return mine < 0.02f;
			}
			else if (cc.Name.Equals(CharacterControl.NameChar.Spooner)) {
				return mine < 0.05f;
			}
			else {
				return mine < 0.075f;
			}
		}
		
		return false;
	}
}
