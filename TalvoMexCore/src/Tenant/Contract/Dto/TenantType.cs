namespace TalvoMex.Core.Tenant.Contract.Dto
{
    /// <summary>
    /// Kind of a tenant (TenantTypeDto.Type); the code names no value.
    /// </summary>
    public enum TenantType
    {
    }
}
