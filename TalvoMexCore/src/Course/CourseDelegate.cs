/*
 * Provides ICourseDelegate through BaseDelegate, adding only a parameterless constructor.
 */
using TalvoMex.Core.Course.Contract;
using Calnetro.Core.Core;

namespace TalvoMex.Core.Course
{
    public class CourseDelegate : BaseDelegate, ICourseDelegate
    {
        public CourseDelegate() 
        {
        }    
    }
}
