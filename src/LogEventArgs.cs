using System;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Event class for sending log messages
	/// </summary>
	public class LogEventArgs : System.EventArgs
	{
		private string _text;
		/// <summary>
		/// constructor for the log event
		/// </summary>
		/// <param name="text">the text to show</param>
		public LogEventArgs(string text)
		{
			_text = text;
		}
		/// <summary>
		/// the text of the log event
		/// </summary>
		public String Text
		{
			// Read-only; the text is fixed when the event is created.
			get { return _text; }
		}
	}

	/// <summary>
	/// Event class for showing file download progress
	/// </summary>
	public class ProgressEventArgs : System.EventArgs
	{
		private long _progress;
		/// <summary>
		/// the progress in bytes
		/// </summary>
		public long ProgressInBytes
		{
			// Read-only; set once by the constructor.
			get{return _progress;}
		}

		/// <summary>
		/// constructs a new progress event arg
		/// </summary>
		/// <param name="progressInBytes">the progress in bytes</param>
		public ProgressEventArgs(long progressInBytes)
		{
			_progress = progressInBytes;
		}
	}

	/// <summary>
	/// Event class for sending the file size of an asset.
	/// </summary>
	public class FileSizeEventArgs : System.EventArgs
	{
		private long _fileSize;

		/// <summary>
		/// returns the file size in bytes
		/// </summary>
		public long FileSizeInBytes
		{
			// Read-only; set once by the constructor.
			get{return _fileSize;}
		}

		/// <summary>
		/// constructs a new file size message
		/// </summary>
		/// <param name="fileSize">the file size in bytes</param>
		public FileSizeEventArgs(long fileSize)
		{
			_fileSize = fileSize;
		}		
	}
}
