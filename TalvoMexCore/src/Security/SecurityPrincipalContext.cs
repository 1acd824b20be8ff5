/*
 * Declares SecurityPrincipalContext in the security namespace as a class with no members.
 */
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using Calnetro.Core.Core.Dto;
using Calnetro.Core.CommonBusiness.Contract;
using Calnetro.Core.CommonBusiness.Contract.Dto;
using Calnetro.Core.Core;
namespace TalvoMex.Core.Security
{
	public class SecurityPrincipalContext
    {
			
    }
}
