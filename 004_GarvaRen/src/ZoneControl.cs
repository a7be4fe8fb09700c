using UnityEngine;

/// <summary>
/// This script is the one that correspond to Zones - when a zone is entered it change some parameters for the Character
/// </summary>
[AddComponentMenu("GarvaRen/Character/Zone")]
public class ZoneControl : MonoBehaviour {

	public enum Zone {Default,Walk,Crawl,Bridge,Rope,Tree,LetGo,Pool}

	public Zone kindOfZone;
	public bool bResetToDefaultOnExit;

	/// <summary>
	/// Colliders without CharacterControl are ignored in SetZone.
	/// </summary>
	void OnTriggerEnter (Collider col){ SetZone(col.GetComponent<CharacterControl>()); }

	void OnTriggerExit (Collider col){
		// Only zones flagged for reset return the character to Default on exit; others keep their
		// zone until another is entered.
		if(bResetToDefaultOnExit){ 
			SetZone(col.GetComponent<CharacterControl>(),Zone.Default); 
		}
	}
	
	void SetZone (CharacterControl c){ SetZone(c, kindOfZone); }
	
	void SetZone (CharacterControl c, Zone zone){
		if(c){ c.SetZone(zone); }		
	}

}
