/*
 * Credits screen. On enable, every text, logo and the concept image start transparent. After 1.5 s
 * the concept-art slideshow begins, and 1 s later the texts and logos fade in over 0.5 s.
 * Meanwhile the concept image drifts downward each frame. Input is enabled at once, and only Back
 * leaves.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("GarvaRen/Menu/Submenu Credits")]
public class SubMenuCreditsControl : SubMenuControl
{
	public Text[] arrText;
	public Sprite[] arrConceptArt;
	public RectTransform rectTransConcept;
	public Image imgConcept;
	public Image[] Logos;

	public override void InputSelect()
	{
		GameMenuControl.bCanInput = true;
	}

	public override void InputBack()
	{
		menuCTRL.CloseSubMenu();
		menuCTRL.PlayReturn();
	}

	protected override void Show()
	{
		StartCoroutine(InitCredits());

		GameMenuControl.bCanInput = true;
	}

	/// <summary>
	/// TranslateImage starts immediately and loops forever, running independently of the slideshow
	/// timing.
	/// </summary>
	IEnumerator InitCredits() {
		StartCoroutine(TranslateImage());
		imgConcept.color = new Color(1, 1, 1, 0);

		for (int i = 0; i < arrText.Length; i++) {
			arrText[i].color = new Color(1, 1, 1, 0);
		}

		for (int i = 0; i < Logos.Length; i++) {
			Logos[i].color = new Color(1, 1, 1, 0);
		}

		yield return new WaitForSeconds(1.5f);
		
		StartCoroutine(ShowConcept());
		yield return new WaitForSeconds(1f);
		StartCoroutine(ShowText());
		StartCoroutine(ShowLogos());
	}

	IEnumerator ShowLogos() {
		// Uses the first logo's RGB for all logos and ramps only alpha. Halfway through, at
		// t=0.25, alpha is 0.5.
		Color clr = Logos[0].color;
		float t = 0f, m = 0.5f;
		while (t < m) {
			clr.a = (t / m);
			for (int i = 0; i < Logos.Length; i++) {
				Logos[i].color = clr;
			}
			t += Time.deltaTime;
			yield return null;
		}
		
		clr.a = 1f;

		for (int i = 0; i < Logos.Length; i++) {
			Logos[i].color = clr;
		}
	}


	IEnumerator ShowText() {
		// Same fade as ShowLogos, taking the RGB from the first text.
		Color clr = arrText[0].color;
		float t = 0f, m = 0.5f;
		while (t < m) {
			clr.a = (t / m);
			for (int i = 0; i < arrText.Length; i++) {
				arrText[i].color = clr;
			}
			t += Time.deltaTime;
			yield return null;
		}

		clr.a = 1f;

		for (int i = 0; i < arrText.Length; i++) {
			arrText[i].color = clr;
		}
	}

	/// <summary>
	/// Each image gets a 1.5 s fade-in that finishes within the 4 s wait, then a 1.5 s fade-out, so
	/// each image takes 5.5 s. After the last image the coroutine starts a new copy of itself to
	/// loop.
	/// </summary>
	IEnumerator ShowConcept() {
		int i = 0;
		while (i < arrConceptArt.Length) {

			// Resetting to the origin on each image keeps the drift bounded: about 55 units over
			// the 5.5 s an image is shown.
			rectTransConcept.anchoredPosition = new Vector2(0f, 0);
			imgConcept.sprite = arrConceptArt[i];

			StartCoroutine(ShowImage());
			yield return new WaitForSeconds(4f);
			StartCoroutine(HideImage());
			yield return new WaitForSeconds(1.5f);
			i++;
		}
		StartCoroutine(ShowConcept());
	}

	IEnumerator ShowImage(float m = 1.5f)
	{
		float t = 0f;
		Color clr = Color.white;
		while (t < m) {
			clr.a = t / m;
			imgConcept.color = clr;
			t += Time.deltaTime;
			yield return null;
		}
		clr.a = 1f;
		imgConcept.color = clr;
	}

	IEnumerator HideImage(float m = 1.5f)
	{
		// Counts down, so alpha runs from 1 to 0 over m seconds; it is forced to exactly 0 at the
		// end.
		float t = m;
		Color clr = Color.white;
		while (t > 0) {
			clr.a = t / m;
			imgConcept.color = clr;
			t -= Time.deltaTime;
			yield return null;
		}
		clr.a = 0f;
		imgConcept.color = clr;
	}

	IEnumerator TranslateImage() {
		while (true) {
			// Moves 10 units per second downward, independent of frame rate.
			rectTransConcept.anchoredPosition += new Vector2(0f, -10f * Time.deltaTime);
			yield return null;
		}
	}
}
