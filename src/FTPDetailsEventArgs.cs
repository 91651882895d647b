using System;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Event class for sending retrieved FTP details.
 	/// </summary>
	public class FTPDetailsEventArgs : System.EventArgs
	{
		private FTPLocation _ftpLocation;

		/// <summary>
		/// returns the retrieved ftp location
		/// </summary>
		public FTPLocation FTPLocation
		{
			// Read-only; set once by the constructor.
			get{return _ftpLocation;}
		}

		/// <summary>
		/// constructs the new event object.
		/// </summary>
		/// <param name="theFTPLocation"></param>
		public FTPDetailsEventArgs(FTPLocation theFTPLocation)
		{
			_ftpLocation = theFTPLocation;
		}
	}
}
