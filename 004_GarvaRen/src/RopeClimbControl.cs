/*
 * Draws a straight rope from transSTART to transEND and sways it sideways each frame with a sine
 * wave shaped by ropeCurve. arrPositionsBackup keeps the rest positions and arrPositions the
 * swayed ones. GetClosestJointToPos and GetClosestJointToPosX search the swayed ones to give a
 * climber a spot offset to one side.
 */
using UnityEngine;

using GarvaRen;

[AddComponentMenu("GarvaRen/Object/Dynamic/Rope Climb Control")]
public class RopeClimbControl : MonoBehaviour
{
	public LineRenderer lineRenderer;

	public int iPoints = 20;
	public float fSwingWidth = 1f;

	Vector3[] arrPositionsBackup;
	Vector3[] arrPositions;
	public Transform transSTART;
	public Transform transEND;

	public float fSpeed = 1f;
	float fTime;

	public AnimationCurve ropeCurve;
	
	public bool RightSide = true;

	// Use this for initialization
	void Start () 
	{
		// A random start phase puts separate ropes at different points of their swing.
		fTime = UnityEngine.Random.Range(0f,fSpeed);
		CreateRope();
	}

	// Update is called once per frame
	void Update () 
	{
		UpdateRope();
	}

	void UpdateRope()
	{
		fTime += Time.deltaTime * fSpeed;

		float fLocalPoints = (float)iPoints * 0.95f;

		float fDelta = 0f;

		// Walks from the transEND point back toward transSTART, with curve input 0 at the end.
		// With 20 points fLocalPoints is 19, so all 20 move and inputs reach 1; with 100 it is 95,
		// so only indices 4–99 move.
		for(float i = 0; i <= (int)fLocalPoints; i++)
		{
			// Every point uses the same sine phase; the curve and fSwingWidth set how far each one
			// shifts toward -x.
			fDelta = ropeCurve.Evaluate(i/fLocalPoints) * fSwingWidth * Mathf.Sin(fTime);
			int iWord = iPoints - 1 - (int)i;
			arrPositions[iWord] = arrPositionsBackup[iWord] + Vector3.left*fDelta;
			lineRenderer.SetPosition(iWord,arrPositions[iWord]);
		}
	}

	public void CreateRope()
	{
		lineRenderer.positionCount = iPoints;
		
		arrPositionsBackup = new Vector3[iPoints];
		arrPositions = new Vector3[iPoints];
		
		for(int i = 0; i < iPoints; i++)
		{
			// Needs at least two points, or this divides by zero.
			float fStep = (float)i / (iPoints - 1);
			
			arrPositionsBackup[i] = Vector3.Lerp(transSTART.position,transEND.position,fStep);
			arrPositions[i] = Vector3.Lerp(transSTART.position,transEND.position,fStep);
			
			lineRenderer.SetPosition(i,arrPositionsBackup[i]);
		}
	}

	public Vector3 GetClosestJointToPos(Vector3 pos)
	{
		float fDist = float.PositiveInfinity;
		Vector3 vResult = Vector3.zero;
		
		for(int i = 0; i < iPoints; i++)
		{
			float f = (arrPositions[i] - pos).magnitude;

			if(f < fDist)
			{
				fDist = f;
				vResult = arrPositions[i];
			}
		}

		// Returns the nearest swayed point, shifted 0.4 right or left according to RightSide.
		return vResult + new Vector3(RightSide ? 0.4f : -0.4f,0f,0f);
	}

	public float GetClosestJointToPosX(Vector3 pos)
	{
		float fDist = float.PositiveInfinity;
		float fX=0f;
		
		for(int i = 0; i < iPoints; i++)
		{
			float f = (arrPositions[i] - pos).magnitude;
			
			if(f < fDist)
			{
				fDist = f;
				fX = arrPositions[i].x;
			}
		}
		
		// Only the x value, with an offset of 0.3 in Jungle mode and 0.45 otherwise.
		if(ControlCenter.gameCTRL.SettingMode.Equals(GameControl.Mode.Jungle))
			return fX + (RightSide ? 0.3f : -0.3f);
		return fX + (RightSide ? 0.45f : -0.45f);
	}
}
