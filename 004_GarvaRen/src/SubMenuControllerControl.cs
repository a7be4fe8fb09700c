/*
 * Navigation submenu. Selecting a row passes that button's sAction to GameMenuControl.ShowSubMenu.
 * Row 1's first child is a panel that is shown only while row 1 is highlighted.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Menu/Submenu Controls")]
public class SubMenuControllerControl : SubMenuControl
{

	public override void InputSelect()
	{
		// ShowSubMenu runs first; if it enables another submenu, that submenu's Show also
		// re-enables input.
		menuCTRL.ShowSubMenu(buttons[iSelected].sAction);
		GameMenuControl.bCanInput = true;
		menuCTRL.PlaySelect();
	}

	public override void InputBack()
	{
		menuCTRL.CloseSubMenu();
		menuCTRL.PlayReturn();
		//	to hide controls
		buttons[1].transform.GetChild(0).gameObject.SetActive(false);
	}

	public override void InputUp()
	{

		buttons[iSelected].SetActive(false);
		iSelected--;

		if (iSelected < 0) {
			iSelected = buttons.Length - 1;
		}
		
		buttons[iSelected].SetActive(true);
		//	keep controls up
		buttons[1].transform.GetChild(0).gameObject.SetActive(iSelected == 1? true : false);

		menuCTRL.PlayHover();
	}

	public override void InputDown()
	{
		buttons[iSelected].SetActive(false);

		iSelected++;

		if (iSelected > buttons.Length - 1) {
			iSelected = 0;
		}

		buttons[iSelected].SetActive(true);
		//	keep controls up
		buttons[1].transform.GetChild(0).gameObject.SetActive(iSelected == 1 ? true : false);

		menuCTRL.PlayHover();
	}

	protected override void Show()
	{
		iSelected = 0;
		for (int b = 0; b < buttons.Length; b++) {
			buttons[b].SetActive(false);
		}

		buttons[iSelected].SetActive(true);

		GameMenuControl.bCanInput = true;
	}

	/// <summary>
	/// Unlike Show, keeps iSelected, so a menu returned to from a child keeps its highlighted row.
	/// </summary>
	public override void ReFocus()
	{
		for (int b = 0; b < buttons.Length; b++) {
			buttons[b].SetActive(false);
		}

		buttons[iSelected].SetActive(true);

		GameMenuControl.bCanInput = true;
	}
}
