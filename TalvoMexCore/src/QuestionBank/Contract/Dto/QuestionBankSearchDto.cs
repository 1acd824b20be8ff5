/*
 * Search filter whose only field is a tenant Guid.
 */
using System;

namespace TalvoMex.Core.QuestionBank.Contract.Dto
{
	public class QuestionBankSearchDto

	{
		public Guid TenantId
		{
			get;
			set;
		}
	}
}
