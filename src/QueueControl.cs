/*
 * Shows and manages a saved queue of assets that are downloaded over FTP one at a time, always
 * from the head of the list. Init loads the queue, sets up an FTPClientThread and starts a
 * one-second timer. Each tick starts a background thread on the head asset once no download thread
 * is alive. The client's log, size, progress and finish events arrive on that thread and are
 * passed to the UI thread. Finishing removes the head, so the head must stay the asset being
 * downloaded. Every queue change is saved through FileHelper and redrawn in the list box.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace TrainzDownloaderPro
{
	public class QueueControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Assets waiting to download, in order, where index 0 is the one the timer starts. It is
		/// also the lock object for every queue change, so it must be loaded before any other
		/// member runs.
		/// </summary>
		private System.Collections.ArrayList _queue;
		private FTPClientThread _ftpClient;
		/// <summary>
		/// Null until the first timer tick, which creates it unstarted. After a download ends or is
		/// aborted it stays set to the dead thread.
		/// </summary>
		private Thread _downloadThread;
		/// <summary>
		/// The asset handed to the download thread, or null when there is none. RemoveButton_Click
		/// compares against it by reference.
		/// </summary>
		private Asset _currentDownloading;

		private System.Windows.Forms.Panel FillPanel;
		private System.Windows.Forms.Panel abovePanel;
		private System.Windows.Forms.Panel belowPanel;
		private System.Windows.Forms.Panel DetailedStatusPanel;
		private System.Windows.Forms.GroupBox QueueListGroupBox;
		private System.Windows.Forms.Panel QueueListButtonPanel;
		private System.Windows.Forms.ListBox assetListBox;
		private System.Windows.Forms.Button RemoveButton;
		private System.Windows.Forms.Button RemoveAllButton;
		private System.Windows.Forms.Panel ListBoxPanel;
		private System.Windows.Forms.Panel AbovePanel2;
		private System.Windows.Forms.Panel ProgressStatusPanel;
		private System.Windows.Forms.Panel FileSizeDownloadDetailPanel;
		private System.Windows.Forms.Label lblProgressKB;
		private System.Windows.Forms.Label lblFileSizeKb;
		private System.Windows.Forms.Label lblSlash;
		private System.Windows.Forms.Panel DetailedDesLabelPanel;
		private System.Windows.Forms.Panel AboveAbovePanel;
		private System.Windows.Forms.Panel BelowBelowPanel;
		private System.Windows.Forms.Panel totalPanel;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label lblKB;
		private System.Windows.Forms.Timer downloadPollTimer;
		private System.Windows.Forms.ProgressBar fileProgressBar;
		private System.Windows.Forms.Button InstallAllButton;
		private AssetControl _assetControl;

		private System.ComponentModel.IContainer components;

		public QueueControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );			
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(QueueControl));
			this.FillPanel = new System.Windows.Forms.Panel();
			this._assetControl = new TrainzDownloaderPro.AssetControl();
			this.abovePanel = new System.Windows.Forms.Panel();
			this.QueueListGroupBox = new System.Windows.Forms.GroupBox();
			this.AbovePanel2 = new System.Windows.Forms.Panel();
			this.ListBoxPanel = new System.Windows.Forms.Panel();
			this.assetListBox = new System.Windows.Forms.ListBox();
			this.QueueListButtonPanel = new System.Windows.Forms.Panel();
			this.InstallAllButton = new System.Windows.Forms.Button();
			this.RemoveButton = new System.Windows.Forms.Button();
			this.RemoveAllButton = new System.Windows.Forms.Button();
			this.belowPanel = new System.Windows.Forms.Panel();
			this.DetailedStatusPanel = new System.Windows.Forms.Panel();
			this.lblStatus = new System.Windows.Forms.Label();
			this.ProgressStatusPanel = new System.Windows.Forms.Panel();
			this.fileProgressBar = new System.Windows.Forms.ProgressBar();
			this.FileSizeDownloadDetailPanel = new System.Windows.Forms.Panel();
			this.lblKB = new System.Windows.Forms.Label();
			this.lblSlash = new System.Windows.Forms.Label();
			this.lblFileSizeKb = new System.Windows.Forms.Label();
			this.lblProgressKB = new System.Windows.Forms.Label();
			this.DetailedDesLabelPanel = new System.Windows.Forms.Panel();
			this.AboveAbovePanel = new System.Windows.Forms.Panel();
			this.BelowBelowPanel = new System.Windows.Forms.Panel();
			this.totalPanel = new System.Windows.Forms.Panel();
			this.downloadPollTimer = new System.Windows.Forms.Timer(this.components);
			this.FillPanel.SuspendLayout();
			this.abovePanel.SuspendLayout();
			this.QueueListGroupBox.SuspendLayout();
			this.AbovePanel2.SuspendLayout();
			this.ListBoxPanel.SuspendLayout();
			this.QueueListButtonPanel.SuspendLayout();
			this.belowPanel.SuspendLayout();
			this.DetailedStatusPanel.SuspendLayout();
			this.ProgressStatusPanel.SuspendLayout();
			this.FileSizeDownloadDetailPanel.SuspendLayout();
			this.AboveAbovePanel.SuspendLayout();
			this.BelowBelowPanel.SuspendLayout();
			this.totalPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// FillPanel
			// 
			this.FillPanel.Controls.Add(this._assetControl);
			this.FillPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.FillPanel.Location = new System.Drawing.Point(0, 120);
			this.FillPanel.Name = "FillPanel";
			this.FillPanel.Size = new System.Drawing.Size(696, 320);
			this.FillPanel.TabIndex = 0;
			// 
			// _assetControl
			// 
			this._assetControl.Asset = ((TrainzDownloaderPro.Asset)(resources.GetObject("_assetControl.Asset")));
			this._assetControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._assetControl.Location = new System.Drawing.Point(0, 0);
			this._assetControl.Name = "_assetControl";
			this._assetControl.Size = new System.Drawing.Size(696, 320);
			this._assetControl.TabIndex = 0;
			// 
			// abovePanel
			// 
			this.abovePanel.Controls.Add(this.QueueListGroupBox);
			this.abovePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.abovePanel.Location = new System.Drawing.Point(0, 0);
			this.abovePanel.Name = "abovePanel";
			this.abovePanel.Size = new System.Drawing.Size(696, 120);
			this.abovePanel.TabIndex = 1;
			// 
			// QueueListGroupBox
			// 
			this.QueueListGroupBox.Controls.Add(this.AbovePanel2);
			this.QueueListGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.QueueListGroupBox.Location = new System.Drawing.Point(0, 0);
			this.QueueListGroupBox.Name = "QueueListGroupBox";
			this.QueueListGroupBox.Size = new System.Drawing.Size(696, 120);
			this.QueueListGroupBox.TabIndex = 3;
			this.QueueListGroupBox.TabStop = false;
			this.QueueListGroupBox.Text = "Download Queue";
			// 
			// AbovePanel2
			// 
			this.AbovePanel2.Controls.Add(this.ListBoxPanel);
			this.AbovePanel2.Controls.Add(this.QueueListButtonPanel);
			this.AbovePanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.AbovePanel2.Location = new System.Drawing.Point(3, 16);
			this.AbovePanel2.Name = "AbovePanel2";
			this.AbovePanel2.Size = new System.Drawing.Size(690, 101);
			this.AbovePanel2.TabIndex = 2;
			// 
			// ListBoxPanel
			// 
			this.ListBoxPanel.Controls.Add(this.assetListBox);
			this.ListBoxPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ListBoxPanel.DockPadding.All = 8;
			this.ListBoxPanel.Location = new System.Drawing.Point(0, 0);
			this.ListBoxPanel.Name = "ListBoxPanel";
			this.ListBoxPanel.Size = new System.Drawing.Size(594, 101);
			this.ListBoxPanel.TabIndex = 0;
			// 
			// assetListBox
			// 
			this.assetListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.assetListBox.Location = new System.Drawing.Point(8, 8);
			this.assetListBox.Name = "assetListBox";
			this.assetListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.assetListBox.Size = new System.Drawing.Size(578, 82);
			this.assetListBox.TabIndex = 0;
			this.assetListBox.SelectedIndexChanged += new System.EventHandler(this.assetListBox_SelectedIndexChanged);
			// 
			// QueueListButtonPanel
			// 
			this.QueueListButtonPanel.Controls.Add(this.InstallAllButton);
			this.QueueListButtonPanel.Controls.Add(this.RemoveButton);
			this.QueueListButtonPanel.Controls.Add(this.RemoveAllButton);
			this.QueueListButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.QueueListButtonPanel.Location = new System.Drawing.Point(594, 0);
			this.QueueListButtonPanel.Name = "QueueListButtonPanel";
			this.QueueListButtonPanel.Size = new System.Drawing.Size(96, 101);
			this.QueueListButtonPanel.TabIndex = 1;
			// 
			// InstallAllButton
			// 
			this.InstallAllButton.Location = new System.Drawing.Point(8, 72);
			this.InstallAllButton.Name = "InstallAllButton";
			this.InstallAllButton.Size = new System.Drawing.Size(80, 24);
			this.InstallAllButton.TabIndex = 3;
			this.InstallAllButton.Text = "Batch install..";
			this.InstallAllButton.Click += new System.EventHandler(this.InstallAllButton_Click);
			// 
			// RemoveButton
			// 
			this.RemoveButton.Location = new System.Drawing.Point(8, 8);
			this.RemoveButton.Name = "RemoveButton";
			this.RemoveButton.Size = new System.Drawing.Size(80, 24);
			this.RemoveButton.TabIndex = 1;
			this.RemoveButton.Text = "Remove";
			this.RemoveButton.Click += new System.EventHandler(this.RemoveButton_Click);
			// 
			// RemoveAllButton
			// 
			this.RemoveAllButton.Location = new System.Drawing.Point(8, 40);
			this.RemoveAllButton.Name = "RemoveAllButton";
			this.RemoveAllButton.Size = new System.Drawing.Size(80, 24);
			this.RemoveAllButton.TabIndex = 2;
			this.RemoveAllButton.Text = "Remove All";
			this.RemoveAllButton.Click += new System.EventHandler(this.RemoveAllButton_Click);
			// 
			// belowPanel
			// 
			this.belowPanel.Controls.Add(this.DetailedStatusPanel);
			this.belowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.belowPanel.Location = new System.Drawing.Point(0, 0);
			this.belowPanel.Name = "belowPanel";
			this.belowPanel.Size = new System.Drawing.Size(696, 80);
			this.belowPanel.TabIndex = 2;
			// 
			// DetailedStatusPanel
			// 
			this.DetailedStatusPanel.Controls.Add(this.lblStatus);
			this.DetailedStatusPanel.Controls.Add(this.ProgressStatusPanel);
			this.DetailedStatusPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DetailedStatusPanel.Location = new System.Drawing.Point(0, 0);
			this.DetailedStatusPanel.Name = "DetailedStatusPanel";
			this.DetailedStatusPanel.Size = new System.Drawing.Size(696, 80);
			this.DetailedStatusPanel.TabIndex = 3;
			// 
			// lblStatus
			// 
			this.lblStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblStatus.Location = new System.Drawing.Point(0, 0);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(696, 56);
			this.lblStatus.TabIndex = 4;
			this.lblStatus.Text = "No files in queue";
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// ProgressStatusPanel
			// 
			this.ProgressStatusPanel.Controls.Add(this.fileProgressBar);
			this.ProgressStatusPanel.Controls.Add(this.FileSizeDownloadDetailPanel);
			this.ProgressStatusPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ProgressStatusPanel.Location = new System.Drawing.Point(0, 56);
			this.ProgressStatusPanel.Name = "ProgressStatusPanel";
			this.ProgressStatusPanel.Size = new System.Drawing.Size(696, 24);
			this.ProgressStatusPanel.TabIndex = 3;
			// 
			// fileProgressBar
			// 
			this.fileProgressBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileProgressBar.Location = new System.Drawing.Point(0, 0);
			this.fileProgressBar.Name = "fileProgressBar";
			this.fileProgressBar.Size = new System.Drawing.Size(560, 24);
			this.fileProgressBar.TabIndex = 4;
			// 
			// FileSizeDownloadDetailPanel
			// 
			this.FileSizeDownloadDetailPanel.Controls.Add(this.lblKB);
			this.FileSizeDownloadDetailPanel.Controls.Add(this.lblSlash);
			this.FileSizeDownloadDetailPanel.Controls.Add(this.lblFileSizeKb);
			this.FileSizeDownloadDetailPanel.Controls.Add(this.lblProgressKB);
			this.FileSizeDownloadDetailPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.FileSizeDownloadDetailPanel.Location = new System.Drawing.Point(560, 0);
			this.FileSizeDownloadDetailPanel.Name = "FileSizeDownloadDetailPanel";
			this.FileSizeDownloadDetailPanel.Size = new System.Drawing.Size(136, 24);
			this.FileSizeDownloadDetailPanel.TabIndex = 3;
			// 
			// lblKB
			// 
			this.lblKB.Location = new System.Drawing.Point(112, 8);
			this.lblKB.Name = "lblKB";
			this.lblKB.Size = new System.Drawing.Size(24, 16);
			this.lblKB.TabIndex = 3;
			this.lblKB.Text = "KB";
			this.lblKB.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblSlash
			// 
			this.lblSlash.Location = new System.Drawing.Point(56, 8);
			this.lblSlash.Name = "lblSlash";
			this.lblSlash.Size = new System.Drawing.Size(8, 16);
			this.lblSlash.TabIndex = 2;
			this.lblSlash.Text = "/";
			this.lblSlash.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblFileSizeKb
			// 
			this.lblFileSizeKb.Location = new System.Drawing.Point(72, 8);
			this.lblFileSizeKb.Name = "lblFileSizeKb";
			this.lblFileSizeKb.Size = new System.Drawing.Size(32, 16);
			this.lblFileSizeKb.TabIndex = 1;
			this.lblFileSizeKb.Text = "0";
			this.lblFileSizeKb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblProgressKB
			// 
			this.lblProgressKB.Location = new System.Drawing.Point(0, 8);
			this.lblProgressKB.Name = "lblProgressKB";
			this.lblProgressKB.Size = new System.Drawing.Size(48, 16);
			this.lblProgressKB.TabIndex = 0;
			this.lblProgressKB.Text = "0";
			this.lblProgressKB.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// DetailedDesLabelPanel
			// 
			this.DetailedDesLabelPanel.Location = new System.Drawing.Point(0, 0);
			this.DetailedDesLabelPanel.Name = "DetailedDesLabelPanel";
			this.DetailedDesLabelPanel.TabIndex = 0;
			// 
			// AboveAbovePanel
			// 
			this.AboveAbovePanel.Controls.Add(this.abovePanel);
			this.AboveAbovePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.AboveAbovePanel.Location = new System.Drawing.Point(0, 0);
			this.AboveAbovePanel.Name = "AboveAbovePanel";
			this.AboveAbovePanel.Size = new System.Drawing.Size(696, 120);
			this.AboveAbovePanel.TabIndex = 3;
			// 
			// BelowBelowPanel
			// 
			this.BelowBelowPanel.Controls.Add(this.belowPanel);
			this.BelowBelowPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.BelowBelowPanel.Location = new System.Drawing.Point(0, 440);
			this.BelowBelowPanel.Name = "BelowBelowPanel";
			this.BelowBelowPanel.Size = new System.Drawing.Size(696, 80);
			this.BelowBelowPanel.TabIndex = 4;
			// 
			// totalPanel
			// 
			this.totalPanel.Controls.Add(this.FillPanel);
			this.totalPanel.Controls.Add(this.BelowBelowPanel);
			this.totalPanel.Controls.Add(this.AboveAbovePanel);
			this.totalPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.totalPanel.Location = new System.Drawing.Point(0, 0);
			this.totalPanel.Name = "totalPanel";
			this.totalPanel.Size = new System.Drawing.Size(696, 520);
			this.totalPanel.TabIndex = 5;
			// 
			// downloadPollTimer
			// 
			this.downloadPollTimer.Tick += new System.EventHandler(this.downloadPollTimer_Tick);
			// 
			// QueueControl
			// 
			this.Controls.Add(this.totalPanel);
			this.Name = "QueueControl";
			this.Size = new System.Drawing.Size(696, 520);
			this.FillPanel.ResumeLayout(false);
			this.abovePanel.ResumeLayout(false);
			this.QueueListGroupBox.ResumeLayout(false);
			this.AbovePanel2.ResumeLayout(false);
			this.ListBoxPanel.ResumeLayout(false);
			this.QueueListButtonPanel.ResumeLayout(false);
			this.belowPanel.ResumeLayout(false);
			this.DetailedStatusPanel.ResumeLayout(false);
			this.ProgressStatusPanel.ResumeLayout(false);
			this.FileSizeDownloadDetailPanel.ResumeLayout(false);
			this.AboveAbovePanel.ResumeLayout(false);
			this.BelowBelowPanel.ResumeLayout(false);
			this.totalPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Order matters: _queue is loaded before UpdateGUI reads its count, and the client exists
		/// before the timer is enabled, because the first tick needs it.
		/// </summary>
		public void Init()
		{
			InitLanguage();
			XPStyleFormatter.FormatForWinXP(this);

			_queue = FileHelper.LoadQueue();

			UpdateAssetControl();
			UpdateListBox();
			UpdateGUI();
			InitFtpClientThread();

			downloadPollTimer.Interval=1000;
			downloadPollTimer.Enabled = true;
		}

		private void InitLanguage()
		{
			this.QueueListGroupBox.Text = Language.getInstance().GetLang(19);
			this.RemoveAllButton.Text = Language.getInstance().GetLang(21);
			this.RemoveButton.Text = Language.getInstance().GetLang(20);
			this.InstallAllButton.Text = Language.getInstance().GetLang(22);
			this.lblStatus.Text = Language.getInstance().GetLang(23);
		}

		private void InitFtpClientThread()
		{
			_ftpClient = new FTPClientThread();
			_ftpClient.AddToLog += new FTPClientThread.AddToLogChangeHandler(AddToLog);
			_ftpClient.Progress += new FTPClientThread.ProgressHandler(FileProgress);
			_ftpClient.FinishedDownloading += new FTPClientThread.FinishedDownloadingHandler(FinishedDownloading);
			_ftpClient.FoundFileSize += new FTPClientThread.FoundFileSizeHandler(FileSize);
		}

		public void Exit()
		{
			if(_downloadThread != null)
				_downloadThread.Abort();
		}

		private void UpdateListBox()
		{
			assetListBox.Items.Clear();

			foreach(Asset anAsset in _queue)
				assetListBox.Items.Add(anAsset);
		}

		private void assetListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateAssetControl();
			UpdateGUI();
		}

		private void UpdateAssetControl()
		{
			// With MultiSimple selection this is the first selected item. With nothing selected,
			// an empty Asset clears the detail view.
			Asset asset = (Asset)assetListBox.SelectedItem;

			if (asset == null)
				asset = new Asset();

			_assetControl.Asset = asset;
		}

		private void UpdateGUI()
		{
			RemoveAllButton.Enabled = (_queue.Count > 0);
			RemoveButton.Enabled = (assetListBox.SelectedItem != null);
		}

		private void RemoveButton_Click(object sender, System.EventArgs e)
		{
			// The selection is copied first because UpdateListBox below clears and refills the
			// list box, which would change SelectedItems while it is being enumerated.
			ArrayList tempList = new ArrayList();
			foreach (object o in assetListBox.SelectedItems)
			{
				tempList.Add(o);
			}

			bool keepInQueue;
			DialogResult dr;
			foreach (Asset a in tempList)
			{
				// Set when the user chose to keep the current download, which then stays in the
				// queue.
				keepInQueue = false;
				// Only the active download asks for confirmation. Yes aborts it before it is
				// removed, and No leaves it queued.
				if (a==_currentDownloading)
				{
					dr = MessageBox.Show(this, Language.getInstance().GetLang(24), Language.getInstance().GetLang(20), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (dr == DialogResult.Yes)
					{
						keepInQueue = false;
						CancelCurrentDownload();
					}
					else
					{
						keepInQueue = true;
					}				
				}

				if (!keepInQueue)
				{
					lock(_queue)
					{
						_queue.Remove(a);
						FileHelper.SaveQueue(_queue);
						UpdateListBox();
						UpdateGUI();	
					}
				}
			}

			UpdateAssetControl();
		}

		private void CancelCurrentDownload()
		{
			if(_downloadThread != null)
				_downloadThread.Abort();
			// Nothing is being downloaded until the timer starts the head of the queue again.
			_currentDownloading = null;
			fileProgressBar.Value = 0;
			// The aborted client is replaced by a new one with the same four handlers. The timer
			// then finds the dead thread and starts the head of the queue on the new client.
			InitFtpClientThread();
		}

		private void RemoveAllButton_Click(object sender, System.EventArgs e)
		{
			lock(_queue)
			{
				// Emptied in place, so every lock on the queue stays on this one list.
				_queue.Clear();
				// The active download is put back as the only entry, so it stays at index 0, where
				// FinishedDownloading removes it.
				if (_currentDownloading != null)
				{
					_queue.Add(_currentDownloading);
				}
				FileHelper.SaveQueue(_queue);
				UpdateListBox();
				UpdateGUI();
				UpdateAssetControl();
			}
		}

		/// <summary>
		/// Assets whose FTP file name already appears in the queue are skipped. The queue is saved
		/// after each addition.
		/// </summary>
		public void AddAssets(System.Collections.ArrayList assets)
		{
			lock(_queue)
			{
				Asset anAsset;
				bool notInQueue;

				foreach (object da in assets)
				{
					// Items may be Asset or DependencyAsset, and for a DependencyAsset its wrapped
					// Asset is queued. Any other type fails the cast.
					anAsset = da is DependencyAsset ? ((DependencyAsset)da).Asset : (Asset)da;
					notInQueue = true;

					// Case-sensitive file name match. Assets added earlier in the same call count
					// too, so a batch that repeats a name adds it once.
					foreach(Asset q in _queue)
						if(q.FTPLocation.FileName.Equals(anAsset.FTPLocation.FileName))
						{
							notInQueue = false;
							break;
						}
          
          
					if(notInQueue)
					{
						_queue.Add(anAsset);
						FileHelper.SaveQueue(_queue);
						UpdateListBox();
						UpdateGUI();
					}
				}
			}
		}

		private void StartDownloadAsset(Asset theAsset)
		{
			try 
			{
				_currentDownloading = theAsset;

				Console.WriteLine("QueueControl.StartDownloadAssset " + theAsset.FTPLocation.FileName);

				// The client gets its own FTPLocation object built from the asset's, rather than
				// the asset's instance.
				FTPLocation ftpLocation = new FTPLocation(theAsset.FTPLocation);
				_ftpClient.FTPLocation = ftpLocation;


				_downloadThread = new Thread(new ThreadStart(_ftpClient.StartThread));
				// Background, so this thread does not keep the process alive.
				_downloadThread.IsBackground = true;

				_downloadThread.Start();
			}
			catch (Exception e)
			{
				// A failure is only written to the console. _currentDownloading stays set, and the
				// next tick that finds no live thread tries the head again.
				Console.WriteLine(e.StackTrace);
			}

		}

		private void StartDownloadFirstAssetInList()
		{
			Asset firstAssetInList = null;
			lock (_queue)
			{
				// Taking the first enumerated item gives index 0 without throwing on an empty
				// list. The download itself is started outside the lock.
				foreach (Asset anAsset in _queue)
				{
					firstAssetInList = anAsset;
					break;
				}
			}

			if (firstAssetInList != null)
			{
				StartDownloadAsset(firstAssetInList);
			}
		}


		private void FileProgress(object sender, ProgressEventArgs eva)
		{			
			// Raised on the download thread, like the handlers below: the controls are changed on
			// their own thread.
			if(InvokeRequired)
			{
				BeginInvoke(new FTPClientThread.ProgressHandler(FileProgress), new object[] { sender, eva });
				return;
			}
			try 
			{
				// Bytes become whole KB, the same unit FileSize uses for Maximum: 1,536,000 bytes
				// gives 1500. A value past Maximum makes ProgressBar throw, and the empty catch
				// absorbs it, leaving the label updated but the bar unchanged.
				int progress = (int)(eva.ProgressInBytes / 1024);
				lblProgressKB.Text = progress.ToString();
				fileProgressBar.Value = progress;
			}
			catch (Exception) {}
		}

		private void FileSize(object sender, FileSizeEventArgs eva)
		{			
			if(InvokeRequired)
			{
				BeginInvoke(new FTPClientThread.FoundFileSizeHandler(FileSize), new object[] { sender, eva });
				return;
			}
			try 
			{
				// Sizes are truncated, so a 1,500-byte file gives 0 KB and the bar's Maximum
				// becomes 0.
				int fileSize = (int)(eva.FileSizeInBytes / 1024);
				lblFileSizeKb.Text = fileSize.ToString();
				fileProgressBar.Maximum = fileSize;
			}
			catch (Exception) {}
		}

		private void FinishedDownloading(object sender, EventArgs eva)
		{
			// The download thread waits for this, so the timer cannot start the finished head
			// again before it has left the queue.
			if(InvokeRequired)
			{
				Invoke(new FTPClientThread.FinishedDownloadingHandler(FinishedDownloading), new object[] { sender, eva });
				return;
			}
			lock (_queue)
			{
				_currentDownloading = null;

				// This relies on the finished asset being the head. That holds while only the head
				// is ever started and the removal paths keep an active download at index 0.
				_queue.RemoveAt(0);
				FileHelper.SaveQueue(_queue);
				UpdateListBox();
				UpdateGUI();
			}

			if (_queue.Count == 0)
			{
				// Once nothing remains, the client connection is closed. A later addition is
				// started by a following tick.
				_ftpClient.Disconnect();
			}
		}

		private void AddToLog(object sender, LogEventArgs eva)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new FTPClientThread.AddToLogChangeHandler(AddToLog), new object[] { sender, eva });
				return;
			}
			lblStatus.Text = eva.Text;
		}

		private void downloadPollTimer_Tick(object sender, System.EventArgs e)
		{
			// The first tick only creates an unstarted thread. An unstarted thread is not alive,
			// so the next tick goes on to start the head.
			if(_downloadThread != null)
			{
				if (!_downloadThread.IsAlive) 
				{
					// No download starts while the FTP server setting is blank.
					if (!Settings.getInstance().FTPServer.Equals(""))
					{
						if (_queue.Count > 0)
						{
							StartDownloadFirstAssetInList();
						}
						else
						{
							// While the queue is empty, the status text and bar are reset on every
							// tick.
							lblStatus.Text = Language.getInstance().GetLang(23);
							fileProgressBar.Value = 0;				
						}
					}
				}
			}
			else
			{
				if(_ftpClient != null)
				{
					_downloadThread = new Thread(new ThreadStart(_ftpClient.StartThread));
					_downloadThread.IsBackground = true;
				}
			}
		}

		private void InstallAllButton_Click(object sender, System.EventArgs e)
		{
			BatchInstallForm a = new BatchInstallForm();
			// The dialog is modal, and the form is disposed once it closes.
			a.ShowDialog(this);
			a.Dispose();
		}

		/// <summary>
		/// Points every queued asset at the new server, user and password while keeping each file
		/// name, then saves the queue. It then restarts the active download so it reconnects with
		/// the new details. A null location changes nothing.
		/// </summary>
		public void RenewFTPDetails(FTPLocation theNewFtpLocation)
		{
			if (theNewFtpLocation != null)
			{
				lock (_queue)
				{
					foreach (Asset q in _queue)
					{
						q.FTPLocation.Server = theNewFtpLocation.Server;					
						q.FTPLocation.User = theNewFtpLocation.User;
						q.FTPLocation.Password = theNewFtpLocation.Password;
					}
          
					FileHelper.SaveQueue(_queue);

					CancelCurrentDownload();
				}
			}
		}

	}
}
