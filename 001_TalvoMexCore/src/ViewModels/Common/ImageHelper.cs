using System;
using TalvoMex.Core.MessagingServices;
using Calnetro.Core.CommonBusiness;
using Calnetro.Core.ExceptionHandling;
using MvvmCross.Plugins.File;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Calnetro.Core.Core.Resolver;

namespace TalvoMex.Core.ViewModels.Common
{
	/// <summary>
	/// Keeps JPEG images named by id in a folder, with the same busy-id waiting as MediaHelper.
	/// </summary>
	public class ImageHelper : IImageHelper
	{
		Guid? _savingId = null;
		Guid? _readingId = null;

		public IMvxFileStore FileStore { get; set; }

		public ImageHelper(IMvxFileStore fileStore)
		{
			FileStore = fileStore;
		}

		public byte[] GetImageData(Guid id, string folderName = "Images")
		{
			try
			{
				// Waits while the same id is being written, so a partial image is not read.
				while (_savingId != null && _savingId.Value == id)
					;

				_readingId = id;

				String fileName = id.ToString() + ".jpg";
				var path = FileStore.PathCombine(folderName, fileName);

				if (!FileStore.Exists(path))
					throw new Exception("Image does not exists for " + id);

				byte[] fileData = null;

				FileStore.TryReadBinaryFile(path, out fileData);

				// Left set if the read throws, which makes later saves of this id wait.
				_readingId = null;

				return fileData;
			}
			catch (Exception ex)
			{
				// Handle Exception
				ExceptionHandler.HandleException(ex, null, true);
				return null;
			}
		}

		/// <summary>
		/// Rejects null or empty data; the folder is created before writing.
		/// </summary>
		public bool SaveImageData(Guid id, byte[] fileData, string folderName = "Images")
		{
			try
			{
				if (fileData == null || fileData.Length == 0)
					throw new ArgumentException("Invalid image data for " + id);

				while (_readingId != null && _readingId.Value == id)
					;

				_savingId = id;

				String fileName = id.ToString() + ".jpg";

				FileStore.EnsureFolderExists(folderName);
				var path = FileStore.PathCombine(folderName, fileName);

				FileStore.WriteFile(path, fileData);

				_savingId = null;

				return true;
			}
			catch (Exception ex)
			{
				// Handle Exception
				ExceptionHandler.HandleException(ex, null, true);
				return false;
			}
		}

		public bool RemoveImageData(Guid id)
		{
			try
			{
				while (_savingId != null && _savingId.Value == id
					|| _readingId != null && _readingId.Value == id)
					;

				// The name here carries a "Product_" prefix and the folder is always "Images", so
				// files written by SaveImageData are not matched.
				String fileName = "Product_" + id.ToString() + ".jpg";

				var path = FileStore.PathCombine("Images", fileName);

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
