/*
 * Intro screen that claims input and waits for the splash screen. It then fades a logo image and
 * text in over one second, holds them for 1.5 s and fades them out. Finally it shows a continue
 * prompt and, after a further delay, lets Select load the game once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

[AddComponentMenu("GarvaRen/Intro/Intro Control")]
public class IntroControl : InputSystem {
    public Image imgQUAVOTROIntro;
    public Text txtQUAVOTRO;

    private bool bCanInput;

    public GameObject objNowWayOut;
    public Text introText;

    private IEnumerator Start() {
        // Registered before waiting, so presses reach InputSelect early but are ignored until
        // bCanInput is set.
        InputControl.inputCTRL = this;
        yield return new WaitForSeconds(0.1f);
        while (!SplashScreen.isFinished) {
            yield return null;
        }

        StartCoroutine(ShowLogos());
    }

    public override void InputSelect() {
        if (bCanInput) {
            ControlCenter.LoadGame();
            // Clearing the flag keeps repeated presses from loading the game again.
            bCanInput = false;
        }
    }

    private IEnumerator ShowLogos() {
        yield return new WaitForSeconds(0.5f);

        Color clr = imgQUAVOTROIntro.color;
        Color clr2 = txtQUAVOTRO.color;
        float t = 0, m = 1;

        while (t < m) {

            // Alpha is t/m, rising from 0 to 1 over m = 1 second.
            clr.a = t / m;
            imgQUAVOTROIntro.color = clr;

            clr2.a = t / m;
            txtQUAVOTRO.color = clr2;

            t += Time.deltaTime;
            yield return null;
        }
        // The loop ends with t at or just past 1, so alpha is pinned to exactly 1.
        clr.a = 1;
        imgQUAVOTROIntro.color = clr;
        clr2.a = 1;
        txtQUAVOTRO.color = clr2;

        yield return new WaitForSeconds(1.5f);

        // The fade-out counts the same t back down, so it also lasts about one second.
        while (t > 0) {

            clr.a = t / m;
            imgQUAVOTROIntro.color = clr;

            clr2.a = t / m;
            txtQUAVOTRO.color = clr2;

            t -= Time.deltaTime;
            yield return null;
        }
        clr.a = 0;
        imgQUAVOTROIntro.color = clr;
        clr2.a = 0;
        txtQUAVOTRO.color = clr2;
        yield return new WaitForSeconds(1);
        
        SetIntroText();
        objNowWayOut.SetActive(true);
        yield return new WaitForSeconds(2.55f);
        bCanInput = true;
    }

    private void SetIntroText() {
        if (ControlCenter.bController) {
            introText.text = "Press 'A' to continue.";
        } else {
            introText.text = "Press 'Space' to continue.";
        }
    }
}
