/*
 * Holds one tag: Guid Id, Name, TenantId and an IsSelected flag that defaults to false.
 */
using System;
using Calnetro.Core.Core.Dto;
using Calnetro.Core.CommonBusiness.Dto;

namespace TalvoMex.Core.QuestionBank.Contract.Dto
{
    public class QuestionTagDto
	{
		#region Properties
        public Guid Id { get; set; }
        public String Name {get; set;}
		public Guid TenantId {get;set;}
		public bool IsSelected { get; set; } 

		#endregion
    }
}
