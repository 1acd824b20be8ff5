/*
 * Declares file storage over IMvxFileStore. A file is addressed either by an id, a folder and an
 * extension, which default to "Images" and ".jpg", or by a plain file name. Directory and delete
 * calls take a root that defaults to "Content".
 */
using System;
using MvvmCross.Plugins.File;

namespace TalvoMex.Core.MessagingServices
{
    /// <summary>
    /// Files named by id in a folder of the file store, implemented by MediaHelper.
    /// </summary>
    public interface IMediaHelper
    {
        bool IsDownloadSupported { get; set; }

        IMvxFileStore FileStore { get; set; }

        string CreateDirectory(string directoryName, string folderName, string fileName, byte[] fileData = null,
            string root = "Content");

        byte[] Get(Guid id, string folderName = "Images", string extension = ".jpg");

        string GetLocalFilePath(Guid id, string folderName = "Images", string extension = ".jpg");

        bool Save(Guid id, byte[] fileData, string folderName = "Images", string extension = ".jpg");

        /// <summary>
        /// Same defaults as the Guid overload, for callers whose ids are ints.
        /// </summary>
        bool Save(int id, byte[] fileData, string folderName = "Images", string extension = ".jpg");

        bool Remove(Guid id, string folderName = "Images", string extension = ".jpg");

        bool IsFileDownloaded(string path);

        void DeleteFile(string path, string root = "Content");

        void DeleteAllLocalContent(string path);

        string CreateDocs(string directoryName, string folderName, string fileName, byte[] fileData = null,
            string root = "Content");

        /// <summary>
        /// This overload has no defaults, so the caller names both the file and the folder.
        /// </summary>
        bool Save(string fileName, byte[] fileData, string folderName);
    }
}
