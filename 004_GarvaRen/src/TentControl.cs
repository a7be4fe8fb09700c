/*
 * Tent's version of the character control: it maps stick input onto animator parameters and looks
 * for actions the same way, but action 1 only lets go of a tree and action 2 prefers objects over
 * combos. While input is locked and something is held, action 2 instead casts a ray upward for the
 * held object. Zone handling covers Default, Tree and LetGo only, and every other zone is just
 * stored.
 */
using UnityEngine;


[AddComponentMenu("GarvaRen/Character/Tent Control")]
public class TentControl : CharacterControl {

	#region Input Management

	public override void InputMoveVertical (float v){
		if(!bCanInput){return;}
		
		fSpeedV = v;
		if(!Mathf.Approximately(v,0f)){
			if(!animCTRL.GetBool("Special") || animCTRL.GetInteger("SpecialType")<=50){
				if(animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("climbing") && animCTRL.GetNextAnimatorStateInfo(0).IsTag("climbing")){
					CheckForActions((int)Mathf.Sign(v));
				}
				else if(Mathf.Abs(v)>0.7f){CheckForActions((int)Mathf.Sign(v));}
			}
		}
		animCTRL.SetFloat("SpecialMultiV", Mathf.Abs(v)>= 0.2f?1:0);
		// Mathf.Sign(0) is 1, so with no input Climbing becomes -1.
		animCTRL.SetFloat("Climbing", Mathf.Sign(v) * -1f);
	}
	public override void InputMoveHorizontal(float v){
		if(!bCanInput){return;}
		fSpeed = v;
		animCTRL.SetFloat("Speed",Mathf.Abs(v));
		if(!animCTRL.GetBool("MoveV") && !Mathf.Approximately(v,0f)){SetDirection(v);}
		animCTRL.SetFloat("SpecialMultiH", Mathf.Abs(v)>= 0.2f?1:0);
	}
	
	public override void InputAction1 (){
		if(!bCanInput){return;}
		
		// Only a tree is released here; no jump exists for this character.
		if(zoneState == ZoneControl.Zone.Tree){
			animCTRL.SetBool("Special",false);
			animCTRL.SetInteger("SpecialType", 34);
			Vector3 p = transSELF.position;
			p.z = 0f;
			transSELF.position = p;
		}
	}
	
	public override void InputAction2(){
		// While input is locked, the button acts on the held object, if any, and on nothing else.
		if(!bCanInput){
			if(bHoldingSomething){CheckForHoldingObject();}
			return;
		}
		// Objects within 1.25 come first; combos are tried only if no object was used.
		if(!CheckForObjects(1.25f)){CheckForCombos(-1);}
	}

	#endregion


	#region Zone
	// DEFAULT,WALK,CRAWL,BRIDGE,ROPE,TREE,LetGo
	
	
	public override void SetZone(ZoneControl.Zone z){
		if(z==zoneState){return;}
		
		switch(z){
		case ZoneControl.Zone.Default:
			animCTRL.SetInteger("RunType",0);
			// Leaving a rope or tree for Default always releases, whatever the climbing direction.
			if(zoneState == ZoneControl.Zone.Rope || zoneState == ZoneControl.Zone.Tree){
				animCTRL.SetBool("Special",false);
				animCTRL.SetInteger("SpecialType", 34);
			}
			charCTRL.height = 1.45f;
			charCTRL.center = new Vector3(0f, 0.8f, 0f);
			Vector3 p = transSELF.position; p.z = 0f; transSELF.position = p;
			break;
		case ZoneControl.Zone.Tree:
			// The tree is caught only in the air, with SpecialType not 31 and no vertical move
			// under way.
			if(animCTRL.GetBool("OnAir") && animCTRL.GetInteger("SpecialType")!=31 && !animCTRL.GetBool("MoveV")){
				CheckForActions(-1, 3.06f); 
			}
			break;
		case ZoneControl.Zone.LetGo:
			if(zoneState == ZoneControl.Zone.Rope){
				animCTRL.SetBool("Special",false);
				animCTRL.SetInteger("SpecialType", 34);
			}
			break;
		default:break;
		}
		zoneState=z;
	}
	#endregion
	

	protected override void EnableParticle(bool b){
		var em1 = arrParticles[0].emission;
		// The bool overload switches both systems together; the array overload sets each one from
		// its own entry.
		em1.rateOverDistanceMultiplier = b?30:0;
		var em2 = arrParticles[1].emission;
		em2.rateOverDistanceMultiplier = b?1.5f:0f;
	}

	protected override void EnableParticle(bool[] arr){
		ParticleSystem.EmissionModule em1 = arrParticles[0].emission;
		em1.rateOverDistanceMultiplier = arr[0]?30:0;
		var em2 = arrParticles[1].emission;
		em2.rateOverDistanceMultiplier = arr[1]?1.5f:0f;
	}

	void CheckForHoldingObject (){

		RaycastHit hit;
		// Casts up to 3.6 units from 0.3 above the position. Only a layer-16 hit is used, and it
		// acts in the facing direction when CheckIfPossible allows.
		if(Physics.Raycast(transSELF.position + new Vector3(0,0.3f,0),Vector3.up,out hit, 3.6f , (int)objectMask )){
			if(hit.collider.gameObject.layer.Equals(16)){
				ObjectControl obj = hit.transform.GetComponent<ObjectControl>();
				if(obj.CheckIfPossible(this,iDirectionLookAt)){
					obj.PerformAction(this,iDirectionLookAt);
				}
			}
		}
	}
}
