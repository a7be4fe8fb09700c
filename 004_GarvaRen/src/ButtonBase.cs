/*
 * Dims or restores a menu button's look by tinting its label, images and outline. Subclasses
 * override SetActive, and submenus call it to move the highlight.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("GarvaRen/Menu/Button/Button Base")]
public class ButtonBase : MonoBehaviour
{
	/// <summary>
	/// Action key that SubMenuControllerControl passes to GameMenuControl.ShowSubMenu when this
	/// button is selected.
	/// </summary>
	public string sAction = "";
	public bool Active = true;

	public Text txtButton;
	[Header("Extra UI stuff")]
	public Image[] images;
	public Outline outline;

	/// <summary>
	/// True makes the text white and the images and outline fully opaque and white. False greys the
	/// text and outline and drops image alpha to the same grey level. Image RGB and outline alpha
	/// are left as they are.
	/// </summary>
	public virtual void SetActive(bool b = true)
	{
		//	IT IS Text_MenuButton
		txtButton.color = (b) ? new Color(1f, 1f, 1f) : new Color(0.3137254f, 0.3137254f, 0.3137254f);

		for (int i = 0; i < images.Length; i++) {
			Color _c = images[i].color;
			_c.a = (b) ? 1f : 0.3137254f;
			images[i].color = _c;
		}

		if (outline) {
			Color _c = outline.effectColor;
			_c.r = (b) ? 1f : 0.3137254f;
			_c.g = (b) ? 1f : 0.3137254f;
			_c.b = (b) ? 1f : 0.3137254f;
			outline.effectColor = _c;
		}
	}
}
