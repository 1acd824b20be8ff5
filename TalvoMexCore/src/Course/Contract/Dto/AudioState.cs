namespace TalvoMex.Core.Course.Contract.Dto
{
    /// <summary>
    /// State of the audio recorder of an AudioWithText question.
    /// </summary>
    public enum AudioState
    {
        Initial = 0,
        Record = 1,
        Stop = 2,
        Play = 3,
        Pause = 4
    }
}
