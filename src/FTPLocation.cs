using System;

namespace TrainzDownloaderPro
{
	[Serializable]
	/// <summary>
	/// Stores an FTPLocation. An FTPLocation is an URL to FTP to
	/// and download a file.
	/// </summary>
	public class FTPLocation
	{
		private string _server;
		private string _user;
		private string _password;
		private string _filename;
		
		public string Server
		{ get { return _server; } set { _server = value; } }
		
		public string User
		{ get { return _user; } set { _user = value; } }
		
		public string Password
		{ get { return _password; } set { _password = value; } }
		
		public string FileName
		{ get { return _filename; } set { _filename = value; } }
		
		public FTPLocation()
		{
			_server = "";
			_user = "";
			_password = "";
			_filename = "";
		}
		
		/// <summary>
		/// Parts missing from the URL stay empty, as in a new FTPLocation.
		/// </summary>
		public FTPLocation(string ftpURL) : this()
		{
			if(!ftpURL.StartsWith("ftp://"))
			{
				throw new Exception("Internal error in FTPLocation constructor. ftpURL = " + ftpURL);
			}
			else
			{
				string rest = ftpURL.Substring(6);
				
				int index = rest.IndexOf(":");
				
				if(index > -1)
				{
					_user = rest.Substring(0, index).Trim();
					
					rest = rest.Substring(index + 1);

					index = rest.IndexOf("@");
					
					if(index > -1)
					{
						_password = rest.Substring(0, index).Trim();

						rest = rest.Substring(index + 1);
					
						index = rest.IndexOf("/");
					
						if(index > -1)
						{
							_server = rest.Substring(0, index).Trim();
						
							_filename = rest.Substring(index).Trim();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// All four fields are strings, so the copy shares no mutable state with the original.
		/// </summary>
		public FTPLocation(FTPLocation original)
		{
			this._filename = original._filename;
			this._user = original._user;
			this._password = original._password;
			this._server = original._server;
		}
	}
}
