/*
 * Spooner's version of the character control: it maps stick and button input onto animator
 * parameters, looks for actions through the inherited checks, and reacts to zone changes with
 * animator states, collider size and depth moves. Action 1 tries a one-up action found by raycasts
 * before it jumps. A bridge zone pushes the character to z -3 for half a second, then calls
 * SetZone back to Default.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("GarvaRen/Character/Spooner Control")]
public class SpoonerControl : CharacterControl {

	#region Input Management

	public override void InputMoveVertical (float v){
		if(!bCanInput){return;}
		
		fSpeedV = v;
		// Actions are sought when no special move runs or its type is at most 50. While the
		// current and next states are both tagged climbing, any nonzero input counts; otherwise
		// only input past 0.7 does.
		if(!Mathf.Approximately(v,0f)){
			if(!animCTRL.GetBool("Special") || animCTRL.GetInteger("SpecialType")<=50){
				if(animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("climbing") && animCTRL.GetNextAnimatorStateInfo(0).IsTag("climbing")){
					CheckForActions((int)Mathf.Sign(v));
				}
				else if(Mathf.Abs(v)>0.7f){CheckForActions((int)Mathf.Sign(v));}
			}
		}
		animCTRL.SetFloat("SpecialMultiV", Mathf.Abs(v)>= 0.2f?1:0);
		// Inverted sign: pushing up (v > 0) sets Climbing to -1.
		if(Mathf.Approximately(v,0f)){animCTRL.SetFloat("Climbing",0f);}
		else{animCTRL.SetFloat("Climbing", Mathf.Sign(v) * -1f);}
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

		if(!animCTRL.GetBool("OnAir")){
			// This small downward velocity stays only when a one-up action returns early, because
			// the jump overwrites it.
			Velocity.y = -charCTRL.stepOffset * Time.fixedDeltaTime;
			if(CheckForOneUp(-1)){return;}
			animCTRL.SetBool("Special",true);
			animCTRL.SetInteger("SpecialType", 21);
			Velocity.y = JumpSpeed;
		}
		// Can run after the jump above, and then the release (type 34) replaces the jump type 21.
		if(zoneState == ZoneControl.Zone.Rope || zoneState == ZoneControl.Zone.Tree){
			animCTRL.SetBool("Special",false);
			animCTRL.SetInteger("SpecialType", 34);
			Vector3 p = transSELF.position;
			p.z = 0f;
			transSELF.position = p;
		}

	}
	
	public override void InputAction2(){
		if(!bCanInput){return;}
		// Combos come first; objects within 1.5 are tried only if no combo ran.
		if(!CheckForCombos(-1)){CheckForObjects(1.5f);}
	}

	#endregion


	#region Zone
	// DEFAULT,WALK,CRAWL,BRIDGE,ROPE,TREE,LetGo

	public override void SetZone(ZoneControl.Zone z){
		// A repeated zone is ignored. zoneState changes only after the switch, so each case
		// compares against the previous zone.
		if(z==zoneState){return;}
		
		switch(z){
		case ZoneControl.Zone.Default:
			animCTRL.SetInteger("RunType",0);
			if(zoneState == ZoneControl.Zone.Rope || zoneState == ZoneControl.Zone.Tree){
				// Releases only if Climbing is negative, which means the last vertical input was
				// upward.
				if(animCTRL.GetFloat("Climbing")<0f){
					animCTRL.SetBool("Special",false);
					animCTRL.SetInteger("SpecialType", 34);
				}
			}
			charCTRL.height = 1.45f;
			charCTRL.center = Vector3.up * 0.85f;

			Vector3 p = transSELF.position; p.z = 0f; transSELF.position = p;
			break;
		case ZoneControl.Zone.Rope:
			// The rope is caught only in the air and when SpecialType is not 31.
			if(animCTRL.GetBool("OnAir") && animCTRL.GetInteger("SpecialType")!=31){
				CheckForActions(-1,15.3f);
			}
			break;
		case ZoneControl.Zone.Tree:
			if(animCTRL.GetBool("OnAir") && animCTRL.GetInteger("SpecialType")!=31 && !animCTRL.GetBool("MoveV") && animCTRL.GetInteger("SpecialType")!=33){
				CheckForActions(-1, 3.06f); 
			}
			break;
		case ZoneControl.Zone.LetGo:
			if(zoneState == ZoneControl.Zone.Rope){
				animCTRL.SetBool("Special",false);
				animCTRL.SetInteger("SpecialType", 34);
			}
			break;
		case ZoneControl.Zone.Bridge:
			StartCoroutine(FallThroughBridge());
			break;
		default:break;
		}
		// Bridge is stored at once, so the coroutine's later SetZone(Default) passes the repeat
		// check.
		zoneState=z;
	}
	#endregion


	protected override void EnableParticle(bool b){
		var em1 = arrParticles[0].emission;
		// The first system emits 30 per distance unit and the second 1.5, or 0 when off.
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


	IEnumerator FallThroughBridge (){
		Vector3 p = transSELF.position;
		p.z = -3f;
		transSELF.position = p;

		yield return new WaitForSeconds(0.5f);

		p = transSELF.position; 
		p.z = 0f;
		transSELF.position = p;

		SetZone(ZoneControl.Zone.Default);
	}


	bool CheckForOneUp (int d, float distance=1.02f){
		// InputAction1 passes d = -1, so the order is up, forward, backward, down. The first ray
		// that finds a possible action wins.
		Vector3[] directions ={ Vector3.down*d,Vector3.right*iDirectionLookAt,Vector3.right*-iDirectionLookAt,Vector3.down*-d};
		
		for( int i =0;i < directions.Length; i++ ){
			RaycastHit hit;
			if(Physics.Raycast(transSELF.position + new Vector3(0,0.3f,0),directions[i],out hit, distance , (int)actionMask )){
				// Only layer 12 is handled. The first OneUpAction or OneUpUrbanAction on the
				// parent's TriggerControl that passes CheckIfPossible runs, and any other action
				// kind is skipped.
				if(hit.collider.gameObject.layer.Equals(12)){ // Trigger
					TriggerControl action = hit.collider.transform.parent.GetComponent<TriggerControl>();
					for (int a =0; a<action.arrTriggers.Length; a++) {
						if(action.arrTriggers[a].action is OneUpAction){
							if(action.arrTriggers[a].action.CheckIfPossible(this,d)){
								action.arrTriggers[a].action.PerformAction(this, action.arrTriggers[a].mirror);
								return true;
							}
						}else if(action.arrTriggers[a].action is OneUpUrbanAction){
							if(action.arrTriggers[a].action.CheckIfPossible(this,d)){
								action.arrTriggers[a].action.PerformAction(this, action.arrTriggers[a].mirror);
								return true;
							}
						}
					}
				}
			}		
		}
		return false;
	}

	public override Vector3 GetPlankPushPosition(){
		// Point 2.6 above the character's position.
		return transSELF.position + new Vector3(0,2.6f,0);
	}
}
