/*
 * Holds fixed identifier strings for code to refer to by name, one for each tracked kind of
 * activity: login, course views and edits, category, module and page edits, Q&A comments and
 * posts, tenant switching, course start and end, page and assessment views, and assessment
 * submissions. Values are written as GUID text, some in upper case and some in lower case, and are
 * kept as strings rather than Guid values.
 */
namespace TalvoMex.Core.Activity
{
    public static class ActivityLogHelper
    {
        public static string TrackLoginId = "7247053a-43b8-41ab-a323-119879677722";

        //Course  
        public static string ViewCourseId = "de24cace-839e-4632-b4b5-15822de73236";
        public static string InsertCourseId = "750405d2-7022-46e3-87c2-2a01c82bb102";
        public static string UpdateCourseId = "664e5d10-9144-40f0-9b10-4a84e666b0d6";

        //Category
        public static string InsertCategoryId = "FA6D88B6-FEE2-4717-89A9-E8093C9F1450";
        public static string UpdateCategoryId = "46ABB81A-E884-4F9F-BDDF-347345F44EE2";

        //Module
        public static string InsertModuleId = "95442e76-ad93-4a5d-9d84-118a0f143309";
        public static string UpdateModuleId = "6ded5c2d-32ac-494e-ba12-ea49501e61ac";

        //Page
        public static string InsertPageId = "C98DF9C0-7C7A-446F-AD38-AF7F1C0EE257";
        public static string UpdatePageId = "47E7A978-A607-4507-BADF-73664051B18A";

        //Comments
        public static string QnACommentId = "a48a8dea-b983-4d30-b188-b335a8e0fd0a";

        //Posts
        public static string QnAPostId = "29de8003-9ac2-4420-ac4e-66575c8fa1a1";

        //Tenant
        public static string SwitchTenantId = "64810a9a-9050-4e69-9d3e-00eaf5088f4e";

        //Course Scope
        public static string StartCourseId = "e905c3b9-a9e5-42b9-98f7-867d806a02d9";
        /// <summary>
        /// StartCourseId and EndCourseId are two separate ids, so a course start and its end are
        /// two distinct entries rather than one entry with a flag.
        /// </summary>
        public static string EndCourseId = "057c87a2-a95d-45e2-bd20-d9e86615ad47";

        //Assessments
        public static string SubmitAssessmentId = "3e9317b5-9b83-4c5c-895a-e2c76f8a2ff7";

        //Page Scope  
        public static string ViewPageId = "9736af8f-493e-4947-9920-b14a381ffc60";

        //Assessment Scope
        public static string ViewAssessmentId = "2305a936-31da-4f63-ba61-37d04263e41e";

        //Standalone Assessments
        public static string ViewStandaloneAssessmentId = "A0F37821-043D-4095-8CEE-92F7A4D1FD01";
        /// <summary>
        /// Standalone assessments get their own view and submit ids, distinct from ViewAssessmentId
        /// and SubmitAssessmentId, so the two kinds of assessment can be told apart.
        /// </summary>
        public static string SubmitStandaloneAssessmentId = "4E8A0678-ACD7-47F9-AA86-9811C7F66B90";


    }
}
