using UnityEngine;

//Key control, for keyboard
[AddComponentMenu("GarvaRen/Input/Tools/Key Control")]
public class KeyControl {
    //the key
    private KeyCode keyCode;

    //fmax and fmin float:
    private static float fMaxTimeReset = .25f;
    private static float fMaxTimeMin = .03f;

    //when the input is done:
    private bool bContinuos;

    //ftime f max time
    private float fTime;
    private float fMaxTime = .25f;
    private bool _isRepeating;

    //Constructor
    public KeyControl(string sKeyCode, bool continueCheckup = false, bool repeating= false) {
        // Throws if the string is not an exact KeyCode name.
        keyCode = (KeyCode)System.Enum.Parse(typeof(KeyCode), sKeyCode);
        bContinuos = continueCheckup;
        _isRepeating = repeating;
    }

    //Constructor
    public KeyControl(KeyCode keycode, bool continueCheckup = false, bool repeating= false) {
        keyCode = keycode;
        bContinuos = continueCheckup;
        _isRepeating = repeating;
    }

    //Bool, When input is done
    public bool CheckUp() {
        //if the key is down
        if (Input.GetKeyDown(keyCode)) {
            return true;
        }
        else if (Input.GetKey(keyCode)) {
            if (_isRepeating) {
                return true;
            }

            //if the fTime is bigger then the max time
            fTime += Time.deltaTime;
            if (fTime > fMaxTime) {
                //fTime = fTime - fmaxTime
                fTime -= fMaxTime;

                //if fmax is reset, make it the min
                if (fMaxTime == fMaxTimeReset) {
                    fMaxTime = fMaxTimeMin;
                }

                return bContinuos;
            }
        }
        //if the key is up, reset fmax and fTime
        else if (Input.GetKeyUp(keyCode)) {
            fMaxTime = fMaxTimeReset;
            fTime = 0;
        }

        //return nothing
        return false;
    }

    //Bool
    public bool IsKeyContinuos() {
        return bContinuos;
    }
    //Bool
    public bool IsKeyRepeating() {
        return _isRepeating;
    }
}
