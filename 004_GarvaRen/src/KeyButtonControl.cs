using UnityEngine;

[AddComponentMenu("GarvaRen/Input/Tools/Key Button Control")]
public class KeyButtonControl {
    //adding string
    private string keyCode;

    //fmax and fmin float:
    private static float fMaxTimeReset = .25f;
    private static float fMaxTimeMin = .03f;

    //when the input is done:
    private bool bContinuos;

    //ftime f max time
    private float fTime;
    private float fMaxTime = .25f;

    //adding bool
    private bool bNegative;
    private bool _isRepeating;

    //Constructor
    public KeyButtonControl(string sKeyCode, bool nega = false, bool continueCheckup = false, bool repeating = false) {
        keyCode = sKeyCode;
        bContinuos = continueCheckup;
        bNegative = nega;
        _isRepeating = repeating;
    }

    //Bool, Checking up
    public bool CheckUp() {
        //if input is pressed or axis true
        if (Input.GetButtonDown(keyCode) && CheckAxis()) {
            return true;
        }
        else if (Input.GetButton(keyCode) && CheckAxis()) {
            // A repeating control fires every frame while held, with no delay.
            if (_isRepeating) {
                return true;
            }

            //if the time is bigger then the max time
            fTime += Time.deltaTime;
            if (fTime > fMaxTime) {
                //subtract the value by fmaxtime
                fTime -= fMaxTime;

                //If This isn't a repeating check, fmax = min
                if (fMaxTime == fMaxTimeReset) {
                    fMaxTime = fMaxTimeMin;
                }

                // After the first 0.25 s a held control fires every 0.03 s, but only when it is
                // continuous; otherwise the timer runs without firing.
                return bContinuos;
            }
        }
        //When input release, restart the count
        else if (Input.GetButtonUp(keyCode)) {
            // GetButtonUp fires on the release frame, which resets the repeat delay.
            fMaxTime = fMaxTimeReset;
            fTime = 0;
        }

        return false;
    }

    //Check the axises if both right
    private bool CheckAxis() {
        //If boolean negative, and key is negative
        if (bNegative) {
            return (Input.GetAxisRaw(keyCode) < 0);
        }
        //If booleand negative and key positive
        else {
            return (Input.GetAxisRaw(keyCode) > 0);
        }
    }
}
