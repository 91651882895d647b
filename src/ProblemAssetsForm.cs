/*
 * Shows the problem assets that are read from the log file in a list. When Search is pressed, it
 * builds a download-station search URL from their KUIDs. The constructor loads the assets and
 * fills the list, then sets the localized texts. The caller shows the form and reads CancelPressed
 * and SearchURL after it closes. SearchURL is only set by Search, and CancelPressed stays true for
 * every other way of closing. The info button opens the example dialog modally.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

namespace TrainzDownloaderPro
{
	//Dialog zur Anzeige und Suche fehlender Assets
	public class ProblemAssetsForm : System.Windows.Forms.Form
	{
		//Array mit fehlerhaften Assets
		private ArrayList _problemAssets;
		//der letztendliche Suchstring für den Webbrowser
		private string _searchURL;
		//wurde Abbrechen-Button gedrückt?
		private bool _cancelPressed = true;
		private System.Windows.Forms.GroupBox AssetGroupBox;
		private System.Windows.Forms.ListBox assetListBox;
		private System.Windows.Forms.Panel ListPanel;
		private System.Windows.Forms.Panel DownPanel;
		private System.Windows.Forms.Panel InfoPanel;
		private System.Windows.Forms.Panel ButtonPanel;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.Button OkButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button cmdInfo;
		private System.Windows.Forms.ToolTip toolTip;
		private System.ComponentModel.IContainer components;

		public ProblemAssetsForm()
		{

			InitializeComponent();
			Init();
			InitLanguage();
			XPStyleFormatter.FormatForWinXP(this);
		}

		/// <summary>
		/// The field starts true, so closing through the title bar or the Cancel button counts as
		/// cancel, and only Search clears it.
		/// </summary>
		public bool CancelPressed
		{
			get
			{
				return _cancelPressed;
			}
		}

		/// <summary>
		/// Null until Search is pressed, and an empty string if the list held no assets at that
		/// moment.
		/// </summary>
		public string SearchURL
		{
			get
			{
				return _searchURL;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProblemAssetsForm));
			this.AssetGroupBox = new System.Windows.Forms.GroupBox();
			this.assetListBox = new System.Windows.Forms.ListBox();
			this.ListPanel = new System.Windows.Forms.Panel();
			this.DownPanel = new System.Windows.Forms.Panel();
			this.ButtonPanel = new System.Windows.Forms.Panel();
			this._cancelButton = new System.Windows.Forms.Button();
			this.OkButton = new System.Windows.Forms.Button();
			this.InfoPanel = new System.Windows.Forms.Panel();
			this.lblInfo = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cmdInfo = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.AssetGroupBox.SuspendLayout();
			this.ListPanel.SuspendLayout();
			this.DownPanel.SuspendLayout();
			this.ButtonPanel.SuspendLayout();
			this.InfoPanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// AssetGroupBox
			// 
			this.AssetGroupBox.Controls.Add(this.assetListBox);
			this.AssetGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.AssetGroupBox.Location = new System.Drawing.Point(0, 0);
			this.AssetGroupBox.Name = "AssetGroupBox";
			this.AssetGroupBox.Size = new System.Drawing.Size(488, 254);
			this.AssetGroupBox.TabIndex = 0;
			this.AssetGroupBox.TabStop = false;
			this.AssetGroupBox.Text = "Missing Assets";
			// 
			// assetListBox
			// 
			this.assetListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.assetListBox.Location = new System.Drawing.Point(3, 16);
			this.assetListBox.Name = "assetListBox";
			this.assetListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.assetListBox.Size = new System.Drawing.Size(482, 225);
			this.assetListBox.TabIndex = 0;
			// 
			// ListPanel
			// 
			this.ListPanel.Controls.Add(this.AssetGroupBox);
			this.ListPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ListPanel.Location = new System.Drawing.Point(0, 0);
			this.ListPanel.Name = "ListPanel";
			this.ListPanel.Size = new System.Drawing.Size(488, 254);
			this.ListPanel.TabIndex = 1;
			// 
			// DownPanel
			// 
			this.DownPanel.Controls.Add(this.ButtonPanel);
			this.DownPanel.Controls.Add(this.InfoPanel);
			this.DownPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.DownPanel.Location = new System.Drawing.Point(0, 254);
			this.DownPanel.Name = "DownPanel";
			this.DownPanel.Size = new System.Drawing.Size(488, 152);
			this.DownPanel.TabIndex = 2;
			// 
			// ButtonPanel
			// 
			this.ButtonPanel.Controls.Add(this._cancelButton);
			this.ButtonPanel.Controls.Add(this.OkButton);
			this.ButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ButtonPanel.Location = new System.Drawing.Point(0, 112);
			this.ButtonPanel.Name = "ButtonPanel";
			this.ButtonPanel.Size = new System.Drawing.Size(488, 40);
			this.ButtonPanel.TabIndex = 4;
			// 
			// _cancelButton
			// 
			this._cancelButton.Location = new System.Drawing.Point(240, 8);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(128, 24);
			this._cancelButton.TabIndex = 4;
			this._cancelButton.Text = "Cancel";
			this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
			// 
			// OkButton
			// 
			this.OkButton.Location = new System.Drawing.Point(96, 8);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(136, 24);
			this.OkButton.TabIndex = 3;
			this.OkButton.Text = "Search";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// InfoPanel
			// 
			this.InfoPanel.Controls.Add(this.lblInfo);
			this.InfoPanel.Controls.Add(this.panel1);
			this.InfoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.InfoPanel.Location = new System.Drawing.Point(0, 0);
			this.InfoPanel.Name = "InfoPanel";
			this.InfoPanel.Size = new System.Drawing.Size(488, 152);
			this.InfoPanel.TabIndex = 3;
			// 
			// lblInfo
			// 
			this.lblInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblInfo.Location = new System.Drawing.Point(0, 0);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(416, 152);
			this.lblInfo.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.cmdInfo);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel1.Location = new System.Drawing.Point(416, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(72, 152);
			this.panel1.TabIndex = 1;
			// 
			// cmdInfo
			// 
			this.cmdInfo.Location = new System.Drawing.Point(8, 8);
			this.cmdInfo.Name = "cmdInfo";
			this.cmdInfo.Size = new System.Drawing.Size(56, 48);
			this.cmdInfo.TabIndex = 0;
			this.cmdInfo.Text = "Show me...";
			this.cmdInfo.Click += new System.EventHandler(this.InfoButton_Click);
			// 
			// ProblemAssetsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(488, 406);
			this.Controls.Add(this.ListPanel);
			this.Controls.Add(this.DownPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProblemAssetsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Missing Assets";
			this.AssetGroupBox.ResumeLayout(false);
			this.ListPanel.ResumeLayout(false);
			this.DownPanel.ResumeLayout(false);
			this.ButtonPanel.ResumeLayout(false);
			this.InfoPanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region private helper-methods
		//setze alle Sprachabhängigen Strings
		private void InitLanguage()
		{
			Language lang = Language.getInstance();
			this.Text = lang.GetLang(80);
			this.OkButton.Text = lang.GetLang(81);
			this._cancelButton.Text = lang.GetLang(82);
			// The info label joins three language entries, separated by blank lines.
			lblInfo.Text = lang.GetLang(83) + System.Environment.NewLine + System.Environment.NewLine + lang.GetLang(84) + System.Environment.NewLine + System.Environment.NewLine + lang.GetLang(85);
			cmdInfo.Text = lang.GetLang(86);
			toolTip.SetToolTip(cmdInfo, lang.GetLang(87));
		}
		//Initialisiere die Liste
		private void Init()
		{
			_problemAssets = FileHelper.AnalyzeLogFile();
			InitListBox();
		}
		//initialisiere Liste
		private void InitListBox()
		{
			assetListBox.Items.Clear();

			foreach( ProblemAsset pa in _problemAssets)
			{
				assetListBox.Items.Add( pa );
			}
		}
		//generiere Such-Url
		private void GenerateSearchURL()
		{
			// With an empty list the url stays empty, so the caller gets "" instead of a query
			// with no criteria.
			String url = "";
			if( assetListBox.Items.Count > 0)
			{
				url = Settings.DOWNLOADSTATION_HOME + "?DLS_SearchFlag=1&DLS_TrainzVersion4=1&DLS_TrainzVersion3=1&DLS_TrainzVersion2=1&DLS_TrainzVersion1=1&DLS_TrainzVersion=1&textsearchID=1&DLSTC_TopCategoryID=999999999&SearchCriteria=";
				// Appends every item in the list, whatever is selected, and follows each KUID with
				// an encoded space. For example, K1 and K2 give "...SearchCriteria=K1%20K2%20",
				// and trimming the last three characters leaves "K1%20K2".
				foreach( ProblemAsset pa in assetListBox.Items )
				{
					url = url + pa.Kuid + "%20";
				}
				//entferne letzes %20
				url = url.Substring( 0, url.Length - 3);
			}
			_searchURL = url;
		}

		#endregion

		#region Eventhandler

		private void _cancelButton_Click(object sender, System.EventArgs e)
		{
			_cancelPressed = true;
			this.Close();
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// The flag is cleared and the URL is built before Close, so both are ready when the
			// modal call returns to the caller.
			_cancelPressed = false;
			this.GenerateSearchURL();
			this.Close();
		}

		private void InfoButton_Click(object sender, System.EventArgs e)
		{
			// The example dialog opens modally, owned by this form. It is disposed explicitly
			// afterwards because a form shown with ShowDialog is not disposed when it closes.
			ProblemAssetsTOExample pt = new ProblemAssetsTOExample();

			pt.ShowDialog(this);
			pt.Dispose();
		}
		#endregion
	}
}
