// Stands in for Steamworks.NET's SteamManager helper script: starts the Steam API once and runs its callbacks every frame.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static SteamManager s_instance;
    private bool m_bInitialized;

    /// <summary>
    /// True while a SteamManager exists and the Steam API started.
    /// </summary>
    public static bool Initialized
    {
        get { return s_instance != null && s_instance.m_bInitialized; }
    }

    private void Awake()
    {
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
    }

    private void OnDestroy()
    {
        if (s_instance != this)
            return;
        s_instance = null;
        if (m_bInitialized)
            SteamAPI.Shutdown();
    }

    private void Update()
    {
        if (m_bInitialized)
            SteamAPI.RunCallbacks();
    }
}
