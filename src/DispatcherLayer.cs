/*
 * Runs content package files one at a time. It starts each with its default handler and repeatedly
 * presses Enter in the started program's window until that process exits. It works either on an
 * explicit file list, reporting the index before each file through Progress, or on one folder. For
 * a folder it skips packages already recorded as installed unless installAll was set, saves the
 * updated history and reports the count through Finished. The history of installed paths is loaded
 * in the constructor and written back only at the end of a folder batch.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;

namespace TrainzDownloaderPro
{
	public class DispatcherLayer
	{
		/// <summary>
		/// Brings the started program's main window to the front so that the simulated Enter key
		/// reaches it.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("User32")]
		private static extern bool SetForegroundWindow (IntPtr hWnd);

		public event ProgressHandler Progress;
		public event FinishedHandler Finished;

		private string[] _files;
		private string _folder;
		private ArrayList _installedCDPs;
		private bool _installAll;
		/// <summary>
		/// Counts the packages actually run during one folder batch; StartBatchFolders resets it.
		/// </summary>
		private int _installCounter;

		public DispatcherLayer(bool installAll)
		{
			_installAll = installAll;
			_installedCDPs = FileHelper.LoadInstalledCDPs();
		}

		public int NrOfFiles
		{
			get{return _files.Length;}
		}

		public void PrepareForBatchingFiles(string[] files)
		{
			_files = files;
		}

		public void PrepareForBatchingFolders(string folder)
		{
			_folder = folder;
		}

		/// <summary>
		/// PrepareForBatchingFiles must be called first. Progress is invoked directly with the
		/// zero-based index before each file. This path neither records the files in the install
		/// history nor raises Finished.
		/// </summary>
		public void StartBatchFiles()
		{
			for(int i = 0; i < _files.Length; i++)
			{
				Progress(this, new ProgressEventArgs(i));
				DispatchContent(_files[i]); 
			}
		}

		/// <summary>
		/// Needs PrepareForBatchingFolders first. Directory.GetFiles with a pattern and no search
		/// option returns only files directly in the folder, not those in subfolders.
		/// </summary>
		public void StartBatchFolders()
		{
			_installCounter = 0;

			ArrayList files = new ArrayList();
			FindCDPInFolders(files, _folder);
			FileHelper.SaveInstalledCDPs(_installedCDPs);
			Finished(this, new FinishedEventArgs(_installCounter));
		}

		private void DispatchContent(string cdpFile)
		{
			try
			{
				Process dispatchProcess = new Process();
				dispatchProcess.StartInfo.FileName = cdpFile;
				dispatchProcess.Start();
				// While the program runs, each pass waits for it to become idle and then presses
				// Enter if it is responding. Because the loop repeats, every window the program
				// shows in turn gets confirmed until the process exits.
				bool hasExited = false;
				while(!hasExited)
				{
					if(dispatchProcess == null)
						break;
					hasExited = dispatchProcess.HasExited;
					
					// wait until program loads
					if(!hasExited)
					{
						// Waits up to 10 seconds for the program to reach an idle message loop
						// before sending keys. Under Mono it returns at once, and throws when the
						// program has exited since HasExited was read; the loop then reads it again.
						try
						{
							dispatchProcess.WaitForInputIdle(10000);
						}
						catch(InvalidOperationException)
						{
							continue;
						}
						// let dispatch window get in front of downloader
						if ((dispatchProcess.Responding) && (!dispatchProcess.HasExited))
						{
							SetForegroundWindow(dispatchProcess.MainWindowHandle); 
							// send the enter key
							SendKeys.SendWait("{ENTER}");
							SendKeys.Flush();
						}
					}
				}

				if(dispatchProcess != null)
					dispatchProcess.Close();
			}
			catch(Exception e)
			{
				// Yes retries the same file by calling this method again from inside the catch, so
				// repeated failures nest calls. No and Cancel both move on to the next file.
				DialogResult result = MessageBox.Show(Language.getInstance().GetLang(33) + " " + cdpFile + "\r\n\r\n(" + e.Message + "\r\n\r\n" + Language.getInstance().GetLang(34),Language.getInstance().GetLang(33),MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);  
				if(result == DialogResult.Yes)
					DispatchContent(cdpFile);
			}
		}

		/// <summary>
		/// Exact, case-sensitive match on full paths, so the same package found under a different
		/// path counts as not installed.
		/// </summary>
		private bool AlreadyInstalled(string filename)
		{
			bool found = false;

			foreach(string s in _installedCDPs)
			{
				if(s.Equals(filename))
				{
					found = true;
					break;
				}
			}

			return found;
		}

		private void FindCDPInFolders(ArrayList files, string path)
		{
			foreach(string s in System.IO.Directory.GetFiles(path, "*.cdp")) 
			{
				// check if cdp already installed; check first if user has pressed install all
				bool alreadyInstalled = AlreadyInstalled(s);
				// Without installAll, recorded packages are skipped. With it, every package runs
				// again, but a path already recorded is not added a second time. The counter
				// counts every run.
				bool install = true;
				if(!_installAll)
				{
					if(alreadyInstalled)
						install = false;
				}

				if(install)
				{
					DispatchContent(s);
					if(!alreadyInstalled)
						_installedCDPs.Add(s);
					_installCounter++;
				}
			}
		}

		public delegate void ProgressHandler(object sender,ProgressEventArgs e);
		public delegate void FinishedHandler(object sender,FinishedEventArgs e);
	}

	/// <summary>
	/// Carries to Finished handlers the number of packages that a folder batch ran.
	/// </summary>
	public class FinishedEventArgs : EventArgs
	{
		private int _nrOfFiles;

		public FinishedEventArgs(int nrOfFiles)
		{
			_nrOfFiles = nrOfFiles;
		}

		public int NrOfFiles
		{
			get{return _nrOfFiles;}
		}
	}
}
