namespace TalvoMex.Core.Course.Contract
{
    /// <summary>
    /// Implemented by CourseDelegate, which adds nothing to BaseDelegate, so this declares no
    /// members.
    /// </summary>
    public interface ICourseDelegate
    {
    }
}
