namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// Kind of a form. Forms that are not RHS forms carry 0.
    /// </summary>
    public enum AssessmentType
    {
        RHS = 1
    }
}
