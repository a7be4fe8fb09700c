using UnityEngine;

//Continue Control, Constant, or String Control.
[AddComponentMenu("GarvaRen/Input/Tools/Axis Continue Control")]
public class AxisContinueControl {
    //dead zone
    private static float fDead = .2f;
    /// <summary>
    /// Values strictly between -0.2 and 0.2 count as zero; the bounds themselves pass through.
    /// </summary>
    private static Vector2 vDead = new Vector2(-fDead, fDead);

    //adding string
    private string sInput = "";

    //Constructor.
    public AxisContinueControl(string i) {
        sInput = i;
    }

    //float
    public float GetValue() {
        // The name must be an axis defined in the Input Manager, or Unity throws.
        float fValue = Input.GetAxis(sInput);

        //if value is inside the dead zone
        if (fValue > vDead.x && fValue < vDead.y) {
            //return nothing
            return 0;
        }
        //return value
        else {
            return fValue;
        }
    }
}
