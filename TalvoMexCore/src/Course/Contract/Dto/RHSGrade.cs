namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// Grade of an RHS form entry, from its score.
    /// </summary>
    public enum RHSGrade
    {
        A = 0,
        B = 1,
        C = 2,
        D = 3,
        F = 4
    }
}
