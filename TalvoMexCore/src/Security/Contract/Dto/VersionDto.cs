/*
 * Describes one app version with AndroidUrl and IosUrl download links and flags for mandatory,
 * forced, optional and up-to-date states; the flags are independent booleans with no logic tying
 * them together.
 */
using System;

namespace TalvoMex.Core.Security.Contract.Dto
{
	public class VersionDto
	{
		#region properties

		public Guid Id
		{
			get;
			set;
		}
		public string Version
		{
			get;
			set;
		}
		public bool Mandatory
		{
			get;
			set;
		}
		public int Sorder
		{
			get;
			set;
		}
		public string AndroidUrl
		{
			get;
			set;
		}

		public string IosUrl
		{
			get;
			set;
		}

		public bool ShouldForceUpdate {
			get;
			set;
		}

		public bool IsOptionalUpdate {
			get;
			set;
		}

		public bool IsUpdateToDate {
			get;
			set;
		}

		#endregion
	}
}
