/*
 * Stores and reads JPEG bytes as files named "<id>.jpg" in the file store, "Images" by default. A
 * lock and two id fields make a call wait while another call works on the same id, and calls on
 * other ids are not held up. Failures are passed to ExceptionHandler, and the caller gets null or
 * false instead of an exception.
 */
using System;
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
	public class ImageHelper : IImageHelper
	{
		/// <summary>
		/// The ids of the save and the read in progress; a waiting call compares its own id against
		/// these.
		/// </summary>
		Guid? _savingId = null;
		Guid? _readingId = null;
		object _busyLock = new object();

		public IMvxFileStore FileStore { get; set; }

		public ImageHelper(IMvxFileStore fileStore)
		{
			FileStore = fileStore;
		}

		public byte[] GetImageData(Guid id, string folderName = "Images")
		{
			try
			{
				lock (_busyLock)
				{
					// Monitor.Wait releases the lock for up to 10 ms and then checks again, so
					// this loop polls until the save of this id has finished.
					while (_savingId != null && _savingId.Value == id)
						Monitor.Wait(_busyLock, 10);

					_readingId = id;
				}

				String fileName = id.ToString() + ".jpg";
				var path = FileStore.PathCombine(folderName, fileName);

				// A missing file goes to the catch, which makes this method return null.
				if (!FileStore.Exists(path))
					throw new Exception("Image does not exists for " + id);

				byte[] fileData = null;

				FileStore.TryReadBinaryFile(path, out fileData);

				// Also cleared in the catch below, so a failed read does not keep later saves of this id
				// waiting.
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

		public bool SaveImageData(Guid id, byte[] fileData, string folderName = "Images")
		{
			try
			{
				// Null or empty data is rejected before the lock is taken, so no id is marked as
				// saving and the method returns false.
				if (fileData == null || fileData.Length == 0)
					throw new ArgumentException("Invalid image data for " + id);

				lock (_busyLock)
				{
					while (_readingId != null && _readingId.Value == id)
						Monitor.Wait(_busyLock, 10);

					_savingId = id;
				}

				String fileName = id.ToString() + ".jpg";

				FileStore.EnsureFolderExists(folderName);
				var path = FileStore.PathCombine(folderName, fileName);

				FileStore.WriteFile(path, fileData);

				// Clearing the id lets reads and removes waiting on this id go ahead.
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

		public bool RemoveImageData(Guid id)
		{
			try
			{
				lock (_busyLock)
				{
					// Removal waits until neither a save nor a read of this id is in progress.
					while (_savingId != null && _savingId.Value == id
						|| _readingId != null && _readingId.Value == id)
						Monitor.Wait(_busyLock, 10);
				}

				// The folder is always "Images", so only images SaveImageData wrote there are matched.
				String fileName = id.ToString() + ".jpg";

				var path = FileStore.PathCombine("Images", fileName);

				// A missing file makes this return false through the catch.
				if (!FileStore.Exists(path))
					throw new Exception("Product image does not exists for " + id);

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
	}
}
