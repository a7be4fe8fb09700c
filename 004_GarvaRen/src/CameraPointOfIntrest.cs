/*
 * Describes a circular camera zone: Initialize caches a focus position, a centre and two radii
 * from three Transforms, and the query methods then test a 2D point against that circle and weigh
 * how deep inside it the point is. Initialize must run before any query, because the queries only
 * read the cached values and those start at zero.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Tools/Define the camera's point of intrest")]
public class CameraPointOfIntrest : MonoBehaviour {

    public float SizeOfCamera = 10;

    //public Transform
    public Transform TransFocus, TransOuter, TransInner;

    //private Vector3
    private Vector3 Focus, Outer;

    //private float
    private float OuterScale, InnerScale;

    //public Void
    public void Initialize() {
        Focus = TransFocus.position;
        Outer = TransOuter.position;
        // The radius is half the outer x scale, so an x scale of 10 gives 5; the inner x scale is
        // a fraction of that radius, so 0.4 gives an inner radius of 2.
        OuterScale = TransOuter.localScale.x * 0.5f;
        InnerScale = OuterScale * TransInner.localScale.x;
    }

    public Vector3 GetFocusPos() {
        return Focus;
    }

    public bool IsInRange(Vector2 p) {
        return Vector2.Distance(p, Outer) < OuterScale;
    }

    public bool IsInRange(Vector2 p, out float d) {
        d = Vector2.Distance(p, Outer);
        return d < OuterScale;
    }

    public float GetInfluence(Vector2 p) {
        float d = Vector2.Distance(p, Outer);
        if (d < InnerScale) {
            return 1;
        }
        // Influence falls linearly from 1 at the inner radius to 0 at the outer one: with radii 2
        // and 5 and d = 3.5, (3.5 - 2) / 3 = 0.5, minus 1 is -0.5, negated gives 0.5; past the
        // outer radius the result drops below 0.
        d -= InnerScale;
        d /= (OuterScale - InnerScale);
        d--;
        d *= -1;
        return d;
    }

    //Gizmos
    private void OnDrawGizmos() {
        if (TransFocus) {
            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(TransFocus.position, new Vector3(Camera.main.aspect * (SizeOfCamera * 2), (SizeOfCamera * 2), 10));
        }
        if (TransOuter) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(TransOuter.position, TransOuter.localScale.x * 0.5f);
            if (TransInner) {
                float d = TransOuter.localScale.x * TransInner.localScale.x * 0.5f;
                Gizmos.color = new Color(1, 1, 0, 0.25f);
                Gizmos.DrawSphere(TransOuter.position, d);
                Gizmos.color = new Color(1, 1, 0, 0.75f);
                Gizmos.DrawWireSphere(TransOuter.position, d);
            }
        }
    }

}
