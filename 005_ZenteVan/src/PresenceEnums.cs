namespace ZenteVan
{
    /// <summary>
    /// Online state of a presence record's user, as PresenceRecord_UserState reports it.
    /// </summary>
    public enum UserPresenceState
    {
        Unknown = 0,
        Online = 1,
        Away = 2,
        Offline = 3,
    }

    /// <summary>
    /// Kind of device in a presence device record, as PresenceDeviceRecord_DeviceType reports it
    /// and as the deviceTypes filter of the Ex queries takes it (one uint each).
    /// </summary>
    public enum PresenceDeviceType
    {
        Unknown = 0,
        WindowsPhone = 1,
        WindowsPhone7 = 2,
        Web = 3,
        Xbox360 = 4,
        PC = 5,
        Windows8 = 6,
        XboxOne = 7,
        WindowsOneCore = 8,
        WindowsOneCoreMobile = 9,
    }

    /// <summary>
    /// How much of a presence record the Ex queries return: the user only, with devices, with
    /// titles, or everything (rich presence and broadcasts). Passed to native by value.
    /// </summary>
    public enum PresenceDetailLevel
    {
        Default = 0,
        User = 1,
        Device = 2,
        Title = 3,
        All = 4,
    }

    /// <summary>
    /// What happened to a title in a title presence change.
    /// </summary>
    public enum TitlePresenceState
    {
        Unknown = 0,
        Started = 1,
        Ended = 2,
    }

    /// <summary>
    /// How a title is shown on its device.
    /// </summary>
    public enum PresenceTitleViewState
    {
        Unknown = 0,
        FullScreen = 1,
        Filled = 2,
        Snapped = 3,
        Background = 4,
    }

    /// <summary>
    /// Lifecycle of a presence change subscription.
    /// </summary>
    public enum RealTimeActivitySubscriptionState
    {
        Unknown = 0,
        PendingSubscribe = 1,
        Subscribed = 2,
        PendingUnsubscribe = 3,
        Closed = 4,
    }
}
