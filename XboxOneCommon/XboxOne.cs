namespace XboxOne
{
    /// <summary>
    /// Privilege ids as the platform reports them; a value not named here passes through unnamed.
    /// </summary>
    public enum XboxOnePrivileges
    {
        Broadcast = 190,
        ViewFriendsList = 197,
        ShareContent = 211,
        MultiplayerParties = 203,
        Communications = 252,
        AddFriend = 255,
        Multiplayer = 254,
        UserGeneratedContent = 247,
    }

    public enum XboxOneAgeGroup
    {
        Unknown,
        Child,
        Teen,
        Adult,
    }

    public enum XboxServicesDiagnosticsTraceLevel
    {
        Off,
        Error,
        Warning,
        Info,
        Verbose,
    }
}
