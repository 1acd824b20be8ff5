namespace TalvoMex.Core.FilePicker
{
    /// <summary>
    /// Implemented by FilePickerService, whose body is empty, so this declares no members.
    /// </summary>
    public interface IFilePickerService
    {
    }
}
