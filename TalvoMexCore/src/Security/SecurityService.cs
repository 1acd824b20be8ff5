/*
 * Declares SecurityService as an implementation of ISecurityService with no members of its own.
 */
namespace TalvoMex.Core.Security
{
    using TalvoMex.Core.Security.Contract;
    using TalvoMex.Core.Security.Contract.Dto;
    using Calnetro.Core.Core;
    using Calnetro.Core.Core.Dto;
    using Calnetro.Core.CommonBusiness.Contract.Dto;
    using Calnetro.Core.CommonBusiness.Contract;

    public class SecurityService : ISecurityService
    {

    }
}
