/*
 * Resolves paths for IFileHelper under the current activity's app-specific external Downloads
 * folder. FullPath joins a relative path onto that root.
 */
using System;
using System.IO;
using Calnetro.Core.Files;
using Android.OS;
using TalvoMex.Droid.Utilities;

namespace TalvoMex.Droid.Files
{
    /// <summary>
    /// Implements our IFileHelper for Xamarin.Android.
    /// </summary>
    public class FileHelper : IFileHelper
    {
        public string FullPath(string path)
        {
            // Path.Combine returns an absolute path argument unchanged instead of placing it under
            // the root.
            return Path.Combine(Helper.CurrentActivity.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).AbsolutePath, path);
        }

        public string GetFolderRootPath()
        {
            return Helper.CurrentActivity.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).AbsolutePath;
        }
    }
}
