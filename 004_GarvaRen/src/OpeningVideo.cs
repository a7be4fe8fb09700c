/*
 * Plays a 2 s distortion on start. The Kuwahara, wiggle and analog-TV effects are turned on,
 * scaled from full strength down to zero as the timer runs out, then turned off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[AddComponentMenu("GarvaRen/FX/Opening video fx")]
public class OpeningVideo : MonoBehaviour
{

    public CC_Kuwahara kuwaFX;
    public CC_Wiggle wiggleFX;
    public CC_AnalogTV distFX;

    private void Start()
    {
        StartCoroutine(ShowEffect());
    }

    public IEnumerator ShowEffect()
    {
        kuwaFX.enabled = true;
        wiggleFX.enabled = true;
        distFX.enabled = true;

        float mTimer = 2.0f;
        float timer = mTimer;

        while (timer > 0.0f)
        {
            // timer/mTimer runs from 1 down toward 0 and the int cast truncates, so radius is 4
            // only on the first frame, when the ratio is exactly 1, and 1 after that. The other
            // values fall linearly; at 1 s left, wiggle timer is 10, scale 25 and distortion -1.
            kuwaFX.radius = ((int)(timer / mTimer)) * 3 + 1;
            wiggleFX.timer = (timer / mTimer) * 20f;
            wiggleFX.scale = (timer / mTimer) * 50f;
            distFX.cubicDistortion = (timer / mTimer) * -2f;

            timer -= Time.deltaTime;
            yield return null;
        }

        kuwaFX.radius = 0;
        wiggleFX.timer = 0f;
        wiggleFX.scale = 0f;
        distFX.cubicDistortion = 0f;
        // The effects run one frame at zero strength before they are disabled.
        yield return null;

        kuwaFX.enabled = false;
        wiggleFX.enabled = false;
        distFX.enabled = false;

    }

}
