namespace TalvoMex.Core.Course.Contract
{
    /// <summary>
    /// Implemented by CourseService, whose body is empty, so this declares no members.
    /// </summary>
    public interface ICourseService
    {
    }
}
