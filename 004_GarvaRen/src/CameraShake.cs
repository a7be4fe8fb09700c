using UnityEngine;


/// <summary>
/// Camera shake.
/// </summary>
[AddComponentMenu("GarvaRen/FX/Camera Shake")]
public class CameraShake : MonoBehaviour {
	/// <summary>
	/// Max shake time
	/// </summary>
	public float fTimeMAX = 10;
	/// <summary>
	/// Smothness
	/// </summary>
	public float fScale = 20f;
	/// <summary>
	/// curve that modifie the shake scale
	/// </summary>
	public AnimationCurve curveShakeScale;

	private float fTime =0f;

	private float _scale;
	private Vector3 vShakeOffset;
	public Vector3 vOriginalPos;
	public Transform transSelf;
	
	void OnEnable () {
		fTime = 0f;
		vShakeOffset = Vector3.zero;
		// Falls back to the game camera transform when none is assigned.
		if(transSelf==null){transSelf=ControlCenter.gameCTRL.camCTRL.transSELF;}
		vOriginalPos = transSelf.position;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		// The base position is re-read every frame less the last frame's offset, so the shake
		// offsets add onto whatever else moved the camera without piling up.
		vOriginalPos = transSelf.position - vShakeOffset;
		fTime+= Time.deltaTime;
		
		float t = fTime/fTimeMAX;
		float fScalePlus = curveShakeScale.Evaluate(t);
		
		// The offset scales with frame time; with _scale 20 at 60 fps each frame moves at most
		// 20/60 ≈ 0.33 units times the curve.
		Vector3 newPos = Time.deltaTime * Random.insideUnitSphere * _scale * fScalePlus;
		transSelf.position = vOriginalPos + newPos;
		vShakeOffset = newPos;
		
		// The curve is sampled over 0..1 of fTimeMAX; the shake stops itself once it passes 1.
		if(t>=1){enabled = false;}
	}
	/// <summary>
	/// Sets a multiplicator
	/// </summary>
	/// <param name="p">P.</param>
	public void SetScale (float p) {
		// fScale is applied only through this call; without it _scale stays 0 and no shake shows.
		_scale = fScale * p;
	}
}
