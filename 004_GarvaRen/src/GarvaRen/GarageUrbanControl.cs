/*
 * A garage door that only the Tent character can open, once, through the ObjectControl action
 * path. PerformAction clears bCanInteract and starts OpenGarage. OpenGarage places the character
 * and waits for its garage animation, then plays the garage's own Animation clip before giving
 * input back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaRen
{
    [AddComponentMenu("GarvaRen/Object/Static/Garage Urban Control")]
    public class GarageUrbanControl : ObjectControl
    {
        [Header("Animation")]
        public Animation anim;

        public override bool CheckIfPossible(CharacterControl c, int dir)
        {
            return (bCanInteract && c.Name.Equals(CharacterControl.NameChar.Tent));
        }

        public override void PerformAction(CharacterControl c, int dir)
        {
            bCanInteract = false;
            StartCoroutine(OpenGarage(c, dir));
        }

        private IEnumerator OpenGarage(CharacterControl c, int dir)
        {
            c.EnableInput(false);
            c.StopForAction();
            c.animCTRL.SetBool("Special", true);
            c.animCTRL.SetInteger("SpecialType", 42);
            // Turns the character toward the garage (1 when it stands to the left, -1 to the
            // right), then places it 0.75 units away on that same side.
            c.SetDirection((c.transSELF.position.x < transSELF.position.x ? 1 : -1));
            Vector3 TPos = c.transSELF.position;
            TPos.x = transSELF.position.x + (c.transSELF.position.x < transSELF.position.x ? -0.75f : 0.75f);
            c.transSELF.position = TPos;
            
            // Waits until animator layer 0 is in a state tagged garage; the door clip starts 0.25
            // s later and input returns 1.5 s after that.
            while (!c.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("garage"))
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.25f);
            anim.enabled = true;
            anim.Play();
            yield return new WaitForSeconds(1.5f);
            c.EnableInput(true);
        }
    }
}
