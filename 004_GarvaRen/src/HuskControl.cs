/*
 * Husk's handling of input and zones on top of CharacterControl; every input is ignored while
 * input is disabled. Movement input is stored for ApplyPhysics, and vertical input also probes for
 * trigger actions. Action 1 jumps or lets go of a rope, tree or pool, and action 2 tries combos
 * and then objects. SetZone reacts only to a change of zone. It switches run animations, resizes
 * the collider and grabs ropes, trees or pools while airborne.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("GarvaRen/Character/Husk Control")]
public class HuskControl : CharacterControl
{
    public override void InputMoveHorizontal(float v)
    {
        if (!bCanInput)
            return;

        fSpeed = v;

        // SpecialMultiH uses a 0.2 dead zone: 0.1 gives 0 and 0.3 gives 1.
        animCTRL.SetFloat("Speed", Mathf.Abs(v));

        // Facing is kept while moving vertically or on zero input.
        if (!animCTRL.GetBool("MoveV") && !Mathf.Approximately(v, 0f))
            SetDirection(v);
            
        animCTRL.SetFloat("SpecialMultiH", Mathf.Abs(v)<0.2f ? 0 : 1);
    }

    public override void InputMoveVertical(float v)
    {
        if (!bCanInput)
            return;

        fSpeedV = v;

        if (!Mathf.Approximately(v, 0f))
        {
            // Probing needs no special action, or SpecialType up to 50. While climbing any nonzero
            // input probes; otherwise only input beyond 0.7 does, with v's sign choosing the
            // vertical rays.
            if (!animCTRL.GetBool("Special") || animCTRL.GetInteger("SpecialType") <= 50)
            {
                if (animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("climbing") ||
                    animCTRL.GetNextAnimatorStateInfo(0).IsTag("climbing"))
                    CheckForActions((int) Mathf.Sign(v));
                else if (Mathf.Abs(v) > 0.7f)
                    CheckForActions((int) Mathf.Sign(v));
            }
        }
        

        animCTRL.SetFloat("SpecialMultiV", Mathf.Abs(v)<0.2f ? 0 : 1);
        
        // Mathf.Sign(0) is 1, so zero input gives -1.
        animCTRL.SetFloat("Climbing", Mathf.Sign(v) * -1);
    }

    public override void InputAction1()
    {
        if (!bCanInput)
            return;
            // The jump needs ground in the Animator and a zone other than Crawl; it sets type 21
            // and upward speed JumpSpeed.
            if (!animCTRL.GetBool("OnAir") && !zoneState.Equals(ZoneControl.Zone.Crawl))
            {
                animCTRL.SetBool("Special", true);
                animCTRL.SetInteger("SpecialType", 21);

                Velocity.y = JumpSpeed;
            }

            // Runs after the jump, so in these zones its Special flag and type 34 replace the
            // jump's while the jump velocity stays.
            if (zoneState == ZoneControl.Zone.Rope || zoneState == ZoneControl.Zone.Tree ||
                zoneState == ZoneControl.Zone.Pool)
            {
                animCTRL.SetBool("Special", false);
                animCTRL.SetInteger("SpecialType", 34);
                Vector3 vec = transSELF.position;
                vec.z = 0;
                transSELF.position = vec;
            }
    }

    public override void InputAction2()
    {
        if (!bCanInput)
            return;

            // Objects are tried only when no combo with d -1 ran.
            if (!CheckForCombos(-1))
                CheckForObjects();
    }

    public override void SetZone(ZoneControl.Zone z)
    {
        if (!z.Equals(zoneState))
        {
            if (z.Equals(ZoneControl.Zone.Default))
            {
                animCTRL.SetInteger("RunType", 0);
                if (zoneState == ZoneControl.Zone.Rope || zoneState == ZoneControl.Zone.Tree)
                {
                    animCTRL.SetBool("Special", false);
                    animCTRL.SetInteger("SpecialType", 34);
                }
				// Default restores the standing capsule and returns z to 0.
				charCTRL.height = 1.45f;
				charCTRL.center = new Vector3 (0f, 0.75f, 0f);
                charCTRL.radius = 0.4f;
                Vector3 vec = transSELF.position;
                vec.z = 0;
                transSELF.position = vec;
            }
            else if (z.Equals(ZoneControl.Zone.Crawl))
            {
                animCTRL.SetInteger("RunType", 1);
					// The crawl capsule waits for the crawl animation; see SetCollisionCrawl.
					StartCoroutine (SetCollisionCrawl ());
            }
            else if (z.Equals(ZoneControl.Zone.Bridge))
            {
                animCTRL.SetInteger("RunType", 2);
            }
            else if (z.Equals(ZoneControl.Zone.Rope))
            {
                if (animCTRL.GetBool("OnAir"))
                {
                    // Rope grabs probe up to 15.3; tree and pool grabs probe 3.06.
                    if (!animCTRL.GetInteger("SpecialType").Equals(31))
                        CheckForActions(-1, 15.3f);
                }
            }
            else if (z.Equals(ZoneControl.Zone.Tree))
            {
                if (animCTRL.GetBool("OnAir") && !animCTRL.GetInteger("SpecialType").Equals(31) &&
                    !animCTRL.GetBool("MoveV") && !animCTRL.GetInteger("SpecialType").Equals(33))
                    CheckForActions(-1, 15.3f / 5);
            }
            else if (z.Equals(ZoneControl.Zone.LetGo))
            {
                if (zoneState.Equals(ZoneControl.Zone.Rope))
                {
                    animCTRL.SetBool("Special", false);
                    animCTRL.SetInteger("SpecialType", 34);
                }
                else if (zoneState.Equals(ZoneControl.Zone.Pool) && fSpeedV > 0f)
                {
                    animCTRL.SetBool("Special", false);
                    animCTRL.SetInteger("SpecialType", 34);
                    Vector3 vec = transSELF.position;
                    vec.z = 0;
                    transSELF.position = vec;
                }
            }
            else if (z.Equals(ZoneControl.Zone.Pool))
            {
                if (animCTRL.GetBool("OnAir") && !animCTRL.GetInteger("SpecialType").Equals(31))
                    CheckForActions(-1, 15.3f/5);
            }
        }
        // Updated on every call, including repeats.
        zoneState = z;
    }

    protected override void EnableParticle(bool b)
    {
        // Expects two particle systems: emission per distance 30 on the first and 1.5 on the
        // second.
        UnityEngine.ParticleSystem.EmissionModule em = arrParticles[0].emission;
        em.rateOverDistanceMultiplier = b ? 30 : 0;
        em = arrParticles[1].emission;
        em.rateOverDistanceMultiplier = b ? 1.5f : 0;
    }

    protected override void EnableParticle(bool[] arr)
    {
        UnityEngine.ParticleSystem.EmissionModule em = arrParticles[0].emission;
        em.rateOverDistanceMultiplier = arr[0] ? 30 : 0;
        em = arrParticles[1].emission;
        em.rateOverDistanceMultiplier = arr[1] ? 1.5f : 0;
    }

    private IEnumerator SetCollisionCrawl()
    {
        // Waits until the crawl animation and the Crawl zone hold together, then applies the low
        // capsule.
        while (!animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("Crawl") || !zoneState.Equals(ZoneControl.Zone.Crawl))
            yield return null;

        if (!zoneState.Equals(ZoneControl.Zone.Crawl))
        {
            charCTRL.height = 1.45f;
            charCTRL.center = new Vector3(0f, 0.75f, 0f);
        }
        else
        {
            charCTRL.height = 0.7f;
            charCTRL.center = new Vector3(0f, 0.45f, 0f);
        }
    }

    /// <summary>
    /// Husk's push point is 1.6 above the pivot.
    /// </summary>
    public override Vector3 GetPlankPushPosition()
    {
        return transSELF.position + new Vector3(0f,1.6f,0f);
    }
}
