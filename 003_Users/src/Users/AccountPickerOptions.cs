namespace Users
{
    /// <summary>
    /// Options of the sign-in account picker.
    /// </summary>
    public enum AccountPickerOptions
    {
        None = 0,
        AllowGuests = 1,
    }
}
