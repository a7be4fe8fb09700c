using UnityEngine;

[AddComponentMenu("GarvaRen/Tools/Create Wire")]
public class CreateWire : MonoBehaviour {

    public int iPoints = 20;
    public float fDepth = .5f;

    public LineRenderer lineRenderer;

    public Transform transSTART;
    public Transform transEND;
    public AnimationCurve WireCurve;

    //call this to rebuild the Wire
    public void BuildWire() {
        // Fills the LineRenderer with iPoints positions sagging between the two end transforms.
        UpdateLineRenderer(GeneratePositions());
    }

    //fills array with The Points
    private Vector3[] GeneratePositions() {
        // iPoints must be at least 2; with 1 the divisor below is zero and the only point gets a
        // NaN position.
        Vector3[] arr = new Vector3[iPoints];
        for (int i = 0; i < iPoints; i++) {
            //value between 0 and 1, 0 being the START point and 1 being the end point
            float y = (float) i / (iPoints - 1);

            //value of our point between Start and End
            arr[i] = Vector3.Lerp(transSTART.position, transEND.position, y);

            //change the YPOS of the point by the value in the Animationcurve
            arr[i].y -= WireCurve.Evaluate(y) * fDepth;
        }
        return arr;
    }

    //Build the Wire on the screen
    private void UpdateLineRenderer(Vector3[] arr) {
        lineRenderer.positionCount = arr.Length;
        for (int i = 0; i < arr.Length; i++) {
            lineRenderer.SetPosition(i, arr[i]);
        }
    }
}
