/*
 * Generalizes image storage to any extension, storing files named id plus extension, by default
 * ".jpg" in "Images". Get, GetLocalFilePath, the Guid Save and Remove share one lock and the
 * saving and reading ids, so a call on an id waits while another call is busy with that same id.
 * Failures are passed to ExceptionHandler and come back as null or false. The remaining methods
 * work on paths the caller gives and do no waiting.
 */
using System;
using System.IO;
using System.Threading;
using TalvoMex.Core.MessagingServices;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.ExceptionHandling;
using MvvmCross.Plugins.File;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core.Resolver;

namespace TalvoMex.Core.ViewModels.Common
{
	public class MediaHelper : IMediaHelper
	{
		/// <summary>
		/// One id each for the write and the read in progress; callers with the same id wait until
		/// it clears, while other ids go straight through.
		/// </summary>
		Guid? _savingId = null;
		Guid? _readingId = null;
		object _busyLock = new object();

		/// <summary>
		/// Takes the file store from the resolver and turns downloads on. The constructor that
		/// receives a store leaves IsDownloadSupported at false.
		/// </summary>
		public MediaHelper()
		{
			IsDownloadSupported = true;
			FileStore = Calnetro.Core.Core.Resolver.CurrentResolver.Resolve<MvvmCross.Plugins.File.IMvxFileStore>();
		}

		public bool IsDownloadSupported { get; set; }

		public string CreateDirectory(string directoryName, string folderName, string fileName, byte[] fileData = null,
			string root = "Content")
		{
			return String.Empty;
		}

		public IMvxFileStore FileStore { get; set; }

		public MediaHelper(IMvxFileStore fileStore)
		{
			FileStore = fileStore;
		}

		/// <summary>
		/// Builds folder plus id plus extension; with the defaults, this is
		/// "Images/&lt;id&gt;.jpg".
		/// </summary>
		public byte[] Get(Guid id, string folderName = "Images", string extension = ".jpg")
		{
			try
			{
				// Waits while the same id is being written so a half-written file is not read.
				lock (_busyLock)
				{
					while (_savingId != null && _savingId.Value == id)
						Monitor.Wait(_busyLock, 10);

					_readingId = id;
				}

				String fileName = id.ToString() + extension;
				var path = FileStore.PathCombine(folderName, fileName);

				if (!FileStore.Exists(path))
					throw new Exception("File does not exists for " + id);

				byte[] fileData = null;

				FileStore.TryReadBinaryFile(path, out fileData);

				// Also cleared in the catch below, so a failed read does not keep later saves or removes
				// of it waiting.
				_readingId = null;

				return fileData;
			}
			catch (Exception ex)
			{
				if (_readingId == id) _readingId = null;
				// Handle Exception
				ExceptionHandler.HandleException(ex, null, true);
				return null;
			}
		}

		/// <summary>
		/// Does the same wait and existence check as Get but returns the path without reading the
		/// file, and a missing file gives null.
		/// </summary>
		public string GetLocalFilePath(Guid id, string folderName = "Images", string extension = ".jpg")
		{
			try
			{
				lock (_busyLock)
				{
					while (_savingId != null && _savingId.Value == id)
						Monitor.Wait(_busyLock, 10);

					_readingId = id;
				}

				String fileName = id.ToString() + extension;
				var path = FileStore.PathCombine(folderName, fileName);

				if (!FileStore.Exists(path))
					throw new Exception("File does not exists for " + id);

				_readingId = null;
				return path;
			}
			catch (Exception ex)
			{
				if (_readingId == id) _readingId = null;
				// Handle Exception
				ExceptionHandler.HandleException(ex, null, true);
				return null;
			}
		}

		/// <summary>
		/// Waits while the same id is being read, then marks it as saving so reads and removes of
		/// that id wait until the write ends.
		/// </summary>
		public bool Save(Guid id, byte[] fileData, string folderName = "Images", string extension = ".jpg")
		{
			try
			{
				if (fileData == null || fileData.Length == 0)
					throw new ArgumentException("Invalid data for " + id);

				lock (_busyLock)
				{
					while (_readingId != null && _readingId.Value == id)
						Monitor.Wait(_busyLock, 10);

					_savingId = id;
				}

				String fileName = id.ToString() + extension;

				FileStore.EnsureFolderExists(folderName);
				var path = FileStore.PathCombine(folderName, fileName);

				FileStore.WriteFile(path, fileData);

				_savingId = null;

				return true;
			}
			catch (Exception ex)
			{
				if (_savingId == id) _savingId = null;
				// Handle Exception
				ExceptionHandler.HandleException(ex, null, true);
				return false;
			}
		}

		/// <summary>
		/// The busy fields hold Guids only, so this overload writes without any waiting. For
		/// example, id 7 with the defaults gives "Images/7.jpg".
		/// </summary>
		public bool Save(int id, byte[] fileData, string folderName = "Images", string extension = ".jpg")
		{
			try
			{
				if (fileData == null || fileData.Length == 0)
					throw new ArgumentException("Invalid data for " + id);

				String fileName = id.ToString() + extension;

				FileStore.EnsureFolderExists(folderName);
				var path = FileStore.PathCombine(folderName, fileName);

				FileStore.WriteFile(path, fileData);

				return true;
			}
			catch (Exception ex)
			{
				// Handle Exception
				ExceptionHandler.HandleException(ex, null, true);
				return false;
			}
		}

		/// <summary>
		/// The folder and extension must match the ones used when saving, or the file is not found
		/// and this returns false.
		/// </summary>
		public bool Remove(Guid id, string folderName = "Images", string extension = ".jpg")
		{
			try
			{
				lock (_busyLock)
				{
					while (_savingId != null && _savingId.Value == id
						|| _readingId != null && _readingId.Value == id)
						Monitor.Wait(_busyLock, 10);
				}

				String fileName = id.ToString() + extension;

				var path = FileStore.PathCombine(folderName, fileName);

				if (!FileStore.Exists(path))
					throw new Exception("Data does not exists for " + id);

				FileStore.DeleteFile(path);

				return true;
			}
			catch (Exception ex)
			{
				// Handle Exception
				ExceptionHandler.HandleException(ex, null, true);
				return false;
			}
		}

		/// <summary>
		/// Checks the path exactly as given; it is not built from an id.
		/// </summary>
		public bool IsFileDownloaded(string path)
		{
			return FileStore.Exists(path);
		}

		/// <summary>
		/// Does nothing when the file is absent, whereas Remove reports a missing file as false.
		/// </summary>
		public void DeleteFile(string path, string root = "Content")
		{
			if (FileStore.Exists(path))
				FileStore.DeleteFile(path);
		}

		/// <summary>
		/// Deletes the folder and everything under it, but only when the folder exists.
		/// </summary>
		public void DeleteAllLocalContent(string path)
		{
			if (FileStore.FolderExists(path))
				FileStore.DeleteFolder(path, true);
		}


		public string CreateDocs(string directoryName, string folderName, string fileName, byte[] fileData = null,
			string root = "Content")
		{
			return "";
		}

		public bool Save(string fileName, byte[] fileData, string folderName)
		{
			return false;
		}
	}
}
