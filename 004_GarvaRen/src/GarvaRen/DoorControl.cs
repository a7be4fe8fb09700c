/*
 * A door that characters open by walking into it or break through, with a separate bash sequence
 * for metal doors. The walk-in trigger and the inherited action path (CheckIfPossible, then
 * PerformAction) both clear the shared bCanInteract flag. Once either path clears it, neither the
 * trigger nor CheckIfPossible accepts another character. SetDoor is the one place that swaps the
 * mesh and toggles the blocking collider, and Start must cache the closed mesh before it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GarvaRen
{
    [AddComponentMenu("GarvaRen/Object/Static/Door Control")]
    public class DoorControl : ObjectControl
    {
        public MeshFilter Meshfilter;
        public TypeOfDoor DoorType;
        public bool IsAlreadyOpen;

        /// <summary>
        /// Captured in Start from the mesh the filter starts with; SetDoor(false) shows it again,
        /// so it is unset until Start has run.
        /// </summary>
        private Mesh _ClosedMesh;
        public Mesh OpenMesh;

        public AudioSource audioOpenDoor;
        public AudioSource audioCloseDoor;

        public AudioSource audioBreakDoor;

        /// <summary>
        /// BreakDoor copies this into OpenMesh, so every later SetDoor(true) shows the broken mesh.
        /// </summary>
        public Mesh DoorBroke;
        public GameObject P_Break;
        public BoxCollider CollDoor;


        private void Start()
        {
            // This must come before SetDoor, which reads _ClosedMesh when the door starts closed.
            // The starting state is applied without sound.
            _ClosedMesh = Meshfilter.mesh;
            SetDoor(IsAlreadyOpen, false);
        }

        public void SetDoor(bool open, bool sfx = true)
        {
            // With open set to true, OpenMesh is shown and the collider is turned off so
            // characters pass; false restores the cached mesh and blocks again.
            Meshfilter.mesh = (open ? OpenMesh : _ClosedMesh);
            CollDoor.enabled = !open;

            // Sound is optional so Start and the bash and break sequences can change state without
            // the open or close clips.
            if (sfx)
            {
                if (open) audioOpenDoor.Play();
                else audioCloseDoor.Play();
            }
        }
        
        public override bool CheckIfPossible(CharacterControl c, int dir)
        {
            if (bCanInteract && DoorType.Equals(TypeOfDoor.Metal) && c.Name.Equals(CharacterControl.NameChar.Tent))
            {
                // A character left of the door must face right (direction above 0), and one on the
                // right must face left, so the bash starts only when facing the door.
                if (c.transSELF.position.x < transSELF.position.x)
                    return (c.GetDirection() > 0);
                else
                    return (c.GetDirection() < 0);
            }
            return false;
        }

        public override void PerformAction(CharacterControl c, int dir)
        {
            // Cleared before the coroutine starts, so CheckIfPossible and the trigger refuse
            // further characters during and after the bash.
            bCanInteract = false;
            StartCoroutine(BreakSteelDoor(c));
        }

        private IEnumerator BreakSteelDoor(CharacterControl c)
        {
            // Input stays off for the whole sequence: 2.4 s of waits plus however long the
            // animator takes to reach the bash state.
            c.EnableInput(false);
            c.StopForAction();
            c.animCTRL.SetBool("Special", true);
            c.animCTRL.SetInteger("SpecialType", 44);
            Vector3 TPos = c.transSELF.position;
            // Snaps the character to 0.75 units from the door on its own side; for example, a door
            // at x=10 and a character at 8 gives x=9.25.
            TPos.x = transSELF.position.x + (c.transSELF.position.x < transSELF.position.x ? -0.75f : 0.75f);
            c.transSELF.position = TPos;
            
            // Polls each frame until animator layer 0 enters a state tagged bash; the door changes
            // 0.9 s after that.
            while (!c.animCTRL.GetCurrentAnimatorStateInfo(0).IsTag("bash"))
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.9f);
            Vector3 scale = transSELF.localScale;
            // The x scale is negative when the character is on the left and positive on the right,
            // so the opened mesh faces away from the basher.
            scale.x = (c.transSELF.position.x < transSELF.position.x ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x));
            transSELF.localScale = scale;

            // The open clip is not played for a bashed door.
            SetDoor(true, false);

            yield return new WaitForSeconds(1.5f);
            c.EnableInput(true);
        }

        private void OnTriggerEnter(Collider col)
        {
            CharacterControl c = col.GetComponent<CharacterControl>();
            // Only the first character entering the trigger opens or breaks the door, and that
            // ends the bash interaction.
            if (c && bCanInteract)
            {
                bCanInteract = false;

                // Husk opens the door normally with its sound, Spooner has even odds of opening or
                // breaking it, and any other character breaks it.
                if (c.Name == CharacterControl.NameChar.Husk)
                {
                    SetDoor(true);
                }
                else if (c.Name == CharacterControl.NameChar.Spooner)
                {
                    // Random.Range with floats includes both ends, so any roll of 0.5 or more
                    // opens the door.
                    if (Random.Range(0.0f, 1.0f) >= 0.5f)
                        SetDoor(true);
                    else
                        StartCoroutine(BreakDoor(c.transSELF.position.x));
                }
                else
                {
                    StartCoroutine(BreakDoor(c.transSELF.position.x));
                }
            }
        }

        private IEnumerator BreakDoor(float x)
        {
            // Flips P_Break along z when the character stands on the side the door's x scale
            // points toward: positive scale with the character to the right, or negative scale
            // with the character to the left. Each call negates it again, and clearing
            // bCanInteract keeps this to one call.
            if (transform.localScale.x > 0)
            {
                if (x > transform.position.x)
                {
                    Vector3 Scale = P_Break.transform.localScale;
                    Scale.z *= -1;
                    P_Break.transform.localScale = Scale;
                }

            }
            else
            {
                if (x < transform.position.x)
                {
                    Vector3 Scale = P_Break.transform.localScale;
                    Scale.z *= -1;
                    P_Break.transform.localScale = Scale;
                }
            }

            P_Break.SetActive(true);
            CollDoor.enabled = false;
            // After this swap, SetDoor shows the broken mesh, and so does any later SetDoor(true).
            OpenMesh = DoorBroke;
            SetDoor(true, false);
            audioBreakDoor.Play();

            yield return new WaitForSeconds(2.0f);
            // After 2 s the component is disabled and P_Break is hidden again.
            this.enabled = false;
            P_Break.SetActive(false);
        }

        /// <summary>
        /// Metal is the only value this class tests, to allow the bash action.
        /// </summary>
        public enum TypeOfDoor
        {
            Normal = 0,
            Metal = 1,
            Switch = 2
        }
    }
}
