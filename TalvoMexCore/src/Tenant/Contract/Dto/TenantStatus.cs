namespace TalvoMex.Core.Tenant.Contract.Dto
{
    /// <summary>
    /// Status of a tenant (TenantDto.Status); the code names no value.
    /// </summary>
    public enum TenantStatus
    {
    }
}
