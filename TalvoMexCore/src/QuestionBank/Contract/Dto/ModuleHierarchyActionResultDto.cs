/*
 * Extends ActionResultDto with a ModuleHierarchies list, which stays null until assigned.
 */
using System.Collections.Generic;
using Calnetro.Core.Core.Dto;

namespace TalvoMex.Core.QuestionBank.Contract.Dto
{
	public class ModuleHierarchyActionResultDto:ActionResultDto
	{
		#region properties

		public List<ModuleHierarchyDto> ModuleHierarchies
		{
			get;
			set;

		}

		#endregion
	}
}
