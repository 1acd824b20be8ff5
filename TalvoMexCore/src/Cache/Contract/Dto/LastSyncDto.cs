/*
 * Carries one timestamp, Date, as a plain data object.
 */
using System;

namespace TalvoMex.Core.Cache.Contract.Dto
{
    public class LastSyncDto
    {
        public DateTime Date { get; set; }
    }
}
