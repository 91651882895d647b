/*
 * Pairs a file name with a flag telling whether that file is installed. The flag is false unless
 * the caller gives it.
 */
namespace TrainzDownloaderPro
{
	/// <summary>
	/// Stores a file name and whether it has been installed.
	/// </summary>
	public class InstalledCDP
	{
		private string _filename;
		private bool _installed = false;

		public string Filename
		{
			get
			{
				return _filename;
			}
			set
			{
				this._filename = value;
			}
		}
		
		public bool Installed
		{
			get
			{
				return _installed;
			}
			set
			{
				this._installed = value;
			}
		}

		public InstalledCDP(string fileName)
		{
			this._filename = fileName;
			this._installed = false;
		}
		
		public InstalledCDP(string fileName, bool installed)
		{
			this._filename = fileName;
			this._installed = installed;
		}

		/// <summary>
		/// The parameterless constructor leaves Filename null and Installed false.
		/// </summary>
		public InstalledCDP()
		{
		}
	}
}
