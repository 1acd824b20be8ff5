/*
 * Pairs a VersionDto with a ResultStatus; the empty constructor leaves Version null until
 * assigned.
 */
using System;

namespace TalvoMex.Core.Security.Contract.Dto
{
    public class VersionResultDto
    {
        #region Constructor
		public VersionResultDto()
		{
		}
		#endregion

        #region properties

		public VersionDto Version
		{
			get;
			set;

		}

		public ResultStatus Status
		{
			get;
			set;

		}

        #endregion
    }
}
