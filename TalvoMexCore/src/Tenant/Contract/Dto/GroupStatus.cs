namespace TalvoMex.Core.Tenant.Contract.Dto
{
    /// <summary>
    /// Status of a group (GroupDto.Status); the code names no value.
    /// </summary>
    public enum GroupStatus
    {
    }
}
