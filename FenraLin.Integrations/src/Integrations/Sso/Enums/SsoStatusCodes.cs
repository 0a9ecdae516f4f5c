namespace FenraLin.Integrations.Sso.Enums
{
    /// <summary>
    /// InvalidLogin is 0, so an unset code reads as a failed login.
    /// </summary>
    public enum SsoStatusCodes
    {
        InvalidLogin = 0,
        Success = 1,
        ServiceUnavailable = 2,
        NotFound = 3,
        InvalidCode = 4,
        InvalidToken = 5,
        // The login page reads a success under this name.
        Status0K = Success
    }
}
