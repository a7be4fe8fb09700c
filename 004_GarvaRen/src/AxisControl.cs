using UnityEngine;

//Axis control for when the control is neither continue, nor pressing buttons. like XBOX triggers
[AddComponentMenu("GarvaRen/Input/Tools/Axis Control")]
public class AxisControl {
    //fmax and fmin float:
    private static float fMaxTimeReset = .25f;
    private static float fMaxTimeMin = .03f;

    //fTime float, fMaxTime float
    private float fTime;
    private float fMaxTime = .25f;

    //Axis State (above or below)
    private int iAxisState = -1;

    //Bool, is negative value?
    private bool bNegative;

    /// <summary>
    /// Hysteresis: a press starts above fMax (0.5) and only ends below fMin (0.1), so a value
    /// hovering between them neither repeats a press nor releases it.
    /// </summary>
    private float fMin = .1f, fMax = .5f;

    //adding string
    private string sInput = "";

    //if button is held, Axis repeats itself.
    private bool bContinue = true;

    //Constructor
    public AxisControl(string i, bool nega = false, bool constant = true) {
        sInput = i;
        bNegative = nega;
        if (nega) {
            // For a negative axis both thresholds flip sign, so below -0.5 presses and above -0.1
            // releases.
            fMin *= -1;
            fMax *= -1;
        }
        bContinue = constant;
    }

    //Detect if input is done
    public bool CheckUp() {
        //when positive is on
        if (!bNegative) {
            //if input bigger the fmax && not already then fmax
            if (Input.GetAxis(sInput) > fMax && iAxisState == -1) {
                // The first crossing fires at once; repeats then start only after the held delay.
                iAxisState = 1;
                return true;
            }
            //When fMax and Axis is 1 still and is constatn
            else if (Input.GetAxis(sInput) > fMax && iAxisState == 1 && bContinue) {
                fTime += Time.deltaTime;

                //And the time is bigger then fMaxTime
                if (fTime > fMaxTime) {
                    // Subtracting keeps the leftover time instead of zeroing it, so repeats stay
                    // steady whatever the frame rate.
                    fTime -= fMaxTime;

                    //and fMaotime is still the original, the make it Min.
                    if (fMaxTime == fMaxTimeReset) {
                        // The first repeat waits 0.25 s; later repeats come every 0.03 s until
                        // release.
                        fMaxTime = fMaxTimeMin;
                    }

                    return true;
                }
                return false;
            }
            //When the input is smaller then the Min value, and Axis is 1
            else if (Input.GetAxis(sInput) < fMin && iAxisState == 1) {
                // A release resets the delay so the next hold waits the full 0.25 s again.
                fMaxTime = fMaxTimeReset;
                fTime = 0;
                iAxisState = -1;
                return false;
            }
        }
        //same as with negatvie
        else {
            if (Input.GetAxis(sInput) < fMax && iAxisState == -1) {
                iAxisState = 1;
                return true;
            }
            else if (Input.GetAxis(sInput) < fMax && iAxisState == 1 && bContinue) {
                fTime += Time.deltaTime;
                if (fTime > fMaxTime) {
                    fTime -= fMaxTime;
                    if (fMaxTime == fMaxTimeReset) {
                        fMaxTime = fMaxTimeMin;
                    }
                    return true;
                }
                return false;
            }
            else if (Input.GetAxis(sInput) > fMin && iAxisState == 1) {
                fMaxTime = fMaxTimeReset;
                fTime = 0;
                iAxisState = -1;
                return false;
            }
        }
        return false;
    }
}
