/*
 * Runs the settings submenu as a wrapping vertical list whose entries open further submenus.
 * Button 3 has a first child that is shown only while button 3 is selected and is hidden again on
 * back. Unlike Show, ReFocus keeps the current selection and only redraws the highlight.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Menu/Submenu Settings")]
public class SubMenuSettingsControl : SubMenuControl
{
	public override void InputSelect ()
	{
		menuCTRL.ShowSubMenu (buttons [iSelected].sAction);
		// Input is handed back at once after opening the next submenu.
		GameMenuControl.bCanInput = true;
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
		
		// Keeps button 3's extra child visible only while that button is selected.
		buttons [3].transform.GetChild (0).gameObject.SetActive (iSelected == 3);
		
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

		buttons [3].transform.GetChild (0).gameObject.SetActive (iSelected == 3);
		
		menuCTRL.PlayHover ();
	}
	
	public override void InputBack ()
	{
		menuCTRL.CloseSubMenu ();
		menuCTRL.PlayReturn ();
		// Hidden on leaving, since only navigation updates it otherwise.
		buttons [3].transform.GetChild (0).gameObject.SetActive (false);
	}

	protected override void Show ()
	{
		iSelected = 0;
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].SetActive (false);
		}
		buttons [iSelected].SetActive (true);
		GameMenuControl.bCanInput = true;
	}

	/// <summary>
	/// Keeps iSelected, so returning to this menu highlights the entry that was left.
	/// </summary>
	public override void ReFocus ()
	{
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].SetActive (false);
		}
		buttons [iSelected].SetActive (true);
		GameMenuControl.bCanInput = true;
	}
}
