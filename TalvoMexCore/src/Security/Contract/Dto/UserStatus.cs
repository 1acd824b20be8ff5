namespace TalvoMex.Core.Security.Contract.Dto
{
    /// <summary>
    /// Status of a user account; an inactive user may not sign in.
    /// </summary>
    public enum UserStatus
    {
        Active = 0,
        Inactive = 1
    }
}
