/*
 * Hosts an embedded web browser beside a list of asset links found in each loaded page, an asset
 * detail view, and a download queue that can take the browser's place. When a page finishes
 * loading, its HTML (from the second frame if there is one) goes to ParserHelper, and the Asset
 * objects it returns fill the list. Choosing an entry goes through ProcessChosenAssetLink, which
 * may request details from ParserHelper, fetch the picture on a background thread, cache the asset
 * and refresh the detail view and buttons. ParserHelper answers through the FoundPack,
 * FoundAssetDetails and FoundFTPDetails events wired in the constructor. Assets leave the form
 * only through the AddAssetToDownloadQueue event, raised either directly or after a dependency
 * dialog. The _getPackPressed and _busyGettingFTP flags carry state between these asynchronous
 * steps.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using AxSHDocVw;
using mshtml;
using SHDocVw;
using System.Reflection;
using System.Threading;

namespace TrainzDownloaderPro
{
	
	public class BrowserForm : System.Windows.Forms.Form
	{
		# region Event-Handling
		
		/// <summary>
		/// The argument carries an ArrayList of assets; AddToQueueButton_Click and
		/// AddDependenciesToDownloadQueue raise it without checking for subscribers.
		/// </summary>
		public delegate void AddAssetToDownloadQueueHandler(object sender, AssetEventArgs eva);
		public delegate void RenewFTPDetailsHandler(object sender, FTPDetailsEventArgs ftpDetails);
		
		public event AddAssetToDownloadQueueHandler AddAssetToDownloadQueue;
		public event RenewFTPDetailsHandler RenewFTPDetails;
		# endregion

		# region Class Declarations
		/// <summary>
		/// Set by GetPackButton_Click and cleared by a selection change, a double click or Add to
		/// queue. While it is set, UpdateCurrentAsset changes nothing, so the asset whose pack was
		/// requested stays on show.
		/// </summary>
		private bool _getPackPressed = false;
		private System.Windows.Forms.Panel listBoxPanel;
        private System.Windows.Forms.Panel ListBoxPanel2;
        private System.Windows.Forms.ListBox _assetListBox;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Limits BrowserForm_Activated's setup to the first activation.
		/// </summary>
		private bool _finishedInitalizing = false;
		/// <summary>
		/// Makes GetFTPSettings skip new requests while one is pending; only FoundFTPDetails clears
		/// it.
		/// </summary>
		private bool _busyGettingFTP = false;
		private System.Windows.Forms.Panel AssetDetailsPanel;
		private System.Windows.Forms.Panel rightBelowPanel;
		private System.Windows.Forms.Panel AssetButtonPanel;
	
		/// <summary>
		/// Created in BrowserForm_Load rather than InitializeComponent, so it is null until the
		/// form has loaded; UpdateCurrentAsset and GetPackButton_Click read it.
		/// </summary>
		private TrainzDownloaderPro.AssetControl _assetControl;
		private System.Windows.Forms.Button GetPackButton;
		private System.Windows.Forms.ToolTip toolTips;
		private System.Windows.Forms.Button AddToQueueButton;
		private TrainzDownloaderPro.ParserHelper _parserHelper;
		private TrainzDownloaderPro.QueueControl _queueControl;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem mnuOptions;
		private System.Windows.Forms.MenuItem mnuSettings;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.ToolBarButton cmdForward;
		private System.Windows.Forms.ToolBarButton cmdBack;
		private System.Windows.Forms.ToolBarButton cmdStop;
		private System.Windows.Forms.ToolBarButton cmdHome;
		private System.Windows.Forms.ToolBarButton cmdSettings;
		private System.Windows.Forms.ToolBarButton cmdToggleDownloadQueue;
		private System.Windows.Forms.ToolBar browserToolBar;
		private System.Windows.Forms.ImageList toolBarImageList;
		private System.Windows.Forms.TextBox txtAddress;
		private System.Windows.Forms.ImageList goImageList;
		private System.Windows.Forms.ToolBarButton cmdRefresh;
		private System.Windows.Forms.ToolBarButton toolBarSeperator1;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuTools;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.StatusBar mainSouthStatusBar;
		private System.Windows.Forms.Panel rightPanel;
		private System.Windows.Forms.Splitter RightHorizontalSplitter;
		private System.Windows.Forms.Panel browserPanel;
		private AxSHDocVw.AxWebBrowser _browser;
		private System.Windows.Forms.Panel mainNorthPanel;
		private System.Windows.Forms.Panel addressPanel;
		private System.Windows.Forms.ToolBar goToolBar;
		private System.Windows.Forms.ToolBarButton cmdGo;
		private System.Windows.Forms.Panel mainFillPanel;
		private System.Windows.Forms.Splitter mainFillVerticalSplitter;
		private System.Windows.Forms.Panel addressTextBoxPanel;
		private System.Windows.Forms.MenuItem mnuAnalyzeLog;
		private System.Windows.Forms.Panel _AssetDetailPanel;
		# endregion
		
		/// <summary>
		/// The parser handlers are wired before any control exists. _queueControl must be stored
		/// before InitQueueControl, which adds it to browserPanel, and InitLanguage needs the
		/// controls InitializeComponent creates.
		/// </summary>
		public BrowserForm(TrainzDownloaderPro.QueueControl theQueueControl)
		{
			//first call parserhelper:
			_parserHelper = new ParserHelper();
			_parserHelper.FoundPack += new ParserHelper.FoundPackHandler(this.FoundPack);
			_parserHelper.FoundAssetDetails+= new ParserHelper.FoundAssetDetailsHandler(this.FoundAssetDetails);
			_parserHelper.FoundFTPDetails += new ParserHelper.FoundFTPDetailsHandler(this.FoundFTPDetails);

			_queueControl = theQueueControl;    //we need to store it here
			
			InitializeComponent();
			InitLanguage();
			InitQueueControl();
			InitLayoutDetails();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BrowserForm));
			this.mainSouthStatusBar = new System.Windows.Forms.StatusBar();
			this.rightPanel = new System.Windows.Forms.Panel();
			this.rightBelowPanel = new System.Windows.Forms.Panel();
			this.AssetDetailsPanel = new System.Windows.Forms.Panel();
			this.AssetButtonPanel = new System.Windows.Forms.Panel();
			this.AddToQueueButton = new System.Windows.Forms.Button();
			this.GetPackButton = new System.Windows.Forms.Button();
			this.RightHorizontalSplitter = new System.Windows.Forms.Splitter();
			this.listBoxPanel = new System.Windows.Forms.Panel();
			this.ListBoxPanel2 = new System.Windows.Forms.Panel();
			this._assetListBox = new System.Windows.Forms.ListBox();
			this._AssetDetailPanel = new System.Windows.Forms.Panel();
			this.txtAddress = new System.Windows.Forms.TextBox();
			this.goImageList = new System.Windows.Forms.ImageList(this.components);
			this.browserToolBar = new System.Windows.Forms.ToolBar();
			this.cmdBack = new System.Windows.Forms.ToolBarButton();
			this.cmdForward = new System.Windows.Forms.ToolBarButton();
			this.cmdStop = new System.Windows.Forms.ToolBarButton();
			this.cmdRefresh = new System.Windows.Forms.ToolBarButton();
			this.cmdHome = new System.Windows.Forms.ToolBarButton();
			this.toolBarSeperator1 = new System.Windows.Forms.ToolBarButton();
			this.cmdSettings = new System.Windows.Forms.ToolBarButton();
			this.cmdToggleDownloadQueue = new System.Windows.Forms.ToolBarButton();
			this.toolBarImageList = new System.Windows.Forms.ImageList(this.components);
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuTools = new System.Windows.Forms.MenuItem();
			this.mnuAnalyzeLog = new System.Windows.Forms.MenuItem();
			this.mnuOptions = new System.Windows.Forms.MenuItem();
			this.mnuSettings = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.browserPanel = new System.Windows.Forms.Panel();
			this._browser = new AxSHDocVw.AxWebBrowser();
			this.mainNorthPanel = new System.Windows.Forms.Panel();
			this.addressPanel = new System.Windows.Forms.Panel();
			this.goToolBar = new System.Windows.Forms.ToolBar();
			this.cmdGo = new System.Windows.Forms.ToolBarButton();
			this.addressTextBoxPanel = new System.Windows.Forms.Panel();
			this.mainFillPanel = new System.Windows.Forms.Panel();
			this.mainFillVerticalSplitter = new System.Windows.Forms.Splitter();
			this.rightPanel.SuspendLayout();
			this.rightBelowPanel.SuspendLayout();
			this.AssetButtonPanel.SuspendLayout();
			this.listBoxPanel.SuspendLayout();
			this.ListBoxPanel2.SuspendLayout();
			this.browserPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._browser)).BeginInit();
			this.mainNorthPanel.SuspendLayout();
			this.addressPanel.SuspendLayout();
			this.addressTextBoxPanel.SuspendLayout();
			this.mainFillPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainSouthStatusBar
			// 
			this.mainSouthStatusBar.Location = new System.Drawing.Point(0, 529);
			this.mainSouthStatusBar.Name = "mainSouthStatusBar";
			this.mainSouthStatusBar.Size = new System.Drawing.Size(792, 16);
			this.mainSouthStatusBar.TabIndex = 1;
			// 
			// rightPanel
			// 
			this.rightPanel.Controls.Add(this.rightBelowPanel);
			this.rightPanel.Controls.Add(this.RightHorizontalSplitter);
			this.rightPanel.Controls.Add(this.listBoxPanel);
			this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.rightPanel.Location = new System.Drawing.Point(408, 0);
			this.rightPanel.Name = "rightPanel";
			this.rightPanel.Size = new System.Drawing.Size(384, 465);
			this.rightPanel.TabIndex = 7;
			// 
			// rightBelowPanel
			// 
			this.rightBelowPanel.Controls.Add(this.AssetDetailsPanel);
			this.rightBelowPanel.Controls.Add(this.AssetButtonPanel);
			this.rightBelowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightBelowPanel.Location = new System.Drawing.Point(0, 224);
			this.rightBelowPanel.Name = "rightBelowPanel";
			this.rightBelowPanel.Size = new System.Drawing.Size(384, 241);
			this.rightBelowPanel.TabIndex = 3;
			// 
			// AssetDetailsPanel
			// 
			this.AssetDetailsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.AssetDetailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.AssetDetailsPanel.Location = new System.Drawing.Point(0, 0);
			this.AssetDetailsPanel.Name = "AssetDetailsPanel";
			this.AssetDetailsPanel.Size = new System.Drawing.Size(384, 193);
			this.AssetDetailsPanel.TabIndex = 1;
			// 
			// AssetButtonPanel
			// 
			this.AssetButtonPanel.Controls.Add(this.AddToQueueButton);
			this.AssetButtonPanel.Controls.Add(this.GetPackButton);
			this.AssetButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.AssetButtonPanel.Location = new System.Drawing.Point(0, 193);
			this.AssetButtonPanel.Name = "AssetButtonPanel";
			this.AssetButtonPanel.Size = new System.Drawing.Size(384, 48);
			this.AssetButtonPanel.TabIndex = 0;
			// 
			// AddToQueueButton
			// 
			this.AddToQueueButton.Enabled = false;
			this.AddToQueueButton.Location = new System.Drawing.Point(8, 8);
			this.AddToQueueButton.Name = "AddToQueueButton";
			this.AddToQueueButton.Size = new System.Drawing.Size(88, 32);
			this.AddToQueueButton.TabIndex = 0;
			this.AddToQueueButton.Text = "Add to queue";
			this.toolTips.SetToolTip(this.AddToQueueButton, "Click here to download");
			this.AddToQueueButton.Click += new System.EventHandler(this.AddToQueueButton_Click);
			// 
			// GetPackButton
			// 
			this.GetPackButton.Enabled = false;
			this.GetPackButton.Location = new System.Drawing.Point(104, 8);
			this.GetPackButton.Name = "GetPackButton";
			this.GetPackButton.Size = new System.Drawing.Size(80, 32);
			this.GetPackButton.TabIndex = 10;
			this.GetPackButton.Text = "Get Pack";
			this.toolTips.SetToolTip(this.GetPackButton, "View the contents of the pack for this asset");
			this.GetPackButton.Click += new System.EventHandler(this.GetPackButton_Click);
			// 
			// RightHorizontalSplitter
			// 
			this.RightHorizontalSplitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.RightHorizontalSplitter.Location = new System.Drawing.Point(0, 216);
			this.RightHorizontalSplitter.Name = "RightHorizontalSplitter";
			this.RightHorizontalSplitter.Size = new System.Drawing.Size(384, 8);
			this.RightHorizontalSplitter.TabIndex = 2;
			this.RightHorizontalSplitter.TabStop = false;
			// 
			// listBoxPanel
			// 
			this.listBoxPanel.Controls.Add(this.ListBoxPanel2);
			this.listBoxPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.listBoxPanel.Location = new System.Drawing.Point(0, 0);
			this.listBoxPanel.Name = "listBoxPanel";
			this.listBoxPanel.Size = new System.Drawing.Size(384, 216);
			this.listBoxPanel.TabIndex = 0;
			// 
			// ListBoxPanel2
			// 
			this.ListBoxPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ListBoxPanel2.Controls.Add(this._assetListBox);
			this.ListBoxPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ListBoxPanel2.Location = new System.Drawing.Point(0, 0);
			this.ListBoxPanel2.Name = "ListBoxPanel2";
			this.ListBoxPanel2.Size = new System.Drawing.Size(384, 216);
			this.ListBoxPanel2.TabIndex = 0;
			// 
			// _assetListBox
			// 
			this._assetListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._assetListBox.Location = new System.Drawing.Point(0, 0);
			this._assetListBox.Name = "_assetListBox";
			this._assetListBox.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this._assetListBox.Size = new System.Drawing.Size(380, 212);
			this._assetListBox.TabIndex = 0;
			this._assetListBox.DoubleClick += new System.EventHandler(this._assetListBox_DoubleClick);
			this._assetListBox.SelectedIndexChanged += new System.EventHandler(this._assetListBox_SelectedIndexChanged);
			// 
			// _AssetDetailPanel
			// 
			this._AssetDetailPanel.Location = new System.Drawing.Point(0, 0);
			this._AssetDetailPanel.Name = "_AssetDetailPanel";
			this._AssetDetailPanel.TabIndex = 0;
			// 
			// txtAddress
			// 
			this.txtAddress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtAddress.Location = new System.Drawing.Point(0, 4);
			this.txtAddress.Name = "txtAddress";
			this.txtAddress.Size = new System.Drawing.Size(788, 20);
			this.txtAddress.TabIndex = 1;
			this.txtAddress.Text = "";
			this.txtAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAddress_KeyPress);
			// 
			// goImageList
			// 
			this.goImageList.ImageSize = new System.Drawing.Size(18, 18);
			this.goImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("goImageList.ImageStream")));
			this.goImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// browserToolBar
			// 
			this.browserToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							   this.cmdBack,
																							   this.cmdForward,
																							   this.cmdStop,
																							   this.cmdRefresh,
																							   this.cmdHome,
																							   this.toolBarSeperator1,
																							   this.cmdSettings,
																							   this.cmdToggleDownloadQueue});
			this.browserToolBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.browserToolBar.DropDownArrows = true;
			this.browserToolBar.ImageList = this.toolBarImageList;
			this.browserToolBar.Location = new System.Drawing.Point(0, 0);
			this.browserToolBar.Name = "browserToolBar";
			this.browserToolBar.ShowToolTips = true;
			this.browserToolBar.Size = new System.Drawing.Size(792, 36);
			this.browserToolBar.TabIndex = 3;
			this.browserToolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.browserToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.browserToolBar_ButtonClick);
			// 
			// cmdBack
			// 
			this.cmdBack.ImageIndex = 0;
			// 
			// cmdForward
			// 
			this.cmdForward.ImageIndex = 1;
			// 
			// cmdStop
			// 
			this.cmdStop.ImageIndex = 2;
			// 
			// cmdRefresh
			// 
			this.cmdRefresh.ImageIndex = 3;
			// 
			// cmdHome
			// 
			this.cmdHome.ImageIndex = 4;
			// 
			// toolBarSeperator1
			// 
			this.toolBarSeperator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// cmdSettings
			// 
			this.cmdSettings.ImageIndex = 5;
			// 
			// cmdToggleDownloadQueue
			// 
			this.cmdToggleDownloadQueue.ImageIndex = 6;
			this.cmdToggleDownloadQueue.Text = "Toggle Download Queue";
			// 
			// toolBarImageList
			// 
			this.toolBarImageList.ImageSize = new System.Drawing.Size(24, 24);
			this.toolBarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolBarImageList.ImageStream")));
			this.toolBarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuFile,
																					 this.mnuTools,
																					 this.mnuOptions,
																					 this.mnuHelp});
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuExit});
			this.mnuFile.Text = "File";
			// 
			// mnuExit
			// 
			this.mnuExit.Index = 0;
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuTools
			// 
			this.mnuTools.Index = 1;
			this.mnuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuAnalyzeLog});
			this.mnuTools.Text = "Tools";
			// 
			// mnuAnalyzeLog
			// 
			this.mnuAnalyzeLog.Index = 0;
			this.mnuAnalyzeLog.Text = "Analyze Trainz error log";
			this.mnuAnalyzeLog.Click += new System.EventHandler(this.mnuAnalyzeLog_Click);
			// 
			// mnuOptions
			// 
			this.mnuOptions.Index = 2;
			this.mnuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.mnuSettings});
			this.mnuOptions.Text = "Options";
			// 
			// mnuSettings
			// 
			this.mnuSettings.Index = 0;
			this.mnuSettings.Text = "Settings";
			this.mnuSettings.Click += new System.EventHandler(this.mnuSettings_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 3;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuAbout});
			this.mnuHelp.Text = "Help";
			// 
			// mnuAbout
			// 
			this.mnuAbout.Index = 0;
			this.mnuAbout.Text = "About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// browserPanel
			// 
			this.browserPanel.Controls.Add(this._browser);
			this.browserPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.browserPanel.Location = new System.Drawing.Point(0, 0);
			this.browserPanel.Name = "browserPanel";
			this.browserPanel.Size = new System.Drawing.Size(400, 465);
			this.browserPanel.TabIndex = 11;
			// 
			// _browser
			// 
			this._browser.ContainingControl = this;
			this._browser.Dock = System.Windows.Forms.DockStyle.Fill;
			this._browser.Enabled = true;
			this._browser.Location = new System.Drawing.Point(0, 0);
			this._browser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_browser.OcxState")));
			this._browser.Size = new System.Drawing.Size(400, 465);
			this._browser.TabIndex = 2;
			this._browser.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(this._browser_StatusTextChange);
			this._browser.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this._browser_DocumentComplete);
			this._browser.NewWindow2 += new AxSHDocVw.DWebBrowserEvents2_NewWindow2EventHandler(this._browser_NewWindow2);
			// 
			// mainNorthPanel
			// 
			this.mainNorthPanel.Controls.Add(this.browserToolBar);
			this.mainNorthPanel.Controls.Add(this.addressPanel);
			this.mainNorthPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.mainNorthPanel.Location = new System.Drawing.Point(0, 0);
			this.mainNorthPanel.Name = "mainNorthPanel";
			this.mainNorthPanel.Size = new System.Drawing.Size(792, 64);
			this.mainNorthPanel.TabIndex = 12;
			// 
			// addressPanel
			// 
			this.addressPanel.Controls.Add(this.goToolBar);
			this.addressPanel.Controls.Add(this.addressTextBoxPanel);
			this.addressPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.addressPanel.Location = new System.Drawing.Point(0, 32);
			this.addressPanel.Name = "addressPanel";
			this.addressPanel.Size = new System.Drawing.Size(792, 32);
			this.addressPanel.TabIndex = 4;
			// 
			// goToolBar
			// 
			this.goToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						  this.cmdGo});
			this.goToolBar.Divider = false;
			this.goToolBar.Dock = System.Windows.Forms.DockStyle.Right;
			this.goToolBar.DropDownArrows = true;
			this.goToolBar.ImageList = this.goImageList;
			this.goToolBar.Location = new System.Drawing.Point(743, 0);
			this.goToolBar.Name = "goToolBar";
			this.goToolBar.ShowToolTips = true;
			this.goToolBar.Size = new System.Drawing.Size(49, 32);
			this.goToolBar.TabIndex = 2;
			this.goToolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.goToolBar.Wrappable = false;
			this.goToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.goToolBar_ButtonClick);
			// 
			// cmdGo
			// 
			this.cmdGo.ImageIndex = 0;
			this.cmdGo.Text = "Go";
			// 
			// addressTextBoxPanel
			// 
			this.addressTextBoxPanel.Controls.Add(this.txtAddress);
			this.addressTextBoxPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.addressTextBoxPanel.DockPadding.Bottom = 4;
			this.addressTextBoxPanel.DockPadding.Right = 4;
			this.addressTextBoxPanel.DockPadding.Top = 4;
			this.addressTextBoxPanel.Location = new System.Drawing.Point(0, 0);
			this.addressTextBoxPanel.Name = "addressTextBoxPanel";
			this.addressTextBoxPanel.Size = new System.Drawing.Size(792, 32);
			this.addressTextBoxPanel.TabIndex = 3;
			// 
			// mainFillPanel
			// 
			this.mainFillPanel.Controls.Add(this.browserPanel);
			this.mainFillPanel.Controls.Add(this.mainFillVerticalSplitter);
			this.mainFillPanel.Controls.Add(this.rightPanel);
			this.mainFillPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainFillPanel.Location = new System.Drawing.Point(0, 64);
			this.mainFillPanel.Name = "mainFillPanel";
			this.mainFillPanel.Size = new System.Drawing.Size(792, 465);
			this.mainFillPanel.TabIndex = 13;
			// 
			// mainFillVerticalSplitter
			// 
			this.mainFillVerticalSplitter.Dock = System.Windows.Forms.DockStyle.Right;
			this.mainFillVerticalSplitter.Location = new System.Drawing.Point(400, 0);
			this.mainFillVerticalSplitter.Name = "mainFillVerticalSplitter";
			this.mainFillVerticalSplitter.Size = new System.Drawing.Size(8, 465);
			this.mainFillVerticalSplitter.TabIndex = 12;
			this.mainFillVerticalSplitter.TabStop = false;
			// 
			// BrowserForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 545);
			this.Controls.Add(this.mainFillPanel);
			this.Controls.Add(this.mainNorthPanel);
			this.Controls.Add(this.mainSouthStatusBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "BrowserForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Trainz Downloader Pro";
			this.Load += new System.EventHandler(this.BrowserForm_Load);
			this.Activated += new System.EventHandler(this.BrowserForm_Activated);
			this.rightPanel.ResumeLayout(false);
			this.rightBelowPanel.ResumeLayout(false);
			this.AssetButtonPanel.ResumeLayout(false);
			this.listBoxPanel.ResumeLayout(false);
			this.ListBoxPanel2.ResumeLayout(false);
			this.browserPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._browser)).EndInit();
			this.mainNorthPanel.ResumeLayout(false);
			this.addressPanel.ResumeLayout(false);
			this.addressTextBoxPanel.ResumeLayout(false);
			this.mainFillPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Overwrites the designer's captions and tooltips with texts the Language singleton
		/// returns for each index, so it must run after InitializeComponent.
		/// </summary>
		private void InitLanguage()
		{
			//get language instance
     		Language lang = Language.getInstance();
	
			//set captions
			this.cmdToggleDownloadQueue.Text = lang.GetLang(4);
			this.AddToQueueButton.Text = lang.GetLang(9);
			this.GetPackButton.Text = lang.GetLang(10);
			this.mnuAbout.Text = lang.GetLang(3);
			this.mnuOptions.Text = lang.GetLang(0);
			this.mnuSettings.Text = lang.GetLang(1);
			this.mnuHelp.Text = lang.GetLang(2);

			//settings
			this.cmdSettings.ToolTipText = lang.GetLang(1);
			this.cmdHome.ToolTipText = lang.GetLang(8);
			this.cmdStop.ToolTipText = lang.GetLang(7);
			this.cmdForward.ToolTipText = lang.GetLang(6);
			this.cmdBack.ToolTipText = lang.GetLang(5);
			this.cmdToggleDownloadQueue.ToolTipText = lang.GetLang(54);
			this.cmdRefresh.ToolTipText = lang.GetLang(101);
		
			//tooltip
			this.toolTips.SetToolTip(this._assetListBox, lang.GetLang(94));
			this.toolTips.SetToolTip(this.AddToQueueButton, lang.GetLang(55));
			this.toolTips.SetToolTip(this.GetPackButton, lang.GetLang(56));
		}
		
		/// <summary>
		/// The queue control shares browserPanel with the browser, both filling it, and starts
		/// hidden. ActionToggleDownloadQueue switches which of the two is visible. The Size set
		/// here gives way to the Fill docking.
		/// </summary>
		private void InitQueueControl()
		{
			this._queueControl.Dock = DockStyle.Fill;
			_queueControl.Location = new System.Drawing.Point(0, 0);
			_queueControl.Size = new System.Drawing.Size(248, 32);
			_queueControl.Visible = false;
			this.browserPanel.Controls.Add(this._queueControl);
		}

		private void InitLayoutDetails()
		{
			goToolBar.BringToFront();
			// Version 5.1 (XP) and later have visual styles. The colour change also needs a
			// manifest file next to the executable.
			if((Environment.OSVersion.Version >= new Version(5, 1)) && System.IO.File.Exists(Application.ExecutablePath + ".manifest"))
			{
				this.addressTextBoxPanel.BackColor = SystemColors.ControlLight;
			}
		}
		
		
		private void StatusMessage(string message)
		{
			this.mainSouthStatusBar.Text = message;
		}
		
		
		
		/// <summary>
		/// The request returns at once; its result comes later through FoundFTPDetails.
		/// </summary>
		private void GetFTPSettings()
		{
			if(_busyGettingFTP)
				return;
			_busyGettingFTP = true;
			_parserHelper.GetFTPDetails();
		}

		/// <summary>
		/// Missing.Value is passed for each optional COM argument of Navigate, so the browser
		/// applies its own defaults. The url is passed on unchecked.
		/// </summary>
		public void SurfTo(string url)
		{
			object flags = System.Reflection.Missing.Value;
			object targetFrameName = System.Reflection.Missing.Value;
			object postData = System.Reflection.Missing.Value;
			object headers = System.Reflection.Missing.Value;
			this._browser.Navigate(url, ref flags, ref targetFrameName, ref postData, ref headers);
		}

		public void SurfToDownloadStationHome()
		{
			try
			{
				SurfTo(TrainzDownloaderPro.Settings.DOWNLOADSTATION_HOME);
			}
			catch(Exception err)
			{
				// Shown here, since the start calls this without a catch of its own.
				StatusMessage(err.Message);
			}
		}



		/// <summary>
		/// Hands out the hosted control itself, not a copy.
		/// </summary>
		public AxSHDocVw.AxWebBrowser BrowserInstance
		{
			get
			{
				return this._browser;
			}
		}
		
		/// <summary>
		/// The whole page's HTML is read first and kept as the fallback. Any failure in the try
		/// block falls back to the top-level page, whether there are no frames, fewer than two, or
		/// a frame that cannot be read. The asset list is also emptied here as a side effect.
		/// </summary>
		private string GetHTMLFromContentFrame()
		{
			string solution;
			mshtml.HTMLDocument currentDoc = (mshtml.HTMLDocument)this._browser.Document;
			string html = currentDoc.documentElement.outerHTML;
			
			this._assetListBox.Items.Clear();
			try
			{
				mshtml.IHTMLDocument2 theDocument = (mshtml.IHTMLDocument2)this._browser.Document;
				mshtml.IHTMLFramesCollection2 allframes = theDocument.frames;
				// item takes its index as a ref object; the frames collection counts from zero, so
				// 1 selects the second frame.
				object idx = 1;
				mshtml.IHTMLWindow2 frame1 = (mshtml.IHTMLWindow2)allframes.item(ref idx);
				mshtml.HTMLDocument doc1 = (mshtml.HTMLDocument)frame1.document;
			
				solution = doc1.documentElement.outerHTML;
			}
			catch(Exception)
			{
				solution = html;
			}
			return solution;
		}

		/// <summary>
		/// Each item is an Asset object, and the list shows its ToString text. The foreach casts
		/// every element ParserHelper returns to Asset.
		/// </summary>
		private void InitListBox(string html)
		{
			this._assetListBox.Items.Clear();
			ArrayList assetLinks = _parserHelper.GetAssetLinksFromHTML(html);
			foreach ( Asset currentAsset in assetLinks )
			{
				this._assetListBox.Items.Add(currentAsset);
			}
			
		}

		/// <summary>
		/// A null asset clears the details and disables both buttons. With onlyInCache set, the
		/// asset is shown as it is and nothing is fetched. Otherwise details and the picture are
		/// requested only when missing, the asset is cached, and the view is updated.
		/// </summary>
		private void ProcessChosenAssetLink(Asset theAsset,bool onlyInCache)
		{
			if( theAsset == null)
			{
				UpdateCurrentAsset(theAsset);
			}
			else if (! onlyInCache )
			{
				// Details are only requested for assets that do not yet have an FTP location. They
				// come before the picture, because they hold the link to it.
				if(theAsset.FTPLocation == null)
				{	
					_parserHelper.GetAssetDetails(theAsset);
				}
				FetchImageThread fit;
				Thread t;
				if(theAsset.Image == null)
				{
					fit = new FetchImageThread(theAsset);
					fit.Completed +=new FetchImageThread.CompletedHandler(this.FetchImage_Completed);
					// A background thread does not keep the process alive at exit. Its Completed
					// event is raised on that thread and handled by FetchImage_Completed.
					t = new Thread(new ThreadStart(fit.StartFetchPicture));
					t.IsBackground = true;
					t.Start();
				}
				ProcessNewAsset(theAsset);

				//now we know that there is an asset so we update
				UpdateCurrentAsset(theAsset);
			}
			else
			{
				UpdateCurrentAsset(theAsset);
			}
		}

		/// <summary>
		/// Skipped entirely while _getPackPressed is set. Get Pack is enabled only when PackID is
		/// not the empty string; with a null asset both buttons are disabled.
		/// </summary>
		private void UpdateCurrentAsset(Asset theAsset)
		{
			if( ! _getPackPressed)
			{
				this._assetControl.Asset = theAsset;
				this._assetControl.Refresh();
		
				if(theAsset != null)
				{
					this.GetPackButton.Enabled	= ! theAsset.PackID.Equals("");
					this.AddToQueueButton.Enabled = theAsset != null;
				}
				else
				{
					this.GetPackButton.Enabled	= false ;
					this.AddToQueueButton.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Caches the asset first and then shows it. FTP details are requested only when no FTP
		/// user is saved; BrowserForm_Activated tests the server field instead.
		/// </summary>
		private void ProcessNewAsset(Asset theAsset)
		{
			AssetCache.getInstance().AddAssetToCache(theAsset);
			UpdateCurrentAsset(theAsset);
			Settings setting = Settings.getInstance();
			if(setting.FTPUser.Equals(""))
			{
				GetFTPSettings();
			}
		}

		/// <summary>
		/// Handler for the DependencyChecker started in AddToQueueButton_Click. The dialog is
		/// modal, and assets are queued only if it was not cancelled. Dispose is called explicitly
		/// because a form shown with ShowDialog is not disposed when it closes.
		/// </summary>
		private void FoundDependencies(object sender, DependenciesEventArgs eva)
		{
			System.Console.WriteLine("Method BrowserForm.FoundDependencies entered...");
			System.Collections.ArrayList pack = eva.Dependencies;
			
			
			DependenciesForm depForm = new DependenciesForm(pack);
			depForm.Text = Language.getInstance().GetLang(53);
			System.Console.WriteLine("Trying to open dependencies form.....");
			depForm.ShowDialog(this);
			if(! depForm.CancelPressed)
			{
				AddDependenciesToDownloadQueue(pack);
			}
			depForm.Dispose();
		}


		/// <summary>
		/// Runs ProcessNewAsset again with the asset ParserHelper filled in, so the cache and the
		/// detail view pick up the new details.
		/// </summary>
		private void FoundAssetDetails(object sender,AssetDetailsEventArgs ade)
		{
			ProcessNewAsset(ade.Asset);
		}


		/// <summary>
		/// Only MustBeDownloaded entries are kept. For example, a pack of three entries with one
		/// such entry raises the event with a one-element list; with none, no event is raised.
		/// </summary>
		private void AddDependenciesToDownloadQueue(System.Collections.ArrayList pack)
		{
			System.Console.WriteLine("Method AddDependenciesToDownloadQueue entered...");
			System.Collections.ArrayList packWanted = new System.Collections.ArrayList();
			foreach(DependencyAsset currentDep in pack)
			{
				if(currentDep.Type == DependencyAsset.DependencyType.MustBeDownloaded)
				{
					packWanted.Add(currentDep);
				}
			}
			if(packWanted.Count > 0 )
			{
				System.Console.WriteLine("Fired event AddAssetToDownloadQueue...");
				AddAssetToDownloadQueue(this, new AssetEventArgs(packWanted));
			}
		}
		

		/// <summary>
		/// Unlike FoundDependencies, the received list first goes through
		/// DependencyChecker.FilterDependencies, and the checker's Dependencies list replaces it.
		/// _getPackPressed stays set until the user selects or double-clicks again.
		/// </summary>
		private void FoundPack(object sender, DependenciesEventArgs eva)
		{
			System.Collections.ArrayList pack = eva.Dependencies;
			DependencyChecker depChecker = new DependencyChecker();
			depChecker.FilterDependencies(pack);
			pack = depChecker.Dependencies;
			
			DependenciesForm depForm = new DependenciesForm(pack);
			depForm.Text = Language.getInstance().GetLang(52);
			depForm.ShowDialog(this);
			if(!depForm.CancelPressed)
			{
				AddDependenciesToDownloadQueue(pack);
			}
			depForm.Dispose();
		}
		
		/// <summary>
		/// The location is copied into the Settings singleton and saved. The busy flag is cleared
		/// before RenewFTPDetails is raised, so GetFTPSettings accepts requests again from that
		/// point on.
		/// </summary>
		private void FoundFTPDetails(object sender, FTPDetailsEventArgs eva)
		{
			FTPLocation location = eva.FTPLocation;
			Settings.getInstance().FTPServer = location.Server;
			Settings.getInstance().FTPPassword = location.Password;
			Settings.getInstance().FTPUser = location.User;
			Settings.getInstance().Save();
			_busyGettingFTP = false;

			RenewFTPDetails(this,eva);
		}

		private void FetchImage_Completed(object sender ,FetchedPictureEventArgs fpe)
		{
			// Raised on the fetch thread: the list and the details are read and changed on the
			// form's own thread. A window closed meanwhile has nothing left to show.
			if(InvokeRequired)
			{
				if(!IsDisposed)
					BeginInvoke(new FetchImageThread.CompletedHandler(FetchImage_Completed), new object[] { sender, fpe });
				return;
			}
			// This uses whatever is selected when the fetch finishes, which may differ from the
			// asset whose picture was fetched; a list emptied by a new page has nothing to show.
			Asset currentAsset = (Asset)this._assetListBox.SelectedItem;
			if(currentAsset != null)
				this.ProcessNewAsset(currentAsset);
		}

		private void mnuSettings_Click(object sender, System.EventArgs e)
		{
			ActionSettings();
		}

		/// <summary>
		/// Copies the browser's status text into the status bar; a failure shows the exception
		/// message there instead.
		/// </summary>
		private void _browser_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
		{
			//show adress
			try
			{
				StatusMessage(e.text);
			}
			catch(Exception ey)
			{
				StatusMessage(ey.Message);
			}
		}

		/// <summary>
		/// Shows a message only and leaves the event's arguments untouched, so the browser handles
		/// the new window in its default way.
		/// </summary>
		private void _browser_NewWindow2(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow2Event e)
		{
			try
			{
				StatusMessage(Language.getInstance().GetLang(51));
			}
			catch(Exception ex)
			{
				StatusMessage(ex.Message);
			}
		}

		private void _browser_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
		{
			// As in HiddenBrowserForm, only the whole page's completion lists its assets.
			if(e.pDisp != _browser.GetOcx())
			{
				return;
			}
			// The address box follows the browser's URL, including after Back, Forward and links.
			this.txtAddress.Text = _browser.LocationURL;
			string html = GetHTMLFromContentFrame();
			this.InitListBox(html);
		}

		private void BrowserForm_Load(object sender, System.EventArgs e)
		{
			// Created here, after construction, and docked to fill the details panel.
			_assetControl = new TrainzDownloaderPro.AssetControl();
			_assetControl.Dock = DockStyle.Fill;
			this.AssetDetailsPanel.Controls.Add(_assetControl);
			// A hidden control gets no handle of its own. The queue's is made now, inside this
			// window, so that the download thread's events reach the UI thread while it is hidden.
			IntPtr queueHandle = _queueControl.Handle;
			
		}

		/// <summary>
		/// The flag is set before the request, so detail updates arriving while the pack lookup is
		/// pending leave the shown asset in place. The result arrives in FoundPack.
		/// </summary>
		private void GetPackButton_Click(object sender, System.EventArgs e)
		{
			_getPackPressed = true;
			Asset theAsset = _assetControl.Asset;
			if(theAsset != null)
			{
				_parserHelper.GetPackNumber(theAsset.PackID);
			}
		}

		/// <summary>
		/// Works on every selected item (the list allows extended selection), not just the asset on
		/// show. Details are requested for items without an FTP location before any dependency
		/// check. With dependency checking on, queueing happens later in FoundDependencies.
		/// </summary>
		private void AddToQueueButton_Click(object sender, System.EventArgs e)
		{
			_getPackPressed = false;
			System.Collections.ArrayList selectedAssets = new System.Collections.ArrayList();

			foreach(Asset currentAsset in this._assetListBox.SelectedItems)
			{
				selectedAssets.Add(currentAsset);
				if(currentAsset.FTPLocation == null)
				{
					_parserHelper.GetAssetDetails(currentAsset);
				}
				
			}
			
			//depencency checking
			if(Settings.getInstance().CheckForDependencies)
			{
				DependencyChecker depChecker = new DependencyChecker(selectedAssets);
				depChecker.FoundDependencies += new DependencyChecker.FoundDependenciesHandler(this.FoundDependencies);
				depChecker.StartSearching();
			}
			else
			{
				AddAssetToDownloadQueue(this, new AssetEventArgs(selectedAssets));
			}
		}

		/// <summary>
		/// Disposed by hand after the modal dialog closes.
		/// </summary>
		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			AboutForm about = new AboutForm();
			
			about.ShowDialog(this);
			about.Dispose();
		}

		/// <summary>
		/// Always passes false, so a double click fetches details and the picture even when
		/// Settings.DoubleClick is on.
		/// </summary>
		private void _assetListBox_DoubleClick(object sender, System.EventArgs e)
		{
			
			_getPackPressed = false;
			Asset theAsset = (Asset)this._assetListBox.SelectedItem;
				
			ProcessChosenAssetLink(theAsset,false);
			
		}

		/// <summary>
		/// Activated fires each time the window gains focus; the flag runs this block only once.
		/// FTP details are requested when no server is saved.
		/// </summary>
		private void BrowserForm_Activated(object sender, System.EventArgs e)
		{
			if( ! _finishedInitalizing)
			{
				XPStyleFormatter.FormatForWinXP(this); 
				_finishedInitalizing = true;
				//get ftp
				Settings setting = Settings.getInstance();
				if(setting.FTPServer.Equals(""))
				{
					GetFTPSettings();
				}

			}
		}

		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			ActionExit();
		}

		private void mnuAnalyzeLog_Click(object sender, System.EventArgs e)
		{
			ActionAnalyzeLogs();
		}

		private void txtAddress_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Setting Handled keeps the text box from processing the Enter key itself.
			if(e.KeyChar.Equals((char)Keys.Return))
			{
				e.Handled = true;	
				SurfTo(this.txtAddress.Text);
			}
			
		}

		/// <summary>
		/// Both buttons are disabled first; UpdateCurrentAsset re-enables them for a real asset.
		/// With items 2 and 5 selected, SelectedItem is item 2; with an empty selection it is null,
		/// and the details are cleared.
		/// </summary>
		private void _assetListBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			_getPackPressed = false;
			GetPackButton.Enabled = false;	
			AddToQueueButton.Enabled = false;
			Asset theAsset = (Asset)this._assetListBox.SelectedItem;
			// With "Double Click" chosen in Settings a selection only shows what is known of the
			// asset, and the double click fetches its details.
			ProcessChosenAssetLink(theAsset, Settings.getInstance().DoubleClick);
		}

		/// <summary>
		/// Buttons are matched by reference; the separator matches none, and a click on it does
		/// nothing.
		/// </summary>
		private void browserToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == cmdBack)
			{
				ActionBack();
			}
			else if(e.Button == cmdForward)
			{
				ActionForward();
			}
			else if(e.Button == cmdStop)
			{
				ActionStop();
			}
			else if(e.Button == cmdHome)
			{
				ActionHome();
			}
			else if(e.Button == cmdRefresh)
			{
				ActionRefresh();
			}
			else if(e.Button == cmdSettings)
			{
				ActionSettings();
			}
			else if(e.Button == cmdToggleDownloadQueue)
			{
				ActionToggleDownloadQueue();
			}
		}

		private void goToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == cmdGo)
			{
				SurfTo(this.txtAddress.Text);
			}
		}

		/// <summary>
		/// RefetchFTPDetails is read after the dialog closes and before the form is disposed.
		/// </summary>
		private void ActionSettings()
		{
			SettingsForm settingsForm = new SettingsForm();
			settingsForm.ShowDialog(this);
			if(settingsForm.RefetchFTPDetails)
			{
				GetFTPSettings();
			}
			settingsForm.Dispose();
		}

		/// <summary>
		/// The browser's visibility is the toggle state. While the queue is shown, the navigation
		/// buttons, the address box and Go are disabled; Settings and the toggle itself stay
		/// enabled.
		/// </summary>
		private void ActionToggleDownloadQueue()
		{
			if(this._browser.Visible)
			{
				//disable buttons and txtAddress and show downloadqueuecontrol
				this.cmdBack.Enabled = false;
				this.cmdForward.Enabled = false;
				this.cmdHome.Enabled = false;
				this.cmdStop.Enabled = false;
				this.txtAddress.Enabled  = false;
				this.cmdGo.Enabled = false;
				this.cmdRefresh.Enabled = false;

				this._browser.Visible = false;
				this._queueControl.Visible = true;
				this._queueControl.BringToFront();
			}
			else
			{
				this.cmdBack.Enabled = true;
				this.cmdForward.Enabled = true;
				this.cmdHome.Enabled = true;
				this.cmdStop.Enabled = true;
				this.txtAddress.Enabled  = true;
				this.cmdGo.Enabled = true;
				this.cmdRefresh.Enabled = true;
				
				this._queueControl.Visible = false;
				this._browser.Visible = true;
				this._browser.BringToFront();
			}
		}
		
		private void ActionBack()
		{
			try
			{
				this._browser.GoBack();
			}
			catch(Exception err)
			{
				StatusMessage(err.Message);
			}
		}
		private void ActionForward()
		{
			try
			{
				this._browser.GoForward();
			}
			catch(Exception err)
			{
				StatusMessage(err.Message);
			}
		}
		private void ActionStop()
		{
			try
			{
				this._browser.Stop();
			}
			catch(Exception err)
			{
				StatusMessage(err.Message);
			}
		}
		/// <summary>
		/// SurfToDownloadStationHome already catches its own exceptions, so this catch only covers
		/// anything outside that call.
		/// </summary>
		private void ActionHome()
		{
			try
			{
				this.SurfToDownloadStationHome();
			}
			catch(Exception err)
			{
				StatusMessage(err.Message);
			}
		}
		/// <summary>
		/// Application.Exit closes every open form of the application, not only this one.
		/// </summary>
		private void ActionExit()
		{
			Application.Exit();
		}
		private void ActionRefresh()
		{
			
			try
			{
				// Refresh2 is called without a refresh level, so the browser uses its default.
				this._browser.Refresh2();
			}
			catch(Exception err)
			{
				StatusMessage(err.Message);
			}
		}

		/// <summary>
		/// The search URL is put in the address box and navigated to only when the dialog was not
		/// cancelled.
		/// </summary>
		private void ActionAnalyzeLogs()
		{
			ProblemAssetsForm paf = new ProblemAssetsForm();
			paf.ShowDialog(this);
			
			if(!paf.CancelPressed)
			{
				string anUrl = paf.SearchURL;
				this.txtAddress.Text = anUrl;		
				SurfTo(anUrl);
			}
			paf.Dispose();
		}
	}
}
