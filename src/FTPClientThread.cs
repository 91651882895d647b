/*
 * Wraps one FTPClient so that each job comes from an FTPLocation. Setting FTPLocation keeps the
 * current client when server, user and password are unchanged; otherwise it closes a connected
 * client and builds a new one that forwards log, progress and file-size events. StartThread logs
 * in if needed, then either ends the session for the DISCONNECT marker or downloads to a temporary
 * file and moves it into the download folder. FTPLocation must be set before StartThread or
 * Disconnect, because _ftpClient is only created in that setter.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace TrainzDownloaderPro
{
	public class FTPClientThread
	{
		/// <summary>
		/// A FileName equal to this value means "close the session" rather than "download a file".
		/// </summary>
		public const string DISCONNECT = "DISCONNECT";
	
		private FTPLocation _ftpLocation;
		private string _tmpFileName;
		private FTPClient _ftpClient;

		public delegate void AddToLogChangeHandler(object sender, LogEventArgs e);
		public event AddToLogChangeHandler AddToLog;

		public delegate void ProgressHandler(object sender, ProgressEventArgs e);
		public event ProgressHandler Progress;

		public delegate void FinishedDownloadingHandler(object sender, EventArgs e);
		public event FinishedDownloadingHandler FinishedDownloading;

		public delegate void FoundFileSizeHandler(object sender, FileSizeEventArgs e);
		public event FoundFileSizeHandler FoundFileSize;

		public FTPLocation FTPLocation
		{
			get
			{
				return _ftpLocation;
			}
			set
			{
				FTPLocation old = _ftpLocation;
				
				this._ftpLocation = value;
			
				bool needsInit = false;
				
				if(old == null)
				{
					needsInit = true;
				}
				else
				{
					// Only server and credentials are compared. A location that differs only in
					// FileName keeps the existing client and its logged-in session.
					if(old.Server.Equals(value.Server) && old.User.Equals(value.User) && old.Password.Equals(value.Password))
					{
						// do nothing
						needsInit = false;
					}
					else
					{
						needsInit = true;
					}
				}
				
				if(needsInit)
				{
					// If client was connected to another server; close that connection...
					if(_ftpClient != null && _ftpClient.IsConnected)
					{
						_ftpClient.Close();
					}

					// The new client starts logged out. StartThread logs it in on first use.
					_ftpClient = new FTPClient(_ftpLocation);
					
					AddListeners();

					System.Console.WriteLine("Init for new FTP Server " + _ftpLocation.Server);
				}
				else
				{
					System.Console.WriteLine("Already init for FTP Server " + _ftpLocation.Server);
				}
			}
		}

		public FTPClientThread()
		{
		}

		private void AddListeners()
		{
			// Each forwarder wraps this class's event as it is at this moment. Handlers must
			// therefore be attached here before FTPLocation is set, or the client will not reach
			// them.
			this._ftpClient.AddToLog += new FTPClient.AddToLogChangeHandler(AddToLog);
			this._ftpClient.Progress += new FTPClient.ProgressHandler(Progress);
			this._ftpClient.FoundFileSize += new FTPClient.FoundFileSizeHandler(FoundFileSize);
		}
		
		/// <summary>
		/// Execution of the download thread
		/// Connect to the server and download file
		/// </summary>
		public void StartThread()
		{			
			try
			{
				if(!_ftpClient.IsConnected)
				{
					_ftpClient.Login();
				}
				
				if(_ftpLocation.FileName.Equals(DISCONNECT))
				{
					_ftpClient.Close();
				}
				else
				{
					string path = Settings.getInstance().DownloadFolder;
					
					// The trailing backslash lets the folder and the file name be joined by plain
					// concatenation.
					if(!path.EndsWith("\\"))
					{
						path += "\\";
					}
					
					string fileName = ParserHelper.StripFileFromFTPLocation(_ftpLocation.FileName);
					// GetFullPath resolves any ".." in the name. For example, folder C:\D\ with
					// name ..\x gives C:\x, which fails the prefix test. A name that resolves to
					// the folder itself fails the length test.
					string baseFolder = Path.GetFullPath(path);
					string destination = Path.GetFullPath(path + fileName);
					
					if(!destination.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase) || destination.Length <= baseFolder.Length)
					{
						throw new FtpException("Invalid file name: " + fileName);
					}
					
					// The download goes to a temporary file, and only a complete transfer is moved
					// to the destination.
					_tmpFileName = FileHelper.GetTemporaryFileName();
					
					// Download given file
					_ftpClient.Download(_ftpLocation.FileName, _tmpFileName);
					
					FileHelper.MoveFile(_tmpFileName, destination);

					// Listeners get null instead of an EventArgs instance.
					FinishedDownloading(this, null);
				}
			}
			catch(Exception e)
			{
				// A failed download or move leaves no temporary file behind.
				CancelDownload();
				// An exception thrown while logging the failure is dropped, so nothing leaves
				// StartThread.
				try
				{
					AddToLog(this, new LogEventArgs(Language.getInstance().GetLang(46)+" "+e.Message));
				}
				catch(Exception)
				{
				}
			}
		}
		
		/// <summary>
		/// Send request to FTP Client to disconnect
		/// </summary>
		public void Disconnect()
		{
			try
			{
				if(_ftpClient.IsConnected)
				{
					_ftpClient.Close();
				}
			}
			catch(Exception e)
			{
				AddToLog(this, new LogEventArgs(Language.getInstance().GetLang(47)+e.Message));
			}
		}
		
		/// <summary>
		/// Send request to FTP Client to remove temporary download file
		/// </summary>
		public void CancelDownload()
		{
			FileHelper.DeleteFile(_tmpFileName);
		}
	}
}
