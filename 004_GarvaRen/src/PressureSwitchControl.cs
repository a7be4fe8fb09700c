/*
 * A floor plate pressed by characters or crates. OnTriggerStay sets _pressState on each physics
 * step while such a body is inside and starts SetOn once per press. OnTriggerExit clears it, and
 * SetSwitch checks again 0.25 s later, so the plate is not released while another body still
 * stands on it. SetOn and SetOff move the plate, play a random clip, drive the linked door or
 * dispenser and swap the on and off objects after 0.3 s.
 */
using UnityEngine;
using System;
using System.Collections;

using GarvaRen;

[AddComponentMenu("GarvaRen/Object/Static/Pressure Plate Switch Control")]
public class PressureSwitchControl : ObjectControl
{
    /// <summary>
    /// _isPressed is the committed state; _pressState is the latest sample, which SetSwitch reads.
    /// </summary>
    bool _isPressed = false;
    public DoorControl Door;
    public Dispenser Dispender;

    bool _pressState;

    [SerializeField]
    private LayerMask _layerMask;

    [SerializeField]
    private LayerMask _layerMaskCrate;

    [HeaderAttribute ("Animation")]
    public Transform TransPlate;
    public GameObject objOn;
    public GameObject objOff;

    //Audio------------------------------------
    public AudioSource OnSound;
    public AudioClip[] OnClips;

    public AudioSource OffSound;
    public AudioClip[] OffClips;
    //Audio------------------------------------

    void Start()
    {
        // At rest the plate sits 0.15 up locally with the on object hidden.
        TransPlate.localPosition = new Vector3(0f, 0.15f, 0f);
        objOn.SetActive(false);
    }

    void OnTriggerStay(Collider col)
    {
        if (CanInteract(col.gameObject))
        {
            if (!_isPressed)
            {
                _isPressed = true;
                StartCoroutine(SetOn());
            }

            _pressState = true;
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (_isPressed && CanInteract(col.gameObject))
        {
            _pressState = false;
            // Each exit starts its own delayed check; any stay in the meantime sets _pressState
            // back to true and keeps the plate pressed.
            StartCoroutine(SetSwitch());
        }
    }

    IEnumerator SetSwitch()
    {
        yield return new WaitForSeconds(0.25f);
        _isPressed = _pressState;
        if (!_isPressed)
            StartCoroutine(SetOff());
    }

    IEnumerator SetOn()
    {
        TransPlate.localPosition = new Vector3(0f, 0f, 0f);

        OnSound.clip = OnClips[UnityEngine.Random.Range(0, OnClips.Length)];
        OnSound.Play();

        // A linked door takes precedence; the dispenser is used only with no door, only if it can
        // interact, and with a null character and direction -1.
        if (Door != null)
        {
            Door.SetDoor(true, true);
        }
        else if (Dispender != null && Dispender.CanInteract())
        {
            Dispender.PerformAction(null, -1);
        }
        yield return new WaitForSeconds(0.3f);

        objOff.SetActive(false);
        objOn.SetActive(true);
    }

    IEnumerator SetOff()
    {
        TransPlate.localPosition = new Vector3(0f, 0.15f, 0f);

        OffSound.clip = OffClips[UnityEngine.Random.Range(0, OffClips.Length)];
        OffSound.Play();

        // Release only acts on a door; a dispenser is left alone.
        if (Door != null)
            Door.SetDoor(false, true);

        yield return new WaitForSeconds(0.3f);

        objOn.SetActive(false);
        objOff.SetActive(true);
    }

    bool CanInteract(GameObject obj)
    {
        CharacterControl c = obj.GetComponent<CharacterControl>();
        // Any collider that carries a CharacterControl qualifies.
        if (c)
        {
            return c != null;
        }

        // A collider that is not a character counts only when it has a parent with a
        // CrateControl.
        CrateControl crate = obj.transform.parent ? obj.transform.parent.GetComponent<CrateControl>() : null;
        return crate != null;
    }

    /// <summary>
    /// In the editor, draws a red line and cube to the linked door while selected.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (Door)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transSELF.position, Door.transSELF.position);
            Gizmos.DrawWireCube(Door.transSELF.position, Vector3.one);
        }
    }
}
