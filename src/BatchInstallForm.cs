/*
 * Lets the user batch-install downloads from the configured download folder, either only the
 * uninstalled ones or all assets there. Install builds a DispatcherLayer from that choice,
 * prepares it on the folder and runs StartBatchFolders on a background thread. When Finished is
 * raised, the handler moves to the form's thread, reports the file count and closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Summary description for BatchInstallForm.
	/// </summary>
	public class BatchInstallForm : System.Windows.Forms.Form
	{
		#region Control members
		private System.Windows.Forms.RadioButton rbUninstalled;
		private System.Windows.Forms.GroupBox InstallGroupBox;
		private System.Windows.Forms.RadioButton rbAll;
		private System.Windows.Forms.Button InstallButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label lblWarning;
		#endregion
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Constructor

		public BatchInstallForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Runs after InitializeComponent because it overwrites the designer's texts with
			// strings fetched from the Language singleton by number.
			InitLanguage();
			XPStyleFormatter.FormatForWinXP(this);
		}
		#endregion

		#region Cleanup
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Design code

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BatchInstallForm));
			this.rbUninstalled = new System.Windows.Forms.RadioButton();
			this.InstallGroupBox = new System.Windows.Forms.GroupBox();
			this.rbAll = new System.Windows.Forms.RadioButton();
			this.InstallButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.lblWarning = new System.Windows.Forms.Label();
			this.InstallGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// rbUninstalled
			// 
			this.rbUninstalled.Checked = true;
			this.rbUninstalled.Location = new System.Drawing.Point(16, 24);
			this.rbUninstalled.Name = "rbUninstalled";
			this.rbUninstalled.Size = new System.Drawing.Size(256, 24);
			this.rbUninstalled.TabIndex = 2;
			this.rbUninstalled.TabStop = true;
			this.rbUninstalled.Text = "Only uninstalled downloads";
			// 
			// InstallGroupBox
			// 
			this.InstallGroupBox.Controls.Add(this.rbAll);
			this.InstallGroupBox.Controls.Add(this.rbUninstalled);
			this.InstallGroupBox.Location = new System.Drawing.Point(8, 8);
			this.InstallGroupBox.Name = "InstallGroupBox";
			this.InstallGroupBox.Size = new System.Drawing.Size(288, 80);
			this.InstallGroupBox.TabIndex = 3;
			this.InstallGroupBox.TabStop = false;
			this.InstallGroupBox.Text = "Install options";
			// 
			// rbAll
			// 
			this.rbAll.Location = new System.Drawing.Point(16, 56);
			this.rbAll.Name = "rbAll";
			this.rbAll.Size = new System.Drawing.Size(256, 16);
			this.rbAll.TabIndex = 3;
			this.rbAll.Text = "All assets in download folder";
			// 
			// InstallButton
			// 
			this.InstallButton.Location = new System.Drawing.Point(64, 160);
			this.InstallButton.Name = "InstallButton";
			this.InstallButton.Size = new System.Drawing.Size(80, 24);
			this.InstallButton.TabIndex = 4;
			this.InstallButton.Text = "Install";
			this.InstallButton.Click += new System.EventHandler(this.InstallButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(160, 160);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(80, 24);
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// lblWarning
			// 
			this.lblWarning.ForeColor = System.Drawing.Color.Red;
			this.lblWarning.Location = new System.Drawing.Point(8, 104);
			this.lblWarning.Name = "lblWarning";
			this.lblWarning.Size = new System.Drawing.Size(288, 48);
			this.lblWarning.TabIndex = 6;
			this.lblWarning.Text = "Please be patient when installing. Do not start another program or switch to another program while installing is in progress!";
			// 
			// BatchInstallForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(306, 192);
			this.Controls.Add(this.lblWarning);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.InstallButton);
			this.Controls.Add(this.InstallGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BatchInstallForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Batch install CDP files";
			this.InstallGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region InitLanguage
		private void InitLanguage()
		{
			this.Text=Language.getInstance().GetLang(36);
			InstallGroupBox.Text=Language.getInstance().GetLang(37);
			rbUninstalled.Text=Language.getInstance().GetLang(38);
			rbAll.Text=Language.getInstance().GetLang(39);
			lblWarning.Text=Language.getInstance().GetLang(40);
			InstallButton.Text=Language.getInstance().GetLang(41);
			cancelButton.Text=Language.getInstance().GetLang(42);
		}
		#endregion

		#region Dispatcher_Finished
		private void Dispatcher_Finished(object sender, FinishedEventArgs e)
		{
			// Raised on the install thread: the message and the closing run on the form's own
			// thread. A form closed meanwhile has nothing left to show.
			if(InvokeRequired)
			{
				if(!IsDisposed)
					BeginInvoke(new DispatcherLayer.FinishedHandler(Dispatcher_Finished), new object[] { sender, e });
				return;
			}
			string message;
			// No files gets its own message; otherwise the count sits between two strings, so 3
			// files gives GetLang(44) + " 3 " + GetLang(45).
			if(e.NrOfFiles==0)
			{
				message = Language.getInstance().GetLang(43);
			}
			else
			{
				message = Language.getInstance().GetLang(44) + " " + e.NrOfFiles + " " + Language.getInstance().GetLang(45);
			}
			MessageBox.Show(message, "Trainz Downloader Pro", MessageBoxButtons.OK, MessageBoxIcon.Information);
			// MessageBox.Show is modal, so the form closes only after the user dismisses the
			// message.
			this.Close();
		}
		#endregion

		#region Dispatcher_Progress
		private void Dispatcher_Progress(object sender, ProgressEventArgs e)
		{
		}
		#endregion

		#region InstallButton_Click
		private void InstallButton_Click(object sender, System.EventArgs e)
		{
			// True selects every asset in the folder, false only uninstalled downloads, which is
			// the default because rbUninstalled starts checked.
			DispatcherLayer dispatcher = new DispatcherLayer(this.rbAll.Checked);
			dispatcher.Progress += new DispatcherLayer.ProgressHandler(Dispatcher_Progress);
			dispatcher.PrepareForBatchingFolders(Settings.getInstance().DownloadFolder);
			// Finished is attached before the thread starts, so the worker cannot raise it before
			// a handler is in place.
			dispatcher.Finished +=new TrainzDownloaderPro.DispatcherLayer.FinishedHandler(Dispatcher_Finished);
			System.Threading.Thread workerThread = new System.Threading.Thread(new System.Threading.ThreadStart(dispatcher.StartBatchFolders));
			// A background thread does not keep the process alive once the application's
			// foreground threads end.
			workerThread.IsBackground=true;
			workerThread.Start();
		}
		#endregion

		#region CancelButton_Click
		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			// Nothing here stops a worker that is already running.
			this.Close();
		}		
		#endregion
	}
}
