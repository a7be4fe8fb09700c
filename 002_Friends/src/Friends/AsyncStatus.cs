namespace Friends
{
    /// <summary>
    /// State of a native asynchronous operation, as native code reports it in a completion's status.
    /// </summary>
    public enum AsyncStatus
    {
        Started = 0,
        Completed = 1,
        Canceled = 2,
        Error = 3,
    }
}
