using System;
using UnityEngine;

/// <summary>
/// Class for managing per Platform export settings.
/// </summary>
public class PlatformExportSettings : MonoBehaviour
{
    /// <summary>
    /// Holds the instance of this Object.
    /// Use this for static-like references to this
    /// </summary>
    public static PlatformExportSettings INSTANCE;

    /// <summary>
    /// Both objects are only referenced here; whatever enables or disables them per platform reads
    /// them through INSTANCE.
    /// </summary>
    [Header("Steam")]
    /// <summary>
    /// Holds object that's only needed when playing on steam.
    /// </summary>
    public GameObject SteamFunctionalities;

    /// <summary>
    /// An extra steam menu that's also only needed when on steam
    /// </summary>
    public GameObject SteamMenu;
}
