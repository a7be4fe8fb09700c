/*
 * Breaks a non-metal plank once, when a Tent character on layer 8 enters its trigger while
 * Plank.CanInteract() is false. Breaking plays two particle objects, spawns two BreakCube pieces
 * and destroys the plank.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Object/Dynamic/Plank Break")]
public class PlankBreak : MonoBehaviour
{
    public PlankControl Plank;
    public GameObject ParticleUpBreak;
    public GameObject ParticleDownBreak;
    public GameObject BreakCube;

    /// <summary>
    /// Cleared before BreakPlank runs, so any later trigger entry cannot spawn a second set of
    /// pieces.
    /// </summary>
    bool _isActive = true;

    private void OnTriggerEnter(Collider col)
    {
        if (_isActive && !Plank.bMetalPlank)
        {
            if (col.gameObject.layer.Equals(8) && !Plank.CanInteract())
            {
                CharacterControl data = col.GetComponent<CharacterControl>();

                if (data)
                {
                    if (data.Name.Equals(CharacterControl.NameChar.Tent))
                    {
                        _isActive = false;

                        BreakPlank();
                    }
                }
            }
        }
    }

    void BreakPlank()
    {
        // Unparented so the effects outlive the plank if it is their ancestor; the rotation is set
        // in world space.
        ParticleUpBreak.transform.SetParent(null);
        ParticleUpBreak.transform.rotation = Quaternion.Euler(270, 0, 0);
        ParticleUpBreak.transform.localScale = Vector3.one;
        ParticleUpBreak.SetActive(true);

        ParticleDownBreak.transform.SetParent(null);
        ParticleDownBreak.transform.rotation = Quaternion.Euler(90, 0, 0);
        ParticleDownBreak.SetActive(true);

        // With bFallRight true, this piece tilts 260 degrees about Z and the piece at audioPush
        // tilts 100; when false, the two angles swap.
        GameObject cubeB1 = Instantiate(BreakCube, Plank.transSELF.position, Quaternion.Euler(0, 0, Plank.bFallRight ? 260 : 100));
        cubeB1.SetActive(true);

        GameObject cubeB2 = Instantiate(BreakCube, Plank.audioPush.transform.position, Quaternion.Euler(0, 0, Plank.bFallRight ? 100 : 260));
        cubeB2.SetActive(true);

        Destroy(Plank.gameObject);
    }
}
