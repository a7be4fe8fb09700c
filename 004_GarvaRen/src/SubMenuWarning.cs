/*
 * Handles selection in a warning dialog that does not act on its own buttons. Each enable resets
 * the highlight to the first button, up and down wrap around the list, and InputSelect returns the
 * chosen button's action string for the caller to carry out.
 */
using UnityEngine;

public class SubMenuWarning : MonoBehaviour
{
	public ButtonBase[] buttons;
	protected int iSelected;

	void OnEnable ()
	{
		// Every time the dialog is shown, the selection starts again at the first button.
		Show ();
	}
	
	public string InputSelect ()
	{
		return buttons [iSelected].sAction;
	}

	public void InputUp ()
	{
		buttons [iSelected].SetActive (false);
		iSelected--;
		if (iSelected < 0) {
			iSelected = buttons.Length - 1;
		}
		buttons [iSelected].SetActive (true);
	}
	
	public void InputDown ()
	{
		buttons [iSelected].SetActive (false);
		iSelected++;
		if (iSelected > buttons.Length - 1) {
			iSelected = 0;
		}
		buttons [iSelected].SetActive (true);
	}
	
	void Show ()
	{
		iSelected = 0;
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].SetActive (false);
		}
		buttons [iSelected].SetActive (true);
	}
}
