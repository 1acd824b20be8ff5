/*
 * Defines the callbacks an assessment view holder raises for a question's audio: start and stop
 * recording, delete, play and pause. It also raises a seek callback that takes only a position.
 */
using TalvoMex.Core.Course.Contract.Dto;

namespace TalvoMex.Droid.Views.Forms.ViewHolders
{
    public interface IAssessmentClickListener
    {
        void StartRecordingClick(QuestionDto question);
        void StopRecordingClick(QuestionDto question);
        void DeleteAudio(QuestionDto question);
        void PlayAudio(QuestionDto question);
        void PauseAudio(QuestionDto question);
        void SeekAudio(int pos);
    }
}
