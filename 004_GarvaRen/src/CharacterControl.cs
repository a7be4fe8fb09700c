/*
 * Base character component. While the Animator's "ApplyPhysics" flag is set, it builds a Velocity
 * vector each frame from gravity and the stored inputs fSpeed/fSpeedV, then moves the
 * CharacterController by it. Grounding keeps the Animator's "OnAir" flag and DeadControl's fall
 * tracking in step. Subclasses override the virtual input, zone and particle methods, and
 * bCanInput gates them around scripted actions. Raycasts find triggers, combos and objects whose
 * actions take over the character. Two coroutines script a kick and a throw between characters
 * through the "Special"/"SpecialType" parameters. A ground raycast caches _surface for particles
 * and footstep audio.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("GarvaRen/Character/Character Control")]
public class CharacterControl : MonoBehaviour
{
    public enum NameChar
    {
        Husk,
        Spooner,
        Tent
    }

    #region Protected Variables

    public NameChar Name;
    public CharacterController charCTRL;
    public Animator animCTRL;
    public Transform transSELF;
    public float MaxSpeed = 5f;
    /// <summary>
    /// Used as the upward speed of a jump and as the landing threshold in ApplyPhysics: while
    /// grounded, an upward speed below half of it (2.5 by default) counts as standing.
    /// </summary>
    protected float JumpSpeed = 5f;
    /// <summary>
    /// Scales vertical input in ApplyPhysics while "MoveV" is set.
    /// </summary>
    private float MaxSpeedV = 2f;
    protected float fSpeed;
    protected float fSpeedV;
    /// <summary>
    /// Holds +1 or -1; SetDirection keeps it in step with the transform's 180° turns, and the
    /// raycasts use it for facing and behind.
    /// </summary>
    protected int iDirectionLookAt = 1;
    protected Vector3 Velocity = Vector3.zero;
    public LayerMask actionMask;
    public LayerMask objectMask;
    /// <summary>
    /// Cleared by StopForAction and during the scripted coroutines; subclass input handlers and
    /// SetHands check it first.
    /// </summary>
    protected bool bCanInput = true;
    private bool checkGrounded = true;
    /// <summary>
    /// Written by the SetZone overrides; read by hand raising, rope snapping and landing on
    /// bridges.
    /// </summary>
    protected ZoneControl.Zone zoneState = ZoneControl.Zone.Default;

    public UnityEngine.ParticleSystem[] arrParticles;
    public AudioCharacterControl audioCTRL;

    public RopeClimbControl rope;

    public DeadControl deadCTRL;
    public Transform transFeet;

    protected bool bHoldingSomething = false;

    public SetHands HandCTRL;
    public CameraShake CamShake;

    /// <summary>
    /// Last ground surface, from CheckSurface's raycast or SetSurface; SetParticlesForSurface and
    /// GetSurfaceType read it without casting again.
    /// </summary>
    private SurfaceType.Surfaces _surface;

    //Sound variables
    private bool _isOnSteelStair = false;
    private bool _isInLift = false;
    #endregion

    void Start()
    {
        // Starts the self-restarting idle animation loop.
        StartCoroutine(SetIdleB());
    }

    void Update()
    {
        // Movement runs only while the Animator asks for it, so at other times animations alone
        // place the character.
        if (animCTRL.GetBool("ApplyPhysics"))
            ApplyPhysics();
        // During a special action, fall tracking is cleared every frame, so scripted motion never
        // adds up to a lethal fall.
        if (animCTRL.GetBool("Special"))
            deadCTRL.StopFallCheck();
    }

    private void ApplyPhysics()
    {
        // The Velocity check keeps the first frame of a jump, still grounded, from being treated
        // as a landing.
        if ((charCTRL.isGrounded) && (Velocity.y < JumpSpeed * 0.5f))
        {
            if (animCTRL.GetBool("OnAir"))
            {
                // SpecialType 23 and 61 are the values KickTheMonkey and ThrowHusk put on the
                // launched character, so landing from either gives input back, and 61 also plays
                // the landing sound.
                if (!zoneState.Equals(ZoneControl.Zone.Bridge) || animCTRL.GetInteger("SpecialType").Equals(23) ||
                    animCTRL.GetInteger("SpecialType").Equals(61))
                {
                    deadCTRL.StopFallCheck();
                    if (animCTRL.GetInteger("SpecialType") == 23 || animCTRL.GetInteger("SpecialType") == 61)
                    {
                        EnableInput(true);
                        if (animCTRL.GetInteger("SpecialType") == 61)
                            PlayLanding();
                    }
                }
            }

            // Holds a downward speed that would cover stepOffset in one fixed step, keeping the
            // controller pressed to the ground; stepOffset 0.3 at fixedDeltaTime 0.02 gives -15.
            Velocity.y = -1f * charCTRL.stepOffset / Time.fixedDeltaTime;
            deadCTRL.StopFallCheck();
        }
        else
        {
            // Gravity accumulates while airborne; StartedToFall records the start height only on
            // the first airborne frame.
            Velocity += Physics.gravity * Time.deltaTime;
            deadCTRL.StartedToFall();
        }

        if (animCTRL.GetBool("Move"))
        {
            // Crawl-tagged states move at 70%: MaxSpeed 5 gives 3.5.
            float maxSpeed =
                animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("Crawl") ? MaxSpeed * 0.7f : MaxSpeed;
            // fSpeed is the last horizontal input, so 0.5 at MaxSpeed 5 gives 2.5 units per
            // second.
            Velocity.x = fSpeed * maxSpeed;
            SetParticlesForSurface();
        }
        else
        {            
            // While Husk is in or entering a "fly" state, horizontal speed decays instead of
            // stopping: at deltaTime 0.02 it is multiplied by 0.96 each frame.
            if (Name.Equals(NameChar.Husk) &&
                (animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("fly") ||
                 animCTRL.GetNextAnimatorStateInfo(0).IsTag("fly")))
            {
                SetParticlesForSurface(false);
                Velocity.x *= Mathf.Abs(2f * Time.deltaTime - 1f);
            }
            else
            {
                Velocity.x = 0f;
                SetParticlesForSurface(false);

                // While climbing a rope, x snaps to the nearest rope joint; Spooner is shifted 0.2
                // against its facing.
                if (rope != null && zoneState == ZoneControl.Zone.Rope)
                {
                    if (animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("climbing"))
                    {
                        Vector3 posCheck = transSELF.position;
                        posCheck.x = rope.GetClosestJointToPosX(posCheck);
                        if (Name.Equals(NameChar.Spooner))
                            posCheck.x += GetDirection() < 0 ? 0.2f : -0.2f;
                        transSELF.position = posCheck;
                    }
                }
            }
        }
        
        // Radius is reset each frame and narrowed only while moving vertically, 0.3 for Spooner
        // and 0.2 otherwise.
        charCTRL.radius = 0.4f;
        if (animCTRL.GetBool("MoveV"))
        {
            // Vertical input replaces the gravity result, inverted and scaled: input 1 gives -2.
            Velocity.y = fSpeedV * -1f * MaxSpeedV;
            charCTRL.radius = Name.Equals(NameChar.Spooner) ? 0.3f : 0.2f;
        }

        if (checkGrounded)
        {
            if (!charCTRL.isGrounded)
            {
                // SpecialType 61 and all values below 50 show the airborne animation; other
                // specials from 50 upward keep "OnAir" cleared.
                if (animCTRL.GetInteger("SpecialType") == 61 || animCTRL.GetInteger("SpecialType") < 50)
                {
                    animCTRL.SetBool("OnAir", true);
                    SetParticlesForSurface(false);
                }
                else
                {
                    animCTRL.SetBool("OnAir", false);
                }
            }
            else
            {
                animCTRL.SetBool("OnAir", false);
            }
        }

        // ThrowHusk disables the thrower's controller, and this check skips its movement
        // meanwhile.
        if (charCTRL.enabled)
            charCTRL.Move(Velocity * Time.deltaTime);
    }

    /// <summary>
    /// Standing still, the push moves the controller once without touching Velocity; while moving
    /// it is added at twice one frame's worth, and ApplyPhysics may overwrite the x part next
    /// frame.
    /// </summary>
    public void PushCharacter(Vector3 v)
    {
        if (Mathf.Approximately(Velocity.x, 0f))
            charCTRL.Move(v * Time.deltaTime);
        else
            Velocity += v * Time.deltaTime * 2f;
    }

    /// <summary>
    /// Hands go up only with input allowed, no air or special state and the Default zone; any other
    /// call lowers them.
    /// </summary>
    public void PutUpHands(bool b)
    {
        if (b && bCanInput && !animCTRL.GetBool("OnAir") && !animCTRL.GetBool("Special") &&
            zoneState.Equals(ZoneControl.Zone.Default))
            animCTRL.SetBool("SetHands", true);
        else
            animCTRL.SetBool("SetHands", false);
    }

    /// <summary>
    /// Clears stored inputs and the Animator's speed floats, so ApplyPhysics stops moving the
    /// character.
    /// </summary>
    public void NotSelected()
    {
        fSpeed = 0f;
        fSpeedV = 0f;
        animCTRL.SetFloat("SpecialMultiV", 0f);
        animCTRL.SetFloat("Speed", 0f);
        animCTRL.SetFloat("SpecialMultiH", 0f);
    }

    /// <summary>
    /// Casts from 0.3 above the pivot along d's vertical direction, facing, behind and the opposite
    /// vertical, in that order. On the first hit on layer 12 whose parent TriggerControl holds an
    /// entry accepting (this, d), that action runs and true is returned. Other hits move on to the
    /// next direction.
    /// </summary>
    protected bool CheckForActions(int d, float distance = 1.02f)
    {
        Vector3[] arrDirs =
        {
            Vector3.down * d, Vector3.right * iDirectionLookAt, Vector3.right * -iDirectionLookAt,
            Vector3.down * -d
        };
        for (int iCheck = 0; iCheck < arrDirs.Length; iCheck++)
        {
            RaycastHit hit;
            if (Physics.Raycast(transSELF.position + new Vector3(0, 0.3f, 0), arrDirs[iCheck], out hit,
                distance, actionMask))
            {
                if (hit.collider.gameObject.layer.Equals(12))
                {
                    TriggerControl trig = hit.collider.transform.parent.GetComponent<TriggerControl>();
                    for (int iTrigs = 0; iTrigs < trig.arrTriggers.Length; iTrigs++)
                        if (trig.arrTriggers[iTrigs].action.CheckIfPossible(this, d))
                        {
                            trig.arrTriggers[iTrigs].action.PerformAction(this, trig.arrTriggers[iTrigs].mirror);
                            return true;
                        }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same search as CheckForActions, but over the TriggerControl's arrCombos.
    /// </summary>
    protected bool CheckForCombos(int d, float distance = 1.02f)
    {
        Vector3[] arrDirs =
        {
            Vector3.down * d, Vector3.right * iDirectionLookAt, Vector3.right * -iDirectionLookAt,
            Vector3.down * -d
        };
        for (int iCheck = 0; iCheck < arrDirs.Length; iCheck++)
        {
            RaycastHit hit;
            if (Physics.Raycast(transSELF.position + new Vector3(0, 0.3f, 0), arrDirs[iCheck], out hit,
                distance, actionMask))
            {
                if (hit.collider.gameObject.layer.Equals(12))
                {
                    TriggerControl trig = hit.collider.transform.parent.GetComponent<TriggerControl>();
                    for (int iTrigs = 0; iTrigs < trig.arrCombos.Length; iTrigs++)
                        if (trig.arrCombos[iTrigs].action.CheckIfPossible(this, d))
                        {
                            trig.arrCombos[iTrigs].action.PerformAction(this, trig.arrCombos[iTrigs].mirror);
                            return true;
                        }
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Casts at 1.1 height, facing first and then behind. A layer 16 hit runs its ObjectControl if
    /// that accepts the facing. For a Spooner, a layer 8 hit on a Husk starts the kick in Jungle
    /// mode, or the throw otherwise.
    /// </summary>
    protected bool CheckForObjects(float distance = 1.01f)
    {
        Vector3[] arrDirs = {Vector3.right * iDirectionLookAt, Vector3.right * -iDirectionLookAt};
        for (int iCheck = 0; iCheck < arrDirs.Length; iCheck++)
        {
            RaycastHit hit;
            if (Physics.Raycast(transSELF.position + new Vector3(0, 1.1f, 0), arrDirs[iCheck], out hit,
                distance, objectMask))
            {
                if (hit.collider.gameObject.layer.Equals(16))
                {
                    ObjectControl OCTRL = hit.transform.GetComponent<ObjectControl>();
                    if (OCTRL.CheckIfPossible(this, iDirectionLookAt))
                    {
                        OCTRL.PerformAction(this, iDirectionLookAt);
                        return true;
                    }
                }
                else if (hit.collider.gameObject.layer.Equals(8) && Name.Equals(NameChar.Spooner))
                {
                    CharacterControl CC = hit.collider.GetComponent<CharacterControl>();
                    if (CC != null && CC.Name.Equals(NameChar.Husk))
                    {
                        if (ControlCenter.gameCTRL.SettingMode.Equals(GameControl.Mode.Jungle))
                            StartCoroutine(KickTheMonkey(CC));
                        else
                            StartCoroutine(ThrowHusk(CC));
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void StopForAction()
    {
        EnableInput(false);
        animCTRL.SetFloat("Speed", 0f);
    }

    #region Inputs

    public virtual void InputMoveVertical(float v)
    {
    }

    public virtual void InputMoveHorizontal(float v)
    {
    }

    public virtual void InputAction1()
    {
    }

    public virtual void InputAction2()
    {
    }

    #endregion

    #region Setters and Getters

    public void SetPause(bool b)
    {
        // Pausing drops the stored input, so the character stops instead of moving on its last input.
        if (b)
            NotSelected();
    }

    public void EnableInput(bool b)
    {
        bCanInput = b;
    }

    public bool IsThereInput()
    {
        return bCanInput;
    }

    /// <summary>
    /// Drops any accumulated vertical speed, leaving one frame of gravity.
    /// </summary>
    public void ResetGravity()
    {
        Velocity.y = Physics.gravity.y * Time.deltaTime;
    }

    /// <summary>
    /// Applies only when grounded and not crawling; one frame of horizontal velocity is added so
    /// the shift combines with walking. SetHands calls it with its push-back.
    /// </summary>
    public void OffsetCharacter(Vector3 v)
    {
        if (charCTRL.isGrounded)
            if (!animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("Crawl"))
            {
                v.x += Velocity.x * Time.deltaTime;
                transSELF.position += v;
            }
    }
    
    public virtual void SetZone(ZoneControl.Zone z)
    {
    }

    protected virtual void EnableParticle(bool b)
    {
    }

    protected virtual void EnableParticle(bool[] arr)
    {
    }

    /// <summary>
    /// Default plank push point is 0.3 above the pivot; HuskControl overrides it.
    /// </summary>
    public virtual Vector3 GetPlankPushPosition()
    {
        return transSELF.position + new Vector3(0f, 0.3f, 0);
    }

    #endregion

    #region Cinematic Actions

    /// <summary>
    /// Both characters turn toward the target. After the Animator moves toward a "kick" state and
    /// 0.2 s pass, the target is launched with x 30 away from the kicker and y half its JumpSpeed
    /// (2.5 by default). It is marked special 23 and airborne, so ApplyPhysics gives back its input
    /// on landing. The kicker regains input 0.5 s later.
    /// </summary>
    protected IEnumerator KickTheMonkey(CharacterControl monkey)
    {
        StopForAction();
        animCTRL.SetBool("Special", true);
        animCTRL.SetInteger("SpecialType", 23);
        Vector3 vel = new Vector3(30f, monkey.JumpSpeed / 2f, 0f);

        if (monkey.transSELF.position.x > transSELF.position.x)
        {
            monkey.SetDirection(1f);
            SetDirection(1f);
        }
        else
        {
            monkey.SetDirection(-1f);
            SetDirection(-1f);
            vel.x *= -1f;
        }

        // Waits as long as the next Animator state is not tagged "kick".
        while (!animCTRL.GetNextAnimatorStateInfo(0).IsTag("kick"))
            yield return null;
        yield return new WaitForSeconds(0.2f);
        audioCTRL.PlayKick();
        monkey.EnableInput(false);
        monkey.animCTRL.SetBool("Special", true);
        monkey.animCTRL.SetInteger("SpecialType", 23);
        monkey.SetVelocity(vel);
        monkey.animCTRL.SetBool("OnAir", true);
        yield return new WaitForSeconds(0.5f);
        EnableInput(true);
    }

    /// <summary>
    /// After one frame, the Husk is launched with x 30 in the thrower's facing and y its full
    /// JumpSpeed. The thrower's controller stays disabled until the end. SpecialType 61 on the Husk
    /// makes its landing restore input and play the landing sound.
    /// </summary>
    protected IEnumerator ThrowHusk(CharacterControl Husk)
    {
        yield return null;
        Vector3 vel = new Vector3(30f, Husk.JumpSpeed, 0f);
        vel.x *= GetDirection();

        StopForAction();
        EnableInput(false);
        animCTRL.SetBool("Special", true);
        animCTRL.SetInteger("SpecialType", 61);
        charCTRL.enabled = false;
        Husk.SetDirection(GetDirection());
        Husk.EnableInput(false);
        Husk.animCTRL.SetBool("Special", true);
        Husk.animCTRL.SetInteger("SpecialType", 61);
        Husk.transSELF.position = transSELF.position;
        bool waiting = true;
        // Loops until both characters' current states are tagged "combo".
        while (waiting)
        {
            waiting = false;
            if (!animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("combo"))
                waiting = true;
            else if (!Husk.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("combo"))
                waiting = true;
            yield return null;
        }

        animCTRL.SetBool("Special", false);
        Husk.animCTRL.SetBool("Special", false);
        audioCTRL.PlayKick();
        yield return new WaitForSeconds(0.81f);
        // Lifts the Husk 0.5 before launch, then hands control back 0.2 s later.
        Husk.transSELF.position = Husk.transSELF.position + new Vector3(0f, 0.5f, 0f);
        Husk.SetVelocity(vel);
        Husk.animCTRL.SetBool("OnAir", true);
        yield return new WaitForSeconds(0.2f);
        EnableInput(true);
        charCTRL.enabled = true;
    }

    #endregion

    #region Misceleneous Actions

    public void SetVelocity(Vector3 v)
    {
        Velocity = v;
    }

    /// <summary>
    /// Casts 1 unit down from 0.5 above transFeet on mask 2048. The character is placed at the hit
    /// height, or at the feet height if nothing is hit, minus 0.1, with z 0. Velocity and "OnAir"
    /// are then cleared.
    /// </summary>
    public void CalculateOffset()
    {
        Vector3 transformedPosition = transFeet.position;
        transformedPosition.z = 0;

        RaycastHit hit;
        Vector3 startPosOffset = new Vector3(0, 0.5f, 0);
        if (Physics.Raycast(transformedPosition + startPosOffset, Vector3.down, out hit, 1f, 2048))
        {
            transformedPosition.y = hit.point.y;
        }

        transformedPosition.y -= 0.1f;
        transSELF.position = transformedPosition;

        animCTRL.SetBool("OnAir", false);
        Velocity = Vector3.zero;
    }

    #endregion

    /// <summary>
    /// Returns only the vertical component.
    /// </summary>
    public float GetVelocity()
    {
        return Velocity.y;
    }

    /// <summary>
    /// Shake strength is the fall fraction from DeadControl; nothing shakes once dead.
    /// </summary>
    public void HasLand()
    {
        if (!deadCTRL.IsDead())
        {
            CamShake.SetScale(deadCTRL.ShakePercentage());
            CamShake.enabled = true;
        }
    }

    /// <summary>
    /// Only the sign matters; Mathf.Sign(0) is 1, so 0 faces +1. Turning happens only when the sign
    /// differs.
    /// </summary>
    public void SetDirection(float d)
    {
        if ((int) Mathf.Sign(d) != iDirectionLookAt)
        {
            iDirectionLookAt *= -1;
            transSELF.Rotate(Vector3.up, 180);
        }
    }

    public int GetDirection()
    {
        return iDirectionLookAt;
    }

    public void HoldingSomething(bool b = true)
    {
        bHoldingSomething = b;
    }

    public bool IsHoldingSomething()
    {
        return bHoldingSomething;
    }

    public IEnumerator SetHand(bool b, float s = 2f)
    {
        yield return new WaitForSeconds(s);
    }


    #region Idle
    /// <summary>
    /// Every 6.5 s, "Idle" is 1 for 1.5 s after 5 s; each run starts the next.
    /// </summary>
    private IEnumerator SetIdleB()
    {
        yield return new WaitForSeconds(5f);
        animCTRL.SetFloat("Idle", 1f);
        yield return new WaitForSeconds(1.5f);
        animCTRL.SetFloat("Idle", 0f);
        StartCoroutine(SetIdleB());
    }
    #endregion

    #region Surfaces and Others
    
    /// <summary>
    /// When active, emission is off only on None or Woodenfloor and on for every other surface.
    /// </summary>
    private void SetParticlesForSurface(bool active = true)
    {
        if (active)
        {
            var surface = _surface;
            if (surface.Equals(SurfaceType.Surfaces.Grass) ||
                surface.Equals(SurfaceType.Surfaces.GrassWet))
                EnableParticle(true);
            else if (surface.Equals(SurfaceType.Surfaces.None) || surface.Equals(SurfaceType.Surfaces.Woodenfloor))
                EnableParticle(false);
            else
                EnableParticle(true);
        }
        else
            EnableParticle(false);
    }

    public ZoneControl.Zone GetZoneState()
    {
        return zoneState;
    }
    
    public void PlaySFX(int sfx)
    {
        audioCTRL.PlaySFX(GetSurface(), sfx);
    }

    public void PlayLanding()
    {
        audioCTRL.PlayKickLanding();
    }

    public bool IsOnSteelStair()
    {
        return _isOnSteelStair;
    }

    public void SetOnSteelStair(bool b)
    {
        _isOnSteelStair = b;
    }

    public void SetInLift(bool b)
    {
        _isInLift = b;
    }
    
    public bool IsInLift()
    {
        return _isInLift;
    }
    
    /// <summary>
    /// Refreshes by raycast unless paused; while paused it returns None and the cache is kept.
    /// </summary>
    public SurfaceType.Surfaces GetSurface()
    {
        if (GameControl.bPause)
            return SurfaceType.Surfaces.None;
        
        CheckSurface();
        return _surface;
    }

    /// <summary>
    /// Casts down from 0.5 above the position with z 0, length 1 (2 for Spooner), mask 2048. A
    /// collider without SurfaceType gets enum value 0 in Jungle mode and 1 otherwise; no hit gives
    /// None.
    /// </summary>
    private void CheckSurface()
    {
        if (GameControl.bPause)
            return;
        Vector3 transformedPosition = transSELF.position;
        transformedPosition.z = 0;

        RaycastHit hit;
        Vector3 startPosOffset = new Vector3(0, 0.5f, 0);
        var dist = 1f;
        if (Name.Equals(NameChar.Spooner))
            dist = 2f;
        
        if (Physics.Raycast(transformedPosition + startPosOffset, Vector3.down, out hit,
            dist, 2048))
        {
            
            SurfaceType SType = hit.collider.GetComponent<SurfaceType>();
            if (SType)
                _surface = SType.Surface;
            else
                _surface = (SurfaceType.Surfaces) (ControlCenter.gameCTRL.SettingMode.Equals(GameControl.Mode.Jungle) ? 0 : 1);
        }
        else
            _surface = SurfaceType.Surfaces.None;
    }

    public void SetSurface(SurfaceType.Surfaces s)
    {
        _surface = s;
    }

    /// <summary>
    /// No raycast: None while airborne, otherwise the cached surface.
    /// </summary>
    public SurfaceType.Surfaces GetSurfaceType()
    {
        if (animCTRL.GetBool("OnAir"))
            return SurfaceType.Surfaces.None;
        
        return _surface;
    }
    #endregion
}
