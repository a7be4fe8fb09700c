/*
 * Runs the main submenu as a vertical list whose selection opens the submenu named by the button's
 * action. Up and down wrap around the list, back closes this submenu, and Show resets to the first
 * button and shows the hint text.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("GarvaRen/Menu/Submenu Main")]
public class SubMenuMainControl : SubMenuControl
{
	public string sHint = "";
	public Text txtHint;

	public override void InputSelect ()
	{
		// The button's sAction is used as the name of the submenu to open.
		menuCTRL.ShowSubMenu (buttons [iSelected].sAction);
		menuCTRL.PlaySelect ();
	}

	public override void InputUp ()
	{
		buttons [iSelected].SetActive (false);
		iSelected--;
		if (iSelected < 0) {
			iSelected = buttons.Length - 1;
		}
		buttons [iSelected].SetActive (true);
		menuCTRL.PlayHover ();
	}

	public override void InputDown ()
	{
		buttons [iSelected].SetActive (false);
		iSelected++;
		if (iSelected > buttons.Length - 1) {
			iSelected = 0;
		}
		buttons [iSelected].SetActive (true);
		menuCTRL.PlayHover ();
	}

	public override void InputBack ()
	{
		menuCTRL.CloseSubMenu ();
		menuCTRL.PlayReturn ();
	}

	protected override void Show ()
	{
		iSelected = 0;
		txtHint.text = sHint;
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].SetActive (false);
		}
		buttons [iSelected].SetActive (true);
		GameMenuControl.bCanInput = true;
	}

	/// <summary>
	/// Left empty so hiding leaves the main menu as it is.
	/// </summary>
	protected override void Hide ()
	{
	}
}
