namespace TalvoMex.Core.Security.Contract.Dto
{
    /// <summary>
    /// Status of a role (RoleDto.Status); the code names no value.
    /// </summary>
    public enum RoleStatus
    {
    }
}
