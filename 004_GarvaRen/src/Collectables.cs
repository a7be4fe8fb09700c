using UnityEngine;

public class Collectables : MonoBehaviour {
    //Bools
    private bool[] HiddenObjectsUnlocked = new bool[9];

    //Check if the hidden scene is unlocked.
    public bool HiddenSceneIsUnlocked() {
        for (int i = 0; i < HiddenObjectsUnlocked.Length; i++) {
            if (!HiddenObjectsUnlocked[i]) {
                return false;
            }
        }
        return true;
    }

    //When the player open a new part of the hidden scene
    public void HiddenObjectUnlocked(int h) {
        // Indexes outside 0 to 8 throw.
        HiddenObjectsUnlocked[h] = true;
    }

    //When the player open a new part of the hidden scene
    public void HiddenObjectUnlocked(int h, bool b) {
        HiddenObjectsUnlocked[h] = b;
    }

    //When the player open a new part of the hidden scene
    public void HiddenObjectUnlocked(bool[] arr) {
        // An array of any other length is silently ignored, so a save of the wrong size leaves the
        // current state unchanged.
        if (arr.Length == HiddenObjectsUnlocked.Length) {
            for (int i = 0; i < arr.Length; i++) {
                HiddenObjectsUnlocked[i] = arr[i];
            }
        }
    }

    //Bool
    //Check if the part of the hidden scene is unlocked
    public bool IsHiddenObjectUnlocked(int nr) {
        return HiddenObjectsUnlocked[nr];
    }

    //Writes what objects are unlocked in the save file.
    public string GetData() {
        // Gives nine "0/" or "1/" entries, each ending in a slash, for example
        // "1/0/0/1/0/0/0/0/0/".
        string str = "";
        for (int i = 0; i < HiddenObjectsUnlocked.Length; i++) {
            if (HiddenObjectsUnlocked[i]) {
                str += "1/";
            }
            else {
                str += "0/";
            }
        }
        return str;
    }

    public void SetData(bool[] arr) {
        HiddenObjectUnlocked(arr);
    }
}
