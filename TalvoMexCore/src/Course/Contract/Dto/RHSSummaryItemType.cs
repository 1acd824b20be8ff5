namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// Row of the RHS summary.
    /// </summary>
    public enum RHSSummaryItemType
    {
        Total = 0,
        External = 1,
        Internal = 2,
        Flagged = 3
    }
}
