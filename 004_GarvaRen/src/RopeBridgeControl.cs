/*
 * Builds a sagging rope bridge of iPoints collider segments between transSTART and transEND, draws
 * it with a LineRenderer and bends it under whatever is inside its trigger. CreateBridge spawns
 * the points and sizes the trigger box. While a body stays inside, OnTriggerStay moves the curve's
 * second key to that body, and UpdateLineRenderer eases every point toward the curve. Children
 * named with "Li" are reparented to the nearest point so they follow the rope.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Object/Dynamic/Rope Bridge Control")]
public class RopeBridgeControl : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public Transform transSTART;
    public Transform transEND;

    public int iPoints = 20;
    public float fDepth = 0.5f;
    /// <summary>
    /// Holds the inspector sag depth; enter and exit restore fDepth from it.
    /// </summary>
    float DepthBackup;
    float fDistance;

    public AnimationCurve ropeCurve;

    public GameObject objCollider;

    Transform[] arrBridge;

    bool isOnBridge=false;

    // Use this for initialization
    void Start()
    {
        // CreateBridge reads fDepth before the backup is taken.
        CreateBridge();
        DepthBackup = fDepth;
    }

    // Update is called once per frame
    void Update()
    {
        // While something is on the bridge, only OnTriggerStay updates the shape.
        if(!isOnBridge)
            UpdateLineRenderer();
    }

	void OnTriggerEnter(Collider col)
	{
		fDepth = DepthBackup;
		isOnBridge=true;
	}

	void OnTriggerStay(Collider col)
	{
		isOnBridge=true;

		// The body's fraction along the span, from x distance to transSTART over the full 3D
		// length, clamped to 0–1; the local fDepth below is the key's value, not the field.
		float fStep = col.transform.position.x - transSTART.position.x;
		fStep = Mathf.Clamp01(fStep/fDistance);

		float fDepth = 1f;
		float fStepThreshold = 0.3f;
		// Key depth ramps near the ends: in the first 30% it is step/0.3 × 2, so 0.1 gives 0.667
		// and 0.15 on gives 1; at the far end 0.9 gives |0.2/0.3 − 1| × 2 = 0.667.
		if(fStep < fStepThreshold)
		{
			fDepth = Mathf.Clamp01(fStep/fStepThreshold * 2f);
		}
		else if(fStep > 1f - fStepThreshold)
		{
			fStep -= (1f - fStepThreshold);
			fDepth = Mathf.Clamp01(Mathf.Abs(fStep/fStepThreshold -1f)* 2f);

			// Undoes the shift so the key goes at the body's real position.
			fStep += (1f - fStepThreshold);
		}

		// Needs ropeCurve to have at least two keys; key 1 marks where and how deep the rope dips.
		ropeCurve.MoveKey(1,new Keyframe(fStep,fDepth));

		UpdateLineRenderer();
	}

	void OnTriggerExit(Collider col)
	{
		fDepth = DepthBackup;

		// Puts the dip back at the centre with full depth.
		ropeCurve.MoveKey(1,new Keyframe(0.5f,1f));
		
		UpdateLineRenderer();

		isOnBridge=false;
	}

    public void CreateBridge()
    {
		// Removes earlier "Po" points, first moving their children up to this object so the liana
		// children are reassigned.
		DestroyChildren();

        arrBridge = new Transform[iPoints];

        fDistance = Vector3.Distance(transSTART.position, transEND.position);
        // Needs at least two points; 10 units with 20 points gives 10/19 ≈ 0.526 per segment,
        // scaled by 1.1 below so neighbours overlap.
        float fSize = fDistance / (iPoints - 1);

        for (int i = 0; i < iPoints; i++)
        {
            GameObject go = Instantiate(objCollider) as GameObject;
            go.name = "Point_" + i.ToString();
            go.SetActive(true);
            arrBridge[i] = go.transform;	

            arrBridge[i].parent = transform;

            float fStep = (float)i / (iPoints-1);
            arrBridge[i].position = Vector3.Lerp(transSTART.position, transEND.position, fStep);
            arrBridge[i].localScale = new Vector3(fSize * 1.1f, 1, 5f);
        }

        lineRenderer.positionCount = iPoints;

        for (int i = 0; i < iPoints; i++)
        {
            Vector3 pos = arrBridge[i].position;
            float fStep = (float)i / (iPoints - 1);
            // Initial heights are set directly, without easing, from transSTART's y minus curve ×
            // depth.
            pos.y = transSTART.position.y - ropeCurve.Evaluate(fStep) * fDepth;
            lineRenderer.SetPosition(i, pos);
            arrBridge[i].position = pos;
        }

        BoxCollider col = GetComponent<BoxCollider>();
        // The trigger spans fDistance along local x from this object's origin and hangs fDepth
        // downward.
        col.size = new Vector3(fDistance, fDepth, 5f);
        col.center = new Vector3(fDistance / 2f, -fDepth / 2f, 0f);

        AssignLianas();
    }

    void UpdateLineRenderer()
    {
        for (int i = 0; i < iPoints; i++)
        {
            Vector3 pos = arrBridge[i].position;
            float fStep = (float)i / (iPoints - 1);
            pos.y = transSTART.position.y - ropeCurve.Evaluate(fStep) * fDepth;
			// Moves each point 2 × deltaTime of the way to its target per frame, about 3.3% at 60
			// fps, so the sag settles gradually.
			pos = Vector3.Lerp(lineRenderer.GetPosition(i),pos,Time.deltaTime * 2f);
            lineRenderer.SetPosition(i, pos);
            arrBridge[i].position = pos;
        }
    }

    public void DestroyChildren()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).name.StartsWith("Po"))
            {
                if (transform.GetChild(i).childCount > 0)
                {
                    for (int j = transform.GetChild(i).childCount - 1; j >= 0; j--)
                    {
                        transform.GetChild(i).GetChild(j).SetParent(transform, false);
                    }
                }
                // DestroyImmediate removes the points before this call adds new ones.
                DestroyImmediate(transform.GetChild(i).gameObject);
            }
        }
    }

    void AssignLianas()
    {
        // Collects the "Li" children first, because reparenting them changes the child list being
        // walked.
        System.Collections.Generic.List<Transform> list = new System.Collections.Generic.List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
            if (transform.GetChild(i).name.StartsWith("Li"))
                list.Add(transform.GetChild(i));

        for (int i = 0; i < list.Count; i++)
            AssignLiane(list[i]);
    }

    void AssignLiane(Transform t)
    {
        Vector3 pos = t.position;

        int iIndex = 0;
        float dist = float.PositiveInfinity;
        // Search stops at the first point that is further away; the nearest point gets the child,
        // the last one too.
        for (int i = 0; i < arrBridge.Length; i++)
        {
            float _dist = Vector3.Distance(arrBridge[i].position, pos);
            if (_dist < dist)
            {
                dist = _dist;
                iIndex = i;
            }
            else
            {
                t.SetParent(arrBridge[iIndex], true);
                return;
            }
        }
        t.SetParent(arrBridge[iIndex], true);
    }
}
