/*
 * Declares FilePickerService as an IFilePickerService implementation with an empty body.
 */
using IO = System.IO;

namespace TalvoMex.Core.FilePicker
{
    public class FilePickerService : IFilePickerService
    {
    }
}
