namespace Users
{
    /// <summary>
    /// Named only by UsersManager.OnSignOutStartedDelegate; the sign-out started event itself
    /// passes the platform's raw deferral handle.
    /// </summary>
    public class SignOutDeferral
    {
    }
}
