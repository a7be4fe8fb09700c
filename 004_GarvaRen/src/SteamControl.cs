/*
 * Connects the game's Gamification interface to Steamworks: saves go to SteamCloudControl,
 * achievements to SteamUserStats, and chapter times to nine leaderboards. Start publishes static
 * references and, unless isSteamOffline is set, initializes Steam. Initializing loads the cloud
 * file and asks Steam for each leaderboard handle, and the handles arrive later through CallResult
 * callbacks. The shared _unlockTest field holds the last achievement read, both for
 * UnlockAchievement's check and for the CheckAchievementsState loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class SteamControl : Gamification
{
    private  CGameID m_GameID;

    /// <summary>
    /// Set by InitializeSteam and never reset; IsSteamLoggedIn initializes Steam only while this is
    /// still false.
    /// </summary>
    private bool bInitialized = false;
    public SteamCloudControl cloud;

    #region Steam_Achievement_Variables
    private bool _unlockTest = false;
    #endregion

    /// <summary>
    /// Set in Start; SteamCloudControl reaches CheckAchievementsState through this reference.
    /// </summary>
    public static SteamControl steamCTRL;
    public static SteamCloudControl steamCloudCTRL;
    public bool isSteamOffline = false;


    private void Start()
    {
        steamCTRL = this;
        steamCloudCTRL = cloud;
        ControlCenter.gamificationCTRL = this;
        if (!isSteamOffline) InitializeSteam();
    }

    #region SteamSave
    public override void LoadFile()
    {
        steamCloudCTRL.LoadFile();
    }

    public override void WriteFile()
    {
        steamCloudCTRL.WriteFile();
    }
    #endregion

    #region SteamAchievements
    public override void UnlockAchievement(int id)
    {
        // TAKES CARE OF CHECKING IF ACHIEVEMENT IS ALREADY UNLOCKED
        TestSteamAchievement("ACHIEVEMENT_" + id);

        // The achievement is set and stats stored only when the read above found it locked; id 3,
        // for example, becomes ACHIEVEMENT_3.
        if (!_unlockTest)
        {
            SteamUserStats.SetAchievement("ACHIEVEMENT_" + id);
            SteamUserStats.StoreStats();
        }

    }

    /// <summary>
    /// Reads ACHIEVEMENT_1 to ACHIEVEMENT_12 at 0.5 s intervals, about 6 s in total; each of 1 to 9
    /// found unlocked marks hidden object 0 to 8 taken. Leaves _unlockTest false when done.
    /// </summary>
    public IEnumerator CheckAchievementsState()
    {
        for (int i = 0; i < 12; ++i)
        {
            SteamUserStats.GetAchievement("ACHIEVEMENT_" + (i + 1), out _unlockTest);
            if (_unlockTest && i < 9) CollectablesCTRL.HiddenObjectUnlocked(i);
            yield return new WaitForSeconds(0.5f);
        }

        _unlockTest = false;
    }

    void TestSteamAchievement(string ID)
    {
        SteamUserStats.GetAchievement(ID, out _unlockTest);
    }
    #endregion

    #region SteamLeaderboards
    /// <summary>
    /// Indexes 0 to 8 hold LEADERBOARD_1 to LEADERBOARD_9, filled in by the find callbacks.
    /// </summary>
    private SteamLeaderboard_t[] _leaderboards = new SteamLeaderboard_t[9];

    /// <summary>
    /// One CallResult per leaderboard, each bound to a callback that stores its handle at the
    /// matching index.
    /// </summary>
    private CallResult<LeaderboardFindResult_t>[] _leaderboardFindResults = new CallResult<LeaderboardFindResult_t>[9];


    public override void SetLeaderboard(int id, int time)
    {
        // Uses the handle at index id (0 to 8), keeps the player's best score and sends no extra
        // detail data.
        SteamUserStats.UploadLeaderboardScore(_leaderboards[id], ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, time, null, 0);
    }

    private void InitializeSteam()
    {
        bInitialized = true;
        SteamAPI.Init();

        m_GameID = new CGameID(SteamUtils.GetAppID());

        // The cloud file is loaded only when SteamManager reports that it is initialized.
        if (SteamManager.Initialized)
        {
            // STEAM CLOUD
            steamCloudCTRL.Init();
        }

        _leaderboardFindResults[0] = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult_Chapter1);
        _leaderboardFindResults[1] = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult_Chapter2);
        _leaderboardFindResults[2] = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult_Chapter3);
        _leaderboardFindResults[3] = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult_Chapter4);
        _leaderboardFindResults[4] = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult_Chapter5);
        _leaderboardFindResults[5] = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult_Chapter6);
        _leaderboardFindResults[6] = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult_Chapter7);
        _leaderboardFindResults[7] = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult_Chapter8);
        _leaderboardFindResults[8] = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult_Chapter9);


        // Issues the LEADERBOARD_1 to LEADERBOARD_9 lookups; each result arrives later through its
        // CallResult.
        for (int i = 0; i < _leaderboards.Length; i++)
        {
            _leaderboardFindResults[i].Set(SteamUserStats.FindLeaderboard("LEADERBOARD_" + (i + 1)));
        }
    }

    /// <summary>
    /// Stores the handle only when Steam reports the board found; otherwise index 0 keeps its
    /// earlier value. The callbacks for chapters 2 to 9 do the same for indexes 1 to 8.
    /// </summary>
    private void OnLeaderboardFindResult_Chapter1(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            _leaderboards[0] = pCallback.m_hSteamLeaderboard;
        }
    }

    private void OnLeaderboardFindResult_Chapter2(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            _leaderboards[1] = pCallback.m_hSteamLeaderboard;
        }
    }

    private void OnLeaderboardFindResult_Chapter3(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            _leaderboards[2] = pCallback.m_hSteamLeaderboard;
        }
    }

    private void OnLeaderboardFindResult_Chapter4(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            _leaderboards[3] = pCallback.m_hSteamLeaderboard;
        }
    }

    private void OnLeaderboardFindResult_Chapter5(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            _leaderboards[4] = pCallback.m_hSteamLeaderboard;
        }
    }

    private void OnLeaderboardFindResult_Chapter6(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            _leaderboards[5] = pCallback.m_hSteamLeaderboard;
        }
    }

    private void OnLeaderboardFindResult_Chapter7(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            _leaderboards[6] = pCallback.m_hSteamLeaderboard;
        }
    }

    private void OnLeaderboardFindResult_Chapter8(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            _leaderboards[7] = pCallback.m_hSteamLeaderboard;
        }
    }

    private void OnLeaderboardFindResult_Chapter9(LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_bLeaderboardFound != 0)
        {
            _leaderboards[8] = pCallback.m_hSteamLeaderboard;
        }
    }

    #endregion

    public string GetUserName()
    {
        return SteamFriends.GetPersonaName();
    }

    public void ShutdownSteam()
    {
        // Shutdown is skipped in offline mode, where Start never initialized Steam.
        if (!isSteamOffline) SteamAPI.Shutdown();
    }

    #region Variable_Access
    public bool IsSteamLoggedIn()
    {
        // Offline mode always reports false. Otherwise Steam is initialized here if SteamManager
        // is ready but InitializeSteam has not run yet.
        if (isSteamOffline)
            return false;
        else if (!bInitialized && SteamManager.Initialized)
            InitializeSteam();

        return bInitialized;
    }

    public CGameID GetCGameID()
    {
        return m_GameID;
    }
    #endregion

}
