/*
 * Search filter with a Guid TenantId and optional SearchId and PageId, which stay null when unset;
 * IsQuestion defaults to false.
 */
using System;

namespace TalvoMex.Core.QuestionBank.Contract.Dto
{
    public class ModuleHierarchySearchDto
    {
        public Guid TenantId
        {
            get;
            set;
        }
        public Guid? SearchId 
        {
            get;
            set;
        }
        public bool IsQuestion
        {
            get;
            set;
        }
        public Guid? PageId{
            get;
            set;
        }

    }
}
