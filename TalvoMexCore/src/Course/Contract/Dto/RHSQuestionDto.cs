/*
 * Holds one RHS question's answer data: marked-evidence flags and answers, internal and external
 * scores, physical infrastructure fields, and three follow-up questions.
 */
using Newtonsoft.Json;

namespace TalvoMex.Core.Course.Contract.Dto
{
    public class RHSQuestionDto
    {
        public bool IsObservationMarked { get; set; }
        public bool IsDocumentsMarked { get; set; }
        public bool IsChildMarked { get; set; }
        public bool IsStaffMarked { get; set; }

        public QuestionDto Question1 { get; set; }
        public QuestionDto Question2 { get; set; }
        public QuestionDto Question3 { get; set; }

        public bool? IsObservationAns { get; set; }
        public bool? IsDocumentAns { get; set; }
        public bool? IsChildAns { get; set; }
        public bool? IsStaffAns { get; set; }
        public double? InternalScore { get; set; }
        public double? ExternalScore { get; set; }

        public string PhysicalInfraNumber { get; set; }
        public string PhysicalInfraArea { get; set; }
        public string PhysicalInfraComment { get; set; }

        [JsonIgnore]
        public QuestionDto SelectedExternalQuestion
        {
            // Picks the follow-up question by exact ExternalScore: 0 gives Question1, 0.5 gives
            // Question2 and 1 gives Question3. A null score or any other value, such as 0.25,
            // gives null. QuestionDto.IsValidated validates the returned question for RHSScore and
            // RHSBonus, and the property is JsonIgnore, so it is not serialized.
            get
            {
                QuestionDto ques = null;
                if(ExternalScore.HasValue)
                {
                    if (ExternalScore.Value == 0)
                        ques = Question1;
                    else if (ExternalScore.Value == 0.5)
                        ques = Question2;
                    else if (ExternalScore.Value == 1)
                        ques = Question3;
                }

                return ques;
            }
        }
    }
}
