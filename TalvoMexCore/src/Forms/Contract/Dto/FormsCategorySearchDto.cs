/*
 * Scopes a forms category query to one tenant, language and user, all given as non-nullable
 * integers.
 */
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Security.Contract.Dto;

namespace TalvoMex.Core.Forms.Contract.Dto
{
    public class FormsCategorySearchDto
    {
        
        public int TenantId { get; set; }
        public int LanguageId { get; set; }
        public int UserId { get; set; }
    }
}
