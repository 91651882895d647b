/*
 * Static helpers for the program's disk and network work. They keep binary-serialized files beside
 * the executable for the asset cache, the download queue, the install history and the settings,
 * and read text lists that build the internal and available content lists. Load methods turn a
 * missing or unreadable file into an empty list, or null for settings, instead of an exception,
 * and save methods report failures rather than throw. The helpers also fetch images over HTTP,
 * scan a log under Settings.TrainzFolder for missing assets and search a folder tree for a file
 * name.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace TrainzDownloaderPro
{
	public class FileHelper
	{
		private static string ASSET_CACHE_FILENAME = Application.StartupPath + "\\assetcache.bin";
		private static string QUEUE_FILENAME = Application.StartupPath + "\\queue.bin";
		private static string INSTALLEDCDPS_FILENAME = Application.StartupPath + "\\ihistory.bin";
		private static string SETTINGS_FILENAME = Application.StartupPath + "\\settings.bin";
		private static string INTERNAL_ASSETS_FILENAME = Application.StartupPath + "\\internalcontent.txt";
		private static string INSTALLED_ASSETS_TEXTFILE = Application.StartupPath + "\\installed_assets.txt";
		/// <summary>
		/// Unlike the paths above, this one is relative to Settings.TrainzFolder; AnalyzeLogFile
		/// prefixes it.
		/// </summary>
		private static string LOG_FILENAME = "\\Cache\\Logs\\log0.html";

		public FileHelper()
		{
		}
	
		/// <summary>
		/// Returns null on any failure, and the catch still closes the response. After the image is
		/// decoded, the rest of the stream is read into a scratch buffer until end of stream or
		/// 100000 bytes, and only then are the stream and response closed.
		/// </summary>
		public static Image GetImage(string url)
		{
			Image image = null;
			HttpWebResponse webResp = null;
			try
			{
				HttpWebRequest webReq = (HttpWebRequest)WebRequest.Create(url);
				webResp = (HttpWebResponse)webReq.GetResponse();
				Stream s = webResp.GetResponseStream();
				image = Image.FromStream(s);

				// stream the unrecognized "last 4 chunk bytes"
				byte[] buffer = new byte[100000];
				int nrOfBytes = buffer.Length;
				int offset = 0;
				// offset advances and nrOfBytes shrinks by each read, so the loop never asks for
				// more than the space left in the buffer; the bytes read are discarded.
				while (nrOfBytes > 0)
				{
					int read = s.Read(buffer, offset, nrOfBytes);
					if (read == 0)
						break;
					offset += read;
					nrOfBytes -= read;
				}
				s.Close();
				webResp.Close();
			}
			catch(Exception e)
			{
				Console.WriteLine("Error loading image from url: " + url + "\r\n" + e.Message);
				// A picture that cannot be read still gives its connection back.
				if(webResp != null)
					webResp.Close();
			}
			return image;
		}

		private static void SaveObject(string fileName, Object theObject)
		{ 
			// The stream is closed in finally even when serialization throws, and the exception
			// still passes to the calling Save method, which catches it.
			FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write);
			try
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(fs, theObject);
			}
			finally
			{
				fs.Close(); 
			}
		}

		private static Object LoadObject(string fileName)
		{
			Object returnValue = null; 
			FileStream fs = null;
			try
			{
				fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
				BinaryFormatter formatter = new BinaryFormatter();
				returnValue = formatter.Deserialize(fs);
			}
			catch(Exception e)
			{
				// Any failure to open or deserialize is wrapped with the file name. Every caller
				// in this class catches it and falls back.
				throw new Exception("Error converting object for " + fileName, e);
			}
			finally
			{
				if(fs != null)
				{
					fs.Close();
					fs = null;
				}
			}
			return returnValue;
		}

		/// <summary>
		/// A first run with no cache file yields an empty list, with the error message written to
		/// the console.
		/// </summary>
		public static ArrayList LoadAssetCache()
		{
			try
			{
				return (ArrayList)LoadObject(ASSET_CACHE_FILENAME);
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
				return new ArrayList();
			}
		}

		public static void SaveAssetCache(ArrayList cache)
		{
			try
			{
				SaveObject(ASSET_CACHE_FILENAME, cache);
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// Any load failure, including a missing file, silently gives an empty queue.
		/// </summary>
		public static ArrayList LoadQueue()
		{
			try
			{
				return (ArrayList)LoadObject(QUEUE_FILENAME);
			}
			catch(Exception)
			{
				return new ArrayList();
			}
		}

		public static void SaveQueue(ArrayList queue)
		{
			try
			{
				SaveObject(QUEUE_FILENAME, queue);
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}

		public static void DeleteFile(string filename)
		{
			try
			{
				if(File.Exists(filename))
				{
					File.Delete(filename);
				}
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}

		public static string GetTemporaryFileName()
		{
			return Path.GetTempFileName();
		}
		
		public static void MoveFile(string from, string to)
		{
			// refresh file if it already exists, because IO.Move doesn't work otherwise
			if(File.Exists(to))
				File.Delete(to);

			File.Move(from, to);
		}

		/// <summary>
		/// Returns null when the file is missing or unreadable, so the caller must handle null.
		/// </summary>
		public static Settings LoadSettings()
		{
			Settings settings = null;
			try
			{
				settings = (Settings)FileHelper.LoadObject(SETTINGS_FILENAME);
			}
			catch(Exception)
			{
			}

			return settings;
		}

		/// <summary>
		/// Serializes the current Settings singleton. A failure is shown to the user as a localized
		/// text followed by the exception message.
		/// </summary>
		public static void SaveSettings()
		{
			try
			{
				FileHelper.SaveObject(SETTINGS_FILENAME, Settings.getInstance());
			}
			catch(Exception e)
			{
				MessageBox.Show(Language.getInstance().GetLang(35) + " " + e.Message);
			}
		}

		/// <summary>
		/// Entries are the full .cdp paths that DispatcherLayer adds. A missing file means an empty
		/// history, so every package counts as not installed.
		/// </summary>
		public static ArrayList LoadInstalledCDPs()
		{
			try
			{
				return (ArrayList)LoadObject(INSTALLEDCDPS_FILENAME);
			}
			catch(Exception)
			{
				return new ArrayList();
			}
		}

		public static void SaveInstalledCDPs(ArrayList installedCDPs)
		{
			try
			{
				SaveObject(INSTALLEDCDPS_FILENAME, installedCDPs);
			}
			catch(Exception e)
			{
				Console.WriteLine("Error saving installed cdp history: " + e.Message);
			}
		}

		/// <summary>
		/// Each physical line has paragraph, break and rule tags turned into line breaks and is
		/// then split, so one HTML line can yield several entries. Only entries that ProblemAsset
		/// marks missing and that have a Kuid are kept. Any error ends the scan, closes the reader
		/// and returns the entries found so far.
		/// </summary>
		public static ArrayList AnalyzeLogFile()
		{
			ArrayList returnAssets = new ArrayList();
			String logFile = Settings.getInstance().TrainzFolder + LOG_FILENAME;
			StreamReader reader = null;

			try
			{
				reader = new StreamReader(logFile, System.Text.Encoding.Default);	
					
				String line = "";
				String[] lines;
				while((line = reader.ReadLine()) != null) 
				{
					line = stripHTML(line);
					lines = line.Split('\r', '\n');
					foreach(string l in lines)
					{
						if(!l.Trim().Equals(""))
						{
							ProblemAsset pa = new ProblemAsset(l);
							if(pa.isMissing && pa.Kuid != null)
							{
								returnAssets.Add(pa);
							}

						}
					}
				}
				reader.Close();
			}
			catch(Exception e)
			{
				Console.WriteLine("FileHelper.AnalyzeLogFile exception " + e.Message);
				// A line that cannot be parsed does not keep the log open.
				if(reader != null)
					reader.Close();
			}
			return returnAssets;
		}

		/// <summary>
		/// Replaces only these four exact lowercase tags; other tags, and tags with attributes, are
		/// left in the text.
		/// </summary>
		public static string stripHTML(string html)
		{
			return html.Replace("<p>", "\r\n").Replace("</p>", "\r\n").Replace("<br>", "\r\n").Replace("<hr>", "\r\n");
		}

		/// <summary>
		/// Joins lines without any separator, so "a" and "b" on two lines become "ab". Errors such
		/// as a missing file are not caught here and reach the caller.
		/// </summary>
		public static string GetTextFile(string fileName)
		{
			string s = "";
			string line = "";
			StreamReader reader = new StreamReader(fileName, System.Text.Encoding.Default);	
			while((line = reader.ReadLine()) != null) 
			{
				s += line;
			}
			reader.Close();
			return s;
		}
	
		/// <summary>
		/// Keeps only lines starting with "&lt;" that contain a "&gt;". Any error returns whatever
		/// was collected so far, and a missing file gives an empty list.
		/// </summary>
		public static ArrayList GetInternalAssets()
		{
			ArrayList assets = new ArrayList();
			try
			{
				string line = "";
				string asset;
				int pos;
				StreamReader reader = new StreamReader(INTERNAL_ASSETS_FILENAME, System.Text.Encoding.Default);	
				while((line = reader.ReadLine()) != null) 
				{
					if(line.StartsWith("<"))
					{
						pos = line.IndexOf(">");
						if(pos > -1)
						{
							// Takes the text between "<" and the first ">", lower-cases it and
							// turns colons into underscores. Example: "<AB:1:2>" has ">" at 7, so
							// Substring(1, 6) gives "AB:1:2", which becomes "ab_1_2".
							asset = line.Substring(1, pos - 1).ToLower().Replace(':', '_');
							assets.Add(asset);
						}
					}
				}
				reader.Close();
			}
			catch(Exception)
			{
			}
			return assets;
		}

		/// <summary>
		/// Prefers the subfolder names of the dispatcher downloads folder under
		/// Settings.TrainzFolder. Only when that folder is absent does it read
		/// installed_assets.txt, and if neither exists the list is empty.
		/// </summary>
		public static ArrayList GetAvailableContents()
		{
			ArrayList returnValue = new ArrayList();
			
			string dispatcherFolder = Settings.getInstance().TrainzFolder + "\\World\\Dispatcher\\Downloads";
			if(Directory.Exists(dispatcherFolder))
			{
				DirectoryInfo dirInfo = new DirectoryInfo(dispatcherFolder);
				foreach(DirectoryInfo di in dirInfo.GetDirectories())
				{
					// Certain Kuid Assets will cause these directory names:
					// kuid:             1:593023:100001
					// The more regular 3 part kuids work normally:
					// kuid:             4:100027:52
					string formattedName = di.Name.Trim().ToLower();
					// Names are trimmed and lower-cased first; only names starting with "kuid"
					// then have their spaces turned into underscores. For example, "KUID 1 2"
					// becomes "kuid_1_2".
					if(formattedName.StartsWith("kuid")) 
					{
						formattedName = formattedName.Replace(" ", "_");
					}

					returnValue.Add(formattedName);
				}
			}
			else if(File.Exists(INSTALLED_ASSETS_TEXTFILE))
			{

				// Lines from this file are kept as written, without lower-casing. This read is not
				// inside a try, so a read error reaches the caller.
				StreamReader reader = new StreamReader(INSTALLED_ASSETS_TEXTFILE);	
					
				String line = "";
				while((line = reader.ReadLine()) != null) 
				{
					// Blank lines and lines starting with "//" are skipped.
					if(!line.Equals("") && !line.StartsWith("//"))
					{
						returnValue.Add(line);
					}
				}
				reader.Close();
			}
					
			return returnValue;
		}

		/// <summary>
		/// Depth-first search: the folder itself is checked first, then each subfolder in turn,
		/// stopping at the first hit.
		/// </summary>
		public static bool FileExistsInFolder(string folderPath, ref string filename)
		{
			DirectoryInfo baseDir = new DirectoryInfo(@folderPath);
			return FileExistsInFolder(baseDir, ref filename);
		}

		/// <summary>
		/// Any exception, such as a missing or inaccessible folder, makes this folder's result
		/// false. For a subfolder that abandons only its own subtree, and the parent goes on with
		/// the remaining siblings.
		/// </summary>
		private static bool FileExistsInFolder(DirectoryInfo folder, ref string filename)
		{
			bool found;
			try
			{
				found = File.Exists(folder.FullName + "\\" + filename);
				if(!found)
				{
					foreach (DirectoryInfo childDir in folder.GetDirectories())
					{
						found = FileExistsInFolder(childDir, ref filename);
						if(found)
							break;
					}
				}
			}
			catch(Exception)
			{
				found = false;
			}
			return found;
		}
	}
}
