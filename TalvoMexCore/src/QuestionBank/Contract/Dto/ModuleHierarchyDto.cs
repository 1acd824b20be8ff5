/*
 * Holds a Guid key, a nullable Guid parent, title and type strings and a selected flag; parent
 * stays null when unset.
 */
using System;
using Calnetro.Core.Core.Dto;
namespace TalvoMex.Core.QuestionBank.Contract.Dto
{
    public class ModuleHierarchyDto
    {
		public Guid key
		{
			get;
			set;
		}

		public Guid? parent
		{
			get;
			set;
		}

		public String title
		{
			get;
			set;
		}

		public String type
		{
			get;
			set;
		}

		public bool selected {
			get;
			set;
		}

    }
}
