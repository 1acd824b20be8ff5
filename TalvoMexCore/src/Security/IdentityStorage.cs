/*
 * Declares the IdentityStorage class, which has no fields, methods or behavior.
 */
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;

using TalvoMex.Core.CommonBusiness;
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.Security
{
    public class IdentityStorage
    {
    }
}
