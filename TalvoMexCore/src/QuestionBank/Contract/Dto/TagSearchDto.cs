/*
 * Tag search filter with optional QuestionId and AssessmentId, null when unset, plus a TenantId.
 */
using System;
namespace TalvoMex.Core.QuestionBank.Contract.Dto
{
	public class TagSearchDto
	{
        public Guid? QuestionId {
            get;
            set;
        }
        public Guid? AssessmentId {
            get;
            set;
        }
		public Guid TenantId
		{
			get;
			set;
		}
	}
}
