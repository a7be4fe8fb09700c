/*
 * Marks a GameObject with one surface kind, set in the inspector; it has no behaviour.
 */
using UnityEngine;

[AddComponentMenu("GarvaRen/Tools/Surface Type")]
public class SurfaceType : MonoBehaviour {

    public Surfaces Surface;

    public enum Surfaces {
        Grass, Concreet, Wood, Woodenfloor, GrassWet, WoodWet, Liana, Stone, Steel, Cables, None
    }

}
