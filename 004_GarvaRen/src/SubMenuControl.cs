/*
 * Base class for submenus. Enabling or disabling the GameObject runs Show or Hide, and the default
 * input handlers do nothing.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Menu/Submenu Control")]
public class SubMenuControl : MonoBehaviour
{
	/// <summary>
	/// Highlighted row in buttons, which subclasses move and wrap.
	/// </summary>
	protected int iSelected;
	public GameMenuControl menuCTRL;
	public ButtonBase[] buttons;

    private void OnEnable()
    {
        Show();
    }

    private void OnDisable()
    {
        Hide();
    }

    public virtual void InputUp() { }

	public virtual void InputDown() { }

	public virtual void InputLeft() { }

	public virtual void InputRight() { }

	/// <summary>
	/// GameMenuControl clears bCanInput before calling InputSelect or InputBack, so only an
	/// override restores input.
	/// </summary>
	public virtual void InputSelect() { }

	public virtual void InputBack() { }

	protected virtual void Show() { }

    protected virtual void Hide() { }

    public virtual void ReFocus() { }

}
