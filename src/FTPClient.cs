using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Holds one control connection, and each command stores its reply in result and resultCode.
	/// All calls share the buffer and these fields, so they must not overlap.
	/// </summary>
	public class FTPClient
	{
		private static int BUFFER_SIZE = 1024;
		private static Encoding ASCII = Encoding.ASCII;
		
		public delegate void AddToLogChangeHandler(object sender, LogEventArgs e);
		public delegate void ProgressHandler(object sender, ProgressEventArgs e);
		public delegate void FoundFileSizeHandler(object sender, FileSizeEventArgs e);
		
		public event AddToLogChangeHandler AddToLog;
		public event ProgressHandler Progress;
		public event FoundFileSizeHandler FoundFileSize;
		
		private string remotePath = ".";
		private string message = null;
		private string result = null;
		private int bytes = 0;
		private int resultCode = 0;
		private bool loggedin = false;
		private bool binMode = false;
		private byte[] buffer = new byte[BUFFER_SIZE];
		private Socket clientSocket = null;
		private int timeoutSeconds = 10;
		
		private FTPLocation _ftpLocation;
		
		private bool verboseDebugging = false;

		public FTPClient(FTPLocation ftpLocation)
		{
			_ftpLocation = ftpLocation;
		}
		
		/// <summary>
		/// Only closes the socket. No QUIT is sent from the finalizer.
		/// </summary>
		~FTPClient()
		{
			cleanup();
		}

		/// <summary>
		/// Cleanup the resources
		/// </summary>
		private void cleanup()
		{
			if(clientSocket != null)
			{
				clientSocket.Close();
				clientSocket = null;
			}
			loggedin = false;
			// A new connection starts in ASCII mode.
			binMode = false;
		}
		
		/// <summary>
		/// Return true if connected to an FTP server
		/// </summary>
		public bool IsConnected
		{
			get
			{
				bool b = false;
				
				if(clientSocket != null)
				{
					b = clientSocket.Connected;
				}
				
				return b;
			}
		}

		/// <summary>
		/// Add the given string to the log
		/// </summary>
		/// <param name="text"></param>
		private void AddLog(string text, string sender)
		{
			Console.WriteLine("FTPClient.AddLog: " + text);
			// Raises the event with no null check, so a subscriber must be attached before any
			// call that logs, including Login and Close.
			AddToLog(this, new LogEventArgs(text));
		}
		
		/// <summary>
		/// Get/set binary mode.
		/// </summary>
		public bool BinaryMode
		{
			get
			{
				return this.binMode;
			}
			set
			{
				if(this.binMode == value)
				{
					return;
				}
				
				if(value)
				{
					sendCommand("TYPE I");
				}
				else
				{
					sendCommand("TYPE A");
				}
				if(this.resultCode != 200)
				{
					// Substring(4) drops the three-digit reply code and the character after it.
					// For "500 Unknown" the message is "Unknown".
					throw new FtpException(result.Substring(4));
				}
				this.binMode = value;
			}
		}

		/// <summary>
		/// Login to the FTP Server with the user name and password and establish a connection
		/// </summary>
		public void Login()
		{
			if(this.loggedin)
			{
				Close();
			}
			AddLog(Language.getInstance().GetLang(25)+" "+_ftpLocation.Server, "FtpClient");

			IPAddress ip = null;
			IPEndPoint ep = null;

			try
			{
				clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				// Only the first resolved address is tried, on the standard FTP control port 21.
				ip = Dns.Resolve(_ftpLocation.Server).AddressList[0];
				ep = new IPEndPoint(ip, 21);
				clientSocket.Connect(ep);
			}
			catch(Exception ex)
			{
				if(clientSocket != null)
				{
					clientSocket.Close();
				}
				throw new FtpException(Language.getInstance().GetLang(26), ex);
			}

			// The server greeting (220) has to be read before USER is sent, or every later reply
			// would be off by one.
			readResponse();
			if(this.resultCode != 220)
			{
				Close();
				throw new FtpException(result.Substring(4));
			}

			sendCommand("USER "+_ftpLocation.User);

			// A 230 here means the user is logged in without a password. A 331 means PASS is
			// required.
			if(this.resultCode != 331 && this.resultCode != 230)
			{
				cleanup();
				throw new FtpException(result.Substring(4));
			}

			if(this.resultCode != 230)
			{
				sendCommand("PASS "+_ftpLocation.Password);

				// A 202 means the password was accepted but not needed.
				if(this.resultCode != 230 && this.resultCode != 202)
				{
					cleanup();
					throw new FtpException(result.Substring(4));
				}
			}
			
			loggedin = true;
			
			AddLog(Language.getInstance().GetLang(57)+" "+_ftpLocation.Server, "FtpClient");

			// On the first login remotePath is ".", so this returns at once. After a login again,
			// it restores the last directory that PWD reported.
			ChangeDir(this.remotePath);
		}
		
		/// <summary>
		/// If connected, finish the session
		/// </summary>
		public void Close()
		{
			AddLog(Language.getInstance().GetLang(58)+" "+_ftpLocation.Server, "FtpClient");

			if(clientSocket != null)
			{
				// QUIT is sent only when a socket exists, because sendCommand uses clientSocket
				// without a check.
				sendCommand("QUIT");
			}
			cleanup();
		}
		
		/// <summary>
		/// Download the given remote file to the local file
		/// </summary>
		/// <param name="remFileName">Remote file name</param>
		/// <param name="locFileName">Local file name</param>
		public void Download(string remFileName, string locFileName)
		{
			Download(remFileName, locFileName, false);
		}


		/// <summary>
		/// Download a file from the Ftp server and possibility resume a previous failed download
		/// </summary>
		/// <param name="remFileName">The remote file name</param>
		/// <param name="locFileName">The local file name to save data</param>
		/// <param name="resume">True to resume previous failed download, false to overwrite</param>
		public void Download(string remFileName, string locFileName, bool resume)
		{
			if(!loggedin)
			{
				Login();
			}
			
			// We want binary data
			BinaryMode = true;

			AddLog(Language.getInstance().GetLang(28)+" "+remFileName+" "+Language.getInstance().GetLang(29)+" "+_ftpLocation.Server, "FTPClient");

			// If no local file name is given, use remote file name
			if(locFileName.Equals(""))
			{
				locFileName = remFileName;
			}

			FileStream output = null;
			// An existing file is kept for a resume, whose seek moves past its bytes, and emptied
			// otherwise.
			if(!File.Exists(locFileName))
			{
				output = File.Create(locFileName);
			}
			else	// file exists
			{
				output = new FileStream(locFileName, resume ? FileMode.Open : FileMode.Truncate);
			}

			// The file and the data connection are closed however the transfer ends.
			Socket dataSocket = null;
			try
			{
				// The PASV data connection is opened before REST and RETR, so the server has a
				// connection ready when the transfer starts.
				dataSocket = createDataSocket();

				// Get size of the file
				sendCommand("SIZE " + remFileName);
				// The reply "213 1048576" gives 1048576. If there is no space or the number does not
				// parse, fileSize stays 1.
				int pos = result.IndexOf(" ");
				long fileSize = 1;
				if(pos != -1)
				{
					string fileSizeS = result.Substring(pos + 1);
				
					try
					{
						fileSize = long.Parse(fileSizeS);
					}
					catch(Exception)
					{
					}
				}
				// FoundFileSize and Progress are raised without null checks and need subscribers.
				FoundFileSize(this, new FileSizeEventArgs(fileSize));

				long offset = 0;
			
				// REST comes after SIZE, right before RETR: any other command in between cancels
				// the restart marker.
				if(resume)
				{
					// try to resume: get size of local output file and use it as offset
					offset = output.Length;

					if(offset > 0)
					{
						// send resume
						sendCommand("REST " + offset);

						if(this.resultCode != 350)
						{
							// reset resume
							offset = 0;
							AddLog("Resuming not supported:" + result.Substring(4), "FtpClient");
						}
						else
						{
							AddLog("Resuming at offset " + offset, "FtpClient");
							// move output file stream to resume position
							output.Seek(offset, SeekOrigin.Begin);
						}
					}
				}

				// send retrieve command
				sendCommand("RETR " + remFileName);

				// A 150 or 125 reply means the server is starting the transfer on the data connection.
				// A small file may be sent whole before the reply is read; its completion reply (226
				// or 250) then comes with the 150, and the last line read is the one kept.
				if(this.resultCode != 150 && this.resultCode != 125 && this.resultCode != 226 && this.resultCode != 250)
				{
					throw new FtpException(result.Substring(4));
				}

				DateTime timeout = DateTime.Now.AddSeconds(timeoutSeconds);

				// get and write data to output file
				long totalBytes = 0;

				// Receive returns 0 when the server closes the data connection, and that marks end of
				// file. totalBytes counts this transfer only and does not include a resume offset.
				while ((bytes = dataSocket.Receive(buffer, buffer.Length, 0)) > 0)
				{
					output.Write(buffer, 0, bytes);
				
					totalBytes += bytes;
				
					Progress(this, new ProgressEventArgs(totalBytes));
				}
			}
			finally
			{
				output.Close();

				if(dataSocket != null)
				{
					dataSocket.Close();
				}
			}

			// The completion reply (226 or 250) comes on the control connection only after the
			// data connection is done, unless it came with the RETR reply.
			if(resultCode == 150 || resultCode == 125)
			{
				readResponse();
			}

			if(resultCode != 226 && resultCode != 250)
			{
				throw new FtpException(result.Substring(4));
			}
		}
		
		/// <summary>
		/// Change the remote directory path
		/// </summary>
		/// <param name="dirName">Directory name to change</param>
		public void ChangeDir(string dirName)
		{
			if(dirName == null || dirName.Equals(".") || dirName.Length==0)
			{
				return;
			}
			
			if(!loggedin)
			{
				Login();
			}

			sendCommand("CWD " + dirName);

			if(this.resultCode != 250)
			{
				throw new FtpException(result.Substring(4));
			}

			sendCommand("PWD");
			if(this.resultCode != 257)
			{
				throw new FtpException(result.Substring(4));
			}

			// remember new path
			this.remotePath = message.Split('"')[1];
		}

		/// <summary>
		/// Read a result from the server
		/// </summary>
		private void readResponse()
		{
			// Cleared because readLine appends to message.
			message = "";
			result = readLine();
			if(result.Length > 3)
			{
				// The first three characters are the reply code. For a reply of 3 characters or
				// fewer, result becomes null and resultCode keeps its previous value.
				resultCode = int.Parse(result.Substring(0,3));
			}
			else
			{
				result = null;
			}
		}

		/// <summary>
		/// Read a line from the data buffer
		/// </summary>
		/// <returns>The text of the line</returns>
		private string readLine()
		{
			do
			{
				// Reading stops when a Receive fills less than the whole buffer. A reply that
				// exactly fills it makes this wait for more data.
				bytes = clientSocket.Receive(buffer, buffer.Length, 0);
				message += ASCII.GetString(buffer, 0, bytes);
			} while (bytes >= buffer.Length);

			string[] msgArray = message.Split('\n');

			if(message.Length > 2)
			{
				// The text ends with "\n", so the last split element is empty and Length-2 is the
				// last full line. "220-Hi\r\n220 Ready\r\n" gives "220 Ready\r".
				message = msgArray[msgArray.Length - 2];
			}
			else
			{
				message = msgArray[0];
			}

			// A fourth character other than a space, such as '-', marks a multi-line reply. More
			// data is read and appended until a line of the form "NNN " arrives.
			if(message.Length>4 && !message.Substring(3,1).Equals(" "))
			{
				return readLine();
			}

			return message;
		}

		/// <summary>
		/// Send a command to the connected server
		/// </summary>
		/// <param name="command">Command to send</param>
		private void sendCommand(String command)
		{
			if(verboseDebugging)
			{
				// The password is masked in the log.
				AddLog(command.StartsWith("PASS ") ? "PASS ****" : command, "FtpClient");
			}
			
			// FTP commands end with CRLF.
			Byte[] cmdBytes = Encoding.ASCII.GetBytes((command + "\r\n").ToCharArray());
			clientSocket.Send(cmdBytes, cmdBytes.Length, 0);
			readResponse();
		}

		/// <summary>
		/// Create a TCP/IP Data Socket
		/// </summary>
		/// <returns>Soecket created</returns>
		private Socket createDataSocket()
		{
			sendCommand("PASV");
			if(this.resultCode != 227)
			{
				throw new FtpException(result.Substring(4));
			}

			int index1 = this.result.IndexOf('(');
			int index2 = this.result.IndexOf(')');
			string ipData = result.Substring(index1+1, index2-index1-1);

			int[] parts = new int[6];

			int len = ipData.Length;
			int partCount = 0;
			string buf = "";

			for(int i=0; i < len && partCount <= 6; i++)
			{
				char ch = char.Parse(ipData.Substring(i, 1));
				if(char.IsDigit(ch))
				{
					buf += ch;
				}
				else
				{
					if(ch != ',')
					{
						throw new FtpException("Malformed PASV result: "+result);
					}
				}

				// The last number has no trailing comma, so reaching the end of the string also
				// stores the digits.
				if(ch == ',' || i+1 == len)
				{
					try
					{
						parts[partCount++] = int.Parse(buf);
						buf = "";
					}
					catch(Exception ex)
					{
						throw new FtpException("Malformed PASV result (not supported?): "+result, ex);
					}
				}
			}

			string ipAddress = parts[0] + "." + parts[1] + "." + parts[2] + "." + parts[3];

			int port = (parts[4] << 8) + parts[5];

			Socket s = null;
			IPEndPoint ep = null;

			try
			{
				s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				ep = new IPEndPoint(Dns.Resolve(ipAddress).AddressList[0], port);
				s.Connect(ep);
			}
			catch(Exception ex)
			{
				if(s != null)
				{
					s.Close();
				}
				throw new FtpException(Language.getInstance().GetLang(26), ex);
			}

			return s;
		}

	}
	
	#region Exceptions
	/// <summary>
	/// Summary description for FtpExceptions.
	/// </summary>
	public class FtpException : Exception
	{
		public FtpException(string message) : base(message)
		{
		}

		public FtpException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
	#endregion
}
