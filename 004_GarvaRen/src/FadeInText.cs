/*
 * Fades the text's alpha from 0 to 1 over 0.2 seconds each time the component is enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("GarvaRen/Menu/Effects/Fade In Text")]
public class FadeInText : MonoBehaviour
{
	private float fTimeMAX = 0.2f;
	private Color clr;
	public Text txt;

	private void OnEnable()
	{
		StartCoroutine(FadeIn());
	}

	IEnumerator FadeIn() {
		clr = txt.color;
		float t = 0f;
		while(t < fTimeMAX) {
			t += Time.deltaTime;
			// Reads the color again each frame, so RGB changes made elsewhere during the fade are
			// kept and only alpha is overwritten.
			clr = txt.color;
			clr.a = (t / fTimeMAX);
			txt.color = clr;
			yield return null;
		}
		clr = txt.color;
		clr.a = 1f;
		txt.color = clr;
	}
}
