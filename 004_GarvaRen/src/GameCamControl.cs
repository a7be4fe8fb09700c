/*
 * Moves an orthographic camera after a tracked character: it pulls the camera toward the nearest
 * in-range point of interest, blends the camera size toward that point's size, and clamps the
 * position inside rectLimit. Start finds and initializes every CameraPointOfIntrest in the scene
 * and places the camera at once, while Update eases position and size by frame-time factors. The
 * cached size field holds half the orthographic size and its width counterpart, and PosInLimit
 * reads it, so it is refreshed before each clamp. ShowEffect is a separate coroutine that animates
 * three image effects down to zero over two seconds.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;


[AddComponentMenu("GarvaRen/Game Controllers/Cam Control")]
public class GameCamControl : MonoBehaviour {
	public Transform transSELF;
	private Vector3 vOffSet = new Vector3(0,1f,0);
	public Camera cam;
	/// <summary>
	/// Placeholder only, since Start and Update overwrite it before any clamp.
	/// </summary>
	Vector2 size = new Vector2(160f/18f, 90f/18f);
	public Transform transCHAR;
	
	public CC_Kuwahara kuwaFX;
	public CC_Wiggle wiggleFX;
	public CC_AnalogTV distFX;
	
	public Rect rectLimit;
	public Transform transListener;
	
	/// <summary>
	/// Start replaces whatever the inspector held with a scene search, and GetClosestPointOfIntrest
	/// reorders it, which changes the indices GetClosestCamPointOfIntrest returns.
	/// </summary>
	public CameraPointOfIntrest[] PointOfIntrests;
	/// <summary>
	/// Phase of the vertical bob, advanced by frame time in Update.
	/// </summary>
	float _timeSin = 0f;

	public Material GrassMaterial;
	
	// INIT
	void Start () { 		
		// Find All POI Automatically
		PointOfIntrests = FindObjectsOfType(typeof(CameraPointOfIntrest)) as CameraPointOfIntrest[];
		
		for (int i=0; i<PointOfIntrests.Length; i++) {
			PointOfIntrests[i].Initialize();
		}
		
		// SetUp
		Vector3 pos = transCHAR.position;
		float fSize = cam.orthographicSize;
		
		// Focus pour commencer
		int indexClosePOI = GetClosestCamPointOfIntrest(pos);
		
		// A result of -1 means no point is in range, so the character position and the current
		// size stand.
		if(indexClosePOI>=0){
			
			float influenceTmp = PointOfIntrests[indexClosePOI].GetInfluence(pos);
			pos = Vector3.Lerp(pos,PointOfIntrests[indexClosePOI].GetFocusPos(),influenceTmp);
			// At start the point's size is taken whole, where Update only blends toward it by the
			// influence.
			fSize = PointOfIntrests[indexClosePOI].SizeOfCamera;
		}
		
		// Get le max Size
		size.y = cam.orthographicSize / 2;
		size.x = size.y * cam.aspect;
		cam.orthographicSize = fSize;
		Vector3 toPlace = PosInLimit(pos + vOffSet);
		toPlace.z = transSELF.position.z;
		transSELF.position = toPlace;
		
	}
	
	void Update () {
		
		// With no character nothing moves, and the grass shader is not updated either.
		if(!transCHAR){
			return;
		}
		
		Vector3 pos = transCHAR.position;
		float fSize = cam.orthographicSize;
		int indexClosePOI = GetClosestCamPointOfIntrest(pos);

		if(indexClosePOI>=0){
			
			float influenceTmp = PointOfIntrests[indexClosePOI].GetInfluence(pos);
			pos = Vector3.Lerp(pos,PointOfIntrests[indexClosePOI].GetFocusPos(),influenceTmp);
			// Example: current size 5, point size 9 and influence 0.5 give a target of 7.
			fSize = Mathf.Lerp(fSize, PointOfIntrests[indexClosePOI].SizeOfCamera, influenceTmp);
		}
		
		// Get Size
		size.y = cam.orthographicSize / 2;
		size.x = size.y * cam.aspect;
		
		// Process
		cam.orthographicSize = Mathf.Lerp(cam.orthographicSize,fSize,0.5f * Time.deltaTime);
		// Vector2.Lerp drops z, so the depth is restored below. In a lift the camera eases
		// straight toward the character, with neither offset nor limits.
		Vector3 vToGo = Vector2.Lerp(transSELF.position,PosInLimit(pos + vOffSet),1.25f*Time.deltaTime);
		if(ControlCenter.gameCTRL.IsInLift()){
			vToGo = Vector2.Lerp(transSELF.position,transCHAR.position,0.5f*Time.deltaTime);
		}
		vToGo.z = transSELF.position.z;
		
		// The next frame eases from this nudged position, so the sine nudges feed into the motion
		// instead of being removed.
		vToGo.y += Mathf.Sin(_timeSin)*Time.deltaTime*0.1f;
		transSELF.position = vToGo;
		
		_timeSin+= Time.deltaTime;

		// Gives the grass shader the character position under "_Pos".
		GrassMaterial.SetVector("_Pos",transCHAR.position);
	}
	
	public void SetCharacter (Transform trans) {
		transCHAR = trans;
	}

	/// <summary>
	/// Snaps without easing and keeps the camera depth, clamping with the size cached by the last
	/// Start or Update.
	/// </summary>
	public void SetPosition (Vector3 pos) {
		pos.z = transSELF.position.z;
		transSELF.position = PosInLimit(pos + vOffSet);
	}
	
	/// <summary>
	/// Pausing disables the component, which stops Update; a call with no argument pauses.
	/// </summary>
	public void SetPause (bool b=true) {
		enabled = !b;
	}
	
	public IEnumerator ShowEffect () {
		kuwaFX.enabled = true;
		wiggleFX.enabled = true;
		distFX.enabled = true;
		
		float maxTime = 2;
		float t = maxTime;
		while (t>0f) {
			// The radius steps down from 4 to 1 as t runs out.
			kuwaFX.radius = (int)(t/maxTime*3) + 1;
			wiggleFX.timer = t/maxTime*20;
			wiggleFX.scale = t/maxTime*50;
			distFX.cubicDistortion = t/maxTime * -2;
			t-= Time.deltaTime;
			yield return null;
		}
		
		// Values are zeroed and one frame passes before the effects are switched off.
		kuwaFX.radius = 0;
		wiggleFX.timer = 0;
		wiggleFX.scale = 0;
		distFX.cubicDistortion = 0;
		
		yield return null;
		kuwaFX.enabled = false;
		wiggleFX.enabled = false;
		distFX.enabled = false;
	}
	
	private Vector3 PosInLimit(Vector3 p){
		
		// Each side keeps a margin of twice size, which is the full orthographic size. Example:
		// rectLimit x from 0 to 100 with size.x 8 clamps x to 16..84.
		p.x = Mathf.Clamp(p.x, rectLimit.min.x + size.x * 2,rectLimit.max.x - size.x * 2);
		p.y = Mathf.Clamp(p.y, rectLimit.min.y + size.y * 2,rectLimit.max.y - size.y *2);
		
		return p;
	}
	
	// RETURNS INDEX OF POI.
	public int GetClosestCamPointOfIntrest (Vector3 c) {
		
		// Stays -1 when nothing is in range. The strict comparison keeps the earlier index on a
		// tie.
		int poIIndex = -1;
		float distToPOI = float.PositiveInfinity;
		float tmpDist = 0;
		
		for (int i = 0; i < PointOfIntrests.Length; i++) {
			if(PointOfIntrests[i].IsInRange(c, out tmpDist)){ // POI On
				if(tmpDist < distToPOI){
					distToPOI = tmpDist;
					poIIndex = i;
				}
			}
		}
		
		return poIIndex;
	}
	
	public bool GetClosestPointOfIntrest (Vector3 c) {
		if(PointOfIntrests.Length ==0){
			return false;
		}
		
		// Sorts the shared array by 2D distance to each focus position. Here "closest" is judged
		// by focus position, not by the distance IsInRange reports.
		PointOfIntrests = PointOfIntrests.OrderBy(poi=> Vector2.Distance(c, poi.GetFocusPos())).ToArray();
		
		return PointOfIntrests[0].IsInRange(c);
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(rectLimit.center,new Vector3(rectLimit.width, rectLimit.height,1));
		Gizmos.color = Color.blue;
		// Blue box: rectLimit shrunk by size.x per side horizontally and size.y vertically, using
		// the size last computed.
		Gizmos.DrawWireCube(rectLimit.center,new Vector3(rectLimit.width - size.x * 2, rectLimit.height - size.y * 2,1));
		
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transListener.position, 1);
	}
}
