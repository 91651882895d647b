using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Text;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Holds the translated words of the user interface.
	/// </summary>
	public class Language
	{
		private static int NR_OF_WORDS=120;
		private static string LANGUAGE_EXTENSION=".lng";

		private string[] word;
		private Language _backupLanguage = null; // in case a language file is missing
		/// <summary>
		/// Locked in getInstance, so only one thread creates the instance and its backup.
		/// </summary>
		private static volatile Language _instance = null;
		private static object _locker = new object();

		/// <summary>
		/// private constructor, use getInstance
		/// </summary>
		private Language()
		{
			word = new string[NR_OF_WORDS];
		}
		/// <summary>
		/// returns the singleton instance
		/// </summary>
		/// <returns></returns>
		public static Language getInstance()
		{
			lock(_locker)
			{
				if(_instance==null)
				{
					_instance = new Language();
					// Reading a file name that does not exist shows an error and calls
					// Application.Exit, leaving the words unset.
					_instance.FileName = Settings.getInstance().LanguageFileName; // sets the settings to the loaded language, so that the language will be remembered for the next program start
					// The backup is a separate Language whose own backup stays null, so a missing
					// word there throws inside GetLang and is turned into the placeholder text.
					_instance._backupLanguage = new Language();
					_instance._backupLanguage.FileName = "English"; // always load English
				} 
			}
			return _instance;
		}
		/// <summary>
		/// Loads a new language file, discarding the current words.
		/// </summary>
		/// <param name="languageName"></param>
		public void forceNewLanguage(String languageName)
		{
			// A new array is needed because a word missing from the new file would otherwise keep
			// the text of the previous language.
			word = new string[NR_OF_WORDS];
			FileName = languageName;
		}
		public string GetLang(int nr)
		{
			// An index outside 0..119 throws here rather than falling back to the backup.
			if(word[nr]==null)
			{
				// use the backup language
				try
				{
					return _backupLanguage.GetLang(nr);
				}
				catch(Exception )
				{
					// Shown instead of a word when neither language has entry nr.
					return "Language? nr= "+nr;
				}
			}
			else
			{
				return word[nr];
			}
		}
		private void SetLang(int nr,string theWord)
		{
			try
			{
				word[nr]=theWord;
			}
			catch(Exception )
			{
				MessageBox.Show("Error in language nr="+nr+" Max nr of language= "+NR_OF_WORDS);
			}
		}
		#region language file methods
		/// <summary>
		/// Sets the language file name. Only the name is needed, e.g. just Dutch.
		/// </summary>
		public string FileName
		{
			set
			{
				// check Startup Path
				string path = Application.StartupPath+"\\"+value+Language.LANGUAGE_EXTENSION;
				if(!File.Exists(path))
				{
					// show error message
					MessageBox.Show("ERROR: Could not find language file "+value,"Downloader Pro");
					Application.Exit();
					// Application.Exit only posts the shutdown, so return is needed to avoid
					// opening the missing file.
					return;
				}
				// Encoding.Default is the system ANSI code page, so language files must be saved
				// in it.
				StreamReader sr = new StreamReader(path, Encoding.Default);
				string aLine="";

				while((aLine=sr.ReadLine())!=null )
				{
					// start parsing the line
					if(!aLine.Equals(""))
						ParseLanguageLine(aLine);
				}
				sr.Close();

				
			}
		}	
		/// <summary>
		/// Parses a line from the language file.
		/// </summary>
		/// <param name="line"></param>
		private void ParseLanguageLine(string line)
		{
			// check for an / at position 0, that means that the line is a comment
			try
			{
				// Line format is "number,text", e.g. "95,Please wait" sets word 95; everything
				// after the first comma is kept, commas included.
				if(!line.StartsWith("/"))
				{
					int result =line.IndexOf(",",0);
					// A comma at position 0 means there is no number, so the line is ignored.
					if(result>0)
					{

						int nrOfWord = int.Parse(line.Substring(0, result));
						string theWord = line.Substring(result+1);
						// A non-numeric or out-of-range number throws and the catch below drops
						// the line silently.
						word[nrOfWord]=theWord;
					}
				}
					
			}
			catch(Exception )
			{
			}
		}
		#endregion
		#region static methods
		public static ArrayList GetAvailableLanguages()
		{
			ArrayList result = new ArrayList();
			// loop through the startup path
			string[] files = Directory.GetFiles(Application.StartupPath, "*"+LANGUAGE_EXTENSION);
			foreach(string file in files)
			{
				// Names are cut between the last directory separator and the extension, e.g.
				// "C:\App\Dutch.lng" gives "Dutch".
				int pos = ParserHelper.SearchStringBackward(file,Path.DirectorySeparatorChar,file.Length-1);
				if(pos > -1)
				{
					string languageName = file.Substring(pos+1, (file.Length-LANGUAGE_EXTENSION.Length-pos-1));
					result.Add(languageName);
				}
			}
			return result;
		}
		#endregion
	}
}
