using System;
using MvvmCross.Plugins.File;

namespace TalvoMex.Core.MessagingServices
{
    /// <summary>
    /// JPEG images named by id, implemented by ImageHelper.
    /// </summary>
    public interface IImageHelper
    {
        IMvxFileStore FileStore { get; set; }

        byte[] GetImageData(Guid id, string folderName = "Images");

        bool SaveImageData(Guid id, byte[] fileData, string folderName = "Images");

        bool RemoveImageData(Guid id);
    }
}
