/*
 * Sprite button whose highlight is drawn by tinting imgButton; SetActive replaces the base look
 * completely and never touches images or outline.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("GarvaRen/Menu/Button/Sprite Button")]
public class ButtonSpriteControl : ButtonBase
{
	public Image imgButton;

	public override void SetActive(bool b = true)
	{
		// Buttons marked not Active stay near black and only brighten slightly when highlighted;
		// active ones stay white and fade to alpha 0.22 when not highlighted.
		if (!Active) {
			imgButton.color = (b) ? new Color(0.15f, 0.15f, 0.15f, 1f) : new Color(0.025f, 0.025f, 0.025f, 1f);
		} else {
			imgButton.color = (b) ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.22f);
		}

		if (txtButton != null) {
			txtButton.color = (b) ? new Color(1f, 1f, 1f) : new Color(0.3137254f, 0.3137254f, 0.3137254f);
		}
	}
}
