/*
 * Declares the Identity class, which has no fields, methods or behavior.
 */
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.CommonBusiness;

namespace TalvoMex.Core.Security
{
    public class Identity
    {

    }
}
