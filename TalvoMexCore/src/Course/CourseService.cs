/*
 * Declares CourseService as an ICourseService implementation whose class body contains no members.
 */
using TalvoMex.Core.Course.Contract;
using TalvoMex.Core.Course.Contract.Dto;
using TalvoMex.Core.Forms.Contract;
using TalvoMex.Core.Security.Contract;
using TalvoMex.Core.Security.Contract.Dto;
using TalvoMex.Core.Tenant.Contract;
using TalvoMex.Core.Tenant.Contract.Dto;

namespace TalvoMex.Core.Course
{
    public class CourseService : ICourseService
    {
    }
}
