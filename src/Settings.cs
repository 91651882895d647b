/*
 * Keeps the program's user settings in one shared instance. getInstance first asks
 * FileHelper.LoadSettings for an instance. Only if that returns null does it build a new one,
 * whose defaults come from SetDefaults, including the Trainz install path read from the local
 * machine registry. Callers change values through the properties and then call Save, which passes
 * the work to FileHelper.SaveSettings.
 */
using System;
using System.Windows.Forms;

namespace TrainzDownloaderPro {
	[Serializable]
	public class Settings {	
		/// <summary>
		/// The shared instance stays null until the first getInstance call. It is volatile and is
		/// only assigned while _locker is held.
		/// </summary>
		private static volatile Settings _instance;
		private static object _locker = new Object();
		private const string REGKEY_TRAINZINSTALL_KEY		= "ProductInstallPath";
		private const string REGKEY_TRAINZINSTALL_SUBKEY	= @"SOFTWARE\Auran\Products\Trainz\0";
		private static string INSTALLED_ASSETS_TEXTFILE = Application.StartupPath + @"\installed_assets.txt";
		public static string DOWNLOADSTATION_HOME = "http://www.auran.com/TRS2004/DLS.php";

		/// <summary>
		/// The FTP fields start as empty strings rather than null, so a fresh instance can be read
		/// without null checks on them.
		/// </summary>
		private string _ftpUser = "";
		private string _ftpPassword = "";
		private string _ftpServer = "";
		
		
		/// <summary>
		/// This can be null when the registry has no Trainz install entry.
		/// </summary>
		private string _trainzFolder;
		private string _downloadFolder;
		private bool _checkForDependencies;
		private bool _doubleClick;
		private string _languageFileName = "";

		/// <summary>
		/// The constructor is private, so outside code can only reach an instance through
		/// getInstance.
		/// </summary>
		private Settings()
		{
			SetDefaults();
		}

		public static Settings getInstance()
		{
			// The lock keeps two threads that call this for the first time at once from both
			// loading or creating an instance.
			lock(_locker) {
				if(_instance == null) {
					// A loaded instance is used as it is. SetDefaults runs only when the load
					// returns null.
					_instance = FileHelper.LoadSettings();	              
					if(_instance == null)
						_instance = new Settings();
				}
			}
			return _instance;
		}

		public void Save() {			
			FileHelper.SaveSettings();
		}

        public string FTPUser
        {
            get
            {
                return _ftpUser;
            }
            set
            {
                _ftpUser = value;
            }
        }

        public string FTPPassword
        {
            get
            {
                return _ftpPassword;
            }
            set
            {
                _ftpPassword = value;
            }
        }

        public string FTPServer
        {
            get
            {
                return _ftpServer;
            }
            set
            {
                _ftpServer = value;
            }
        }

		public string TrainzFolder {
			get {
				return _trainzFolder;
			}
			set
			{
				_trainzFolder = value;
			}
		}

		public string DownloadFolder {
			get {
				return _downloadFolder;
			}
			set {
				_downloadFolder = value;
			}
		}

		public bool CheckForDependencies {
			get {
				return _checkForDependencies;
			}
			set {
				_checkForDependencies = value;
			}
		}

		private void SetDefaults()
		{
			// This is null if the registry subkey is missing or its value cannot be read.
			_trainzFolder = GetTrainzInstallDir();			 
			_downloadFolder = Application.StartupPath;
			_languageFileName = "English";
			_checkForDependencies = true;
			_doubleClick = false;
		}

		private string GetTrainzInstallDir()
		{
			Microsoft.Win32.RegistryKey localMachineRegistryKey = Microsoft.Win32.Registry.LocalMachine;
			// The subkey is opened read-only. OpenSubKey returns null when the subkey does not
			// exist, which is handled next.
			Microsoft.Win32.RegistryKey trainzInstallRegistryKey = localMachineRegistryKey.OpenSubKey(REGKEY_TRAINZINSTALL_SUBKEY);			
			if(trainzInstallRegistryKey == null) {
				return null;
			}

			try
			{	// let's try and get the HKEY_LOCAL_MACHINE value and return that if we've succeeded
				// A missing value makes GetValue return null, so the cast gives null. A value that
				// is not a string makes the cast throw, and the catch then returns null.
				return (string) trainzInstallRegistryKey.GetValue(REGKEY_TRAINZINSTALL_KEY);
			}
			catch (System.Exception )
			{	// if there was any error reading the installation value, just do the default
				return null;
			}
		}

		public bool DoubleClick {
			get {
				return _doubleClick;
			}
			set {
				_doubleClick = value;
			}
		}

		public string LanguageFileName {
			get {
				return _languageFileName;
			}
			set {
				_languageFileName = value;
			}
		}
		
	}
}
