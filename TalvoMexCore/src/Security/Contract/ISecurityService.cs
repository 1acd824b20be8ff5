namespace TalvoMex.Core.Security.Contract
{
    /// <summary>
    /// Implemented by SecurityService, whose body is empty, so this declares no members.
    /// </summary>
    public interface ISecurityService
    {
    }
}
