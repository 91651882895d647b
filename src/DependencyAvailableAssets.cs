/*
 * A single lazily created instance loads two lists of folder names once: internal content and
 * available content. It answers whether an asset's folder name appears in either list, or whether
 * the asset's file exists anywhere under the download folder. Both lists are read on the first
 * access to Instance and are not reloaded, so later changes on disk are not seen.
 */
using System;
using System.Collections;

namespace TrainzDownloaderPro
{
	public class DependencyAvailableAssets
	{
		private ArrayList _internalAssets;
		private ArrayList _availableAssets;
		private static volatile DependencyAvailableAssets _instance = null;
		private static object _locker = new object();
	
		private DependencyAvailableAssets()
		{
			_internalAssets = FileHelper.GetInternalAssets();
			_availableAssets = FileHelper.GetAvailableContents();
		}

		/// <summary>
		/// Checking and creating inside the lock means concurrent first callers build only one
		/// instance.
		/// </summary>
		public static DependencyAvailableAssets Instance
		{
			get
			{
				lock(_locker)
				{
					if(_instance == null)
						_instance = new DependencyAvailableAssets();
				}
				return _instance;
			}	
		}

		/// <summary>
		/// Uses exact, case-sensitive equality against the folder name from ParserHelper. The
		/// internal list was lower-cased, with colons turned into underscores, when it was loaded.
		/// </summary>
		public bool IsInternalAsset(Asset theAsset)
		{
			bool exists = false;
			string folderName = ParserHelper.GetFolderName(theAsset);
		
			foreach(string str in _internalAssets)
			{
				if(str.Equals(folderName))
				{
					exists = true;
					break;
				}
			}
			return exists;
		}
	
		/// <summary>
		/// Same linear search as IsInternalAsset, but over the list built by
		/// FileHelper.GetAvailableContents.
		/// </summary>
		public bool IsAvailableAsset(Asset theAsset)
		{
			bool exists = false;
			string folderName = ParserHelper.GetFolderName(theAsset);
		
			foreach(string str in _availableAssets)
			{
				if(str.Equals(folderName))
				{
					exists = true;
					break;
				}
			}
			return exists;
		}

		/// <summary>
		/// Searches the download folder and all its subfolders recursively for the name
		/// StripFileFromFTPLocation returns for the asset's FTP file name.
		/// </summary>
		public bool IsInDownloadFolder(Asset theAsset)
		{
			string downloadFolder = Settings.getInstance().DownloadFolder;
			string filename = ParserHelper.StripFileFromFTPLocation(theAsset.FTPLocation.FileName);

			return FileHelper.FileExistsInFolder(downloadFolder, ref filename);
		}
	}
}
