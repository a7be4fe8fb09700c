using System.Linq;
using UnityEngine;

/// <summary>
/// Generic Class for sorting in the component Menu - stops from being unorganized
/// </summary>
[AddComponentMenu("GarvaRen", -999)]
public class NoWayOutComponentMenu : MonoBehaviour
{

}
