/*
 * Tutorial trigger zone: while a character whose Name matches forThisChar is inside the trigger,
 * the info text is shown on a panel. Once the character leaves, the panel is hidden and the
 * component disables itself. At Start, each "key" in the text is replaced by the bound key or the
 * controller wording.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("GarvaRen/Tutorial/Turorial Control")]
public class TutControl : MonoBehaviour {
    public Text txtInfo;
    public CharacterControl.NameChar forThisChar;

    //String - representing the info
    public string info = "";

    //Kind of key shown in the info
    public enum KindOfKey {
        Action, Triggers
    }

    //Kind of key shown in the info
    public KindOfKey kindOfKey;

    //bools
    private bool _isActive;

    private void Start() {
        string kindOfKey = GetKeyString();
        info = info.Replace("key", kindOfKey);
    }

    private string GetKeyString() {
        string str = "";
        if (kindOfKey == KindOfKey.Action) {
            // The controller shows the literal button name; the keyboard shows the saved binding
            // name.
            str = ControlCenter.bController ? "B" : PlayerPrefs.GetString("Action");
        }
        else if (kindOfKey == KindOfKey.Triggers) {
            str = ControlCenter.bController ? "the triggers" : "'" + PlayerPrefs.GetString("SwitchLeft");
            if (ControlCenter.bController) {
                str = "the triggers";
            }
            else {
                // The keyboard wording quotes both switch bindings.
                str = "'" + PlayerPrefs.GetString("SwitchLeft") + "' and '" + PlayerPrefs.GetString("SwitchRight") + "' ";
            }
        }
        return SubMenuKeyboardrControl.InsertSpaceBeforeUpperCase(str);
    }

    private void FixedUpdate() {
        if (_isActive) {
            ShowTutorial();
        }
        else {
            // Disabling stops FixedUpdate; trigger callbacks still reach disabled MonoBehaviours,
            // which is how entering the trigger re-enables it.
            enabled = false;
            // The panel is the text's grandparent object.
            txtInfo.transform.parent.parent.gameObject.SetActive(false);
        }
        // The flag is cleared every physics step, so the panel stays up only while OnTriggerStay
        // keeps setting it again.
        _isActive = false;
    }

    private void OnTriggerEnter(Collider col) {
        if (IsValid(col)) {
            _isActive = true;
            enabled = true;
        }
    }

    private void OnTriggerStay(Collider col) {
        if (IsValid(col)) {
            _isActive = true;
            enabled = true;
        }
    }

    private void OnTriggerExit(Collider col) {
        if (IsValid(col)) {
            _isActive = false;
        }
    }

    //Shows the turorial info and the thing above it
    private void ShowTutorial() {
        // Each "NEWLINE" marker becomes a line break.
        txtInfo.text = info.Replace("NEWLINE", "\n");
        txtInfo.transform.parent.parent.gameObject.SetActive(true);
    }

    //checks if the player can activate the tutorial thing
    private bool IsValid(Collider col) {
        // Only a CharacterControl on the collider's own object counts.
        CharacterControl componentInChildren = col.GetComponent<CharacterControl>();
        if(componentInChildren != null && componentInChildren.Name.Equals(forThisChar)) {
            return true;
        }
        return false;
    }
}
