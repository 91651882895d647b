/*
 * A dialog that shows the shared Settings for editing and writes changes back only when Ok is
 * pressed. The constructor builds the controls, fills them from Settings, replaces the captions
 * with strings from Language, and then adjusts the button styles. Ok copies every control back
 * into Settings, switches the language if the combo text changed, saves, and closes. Cancel closes
 * without touching Settings. After the dialog closes, the caller reads CancelPressed and
 * RefetchFTPDetails to learn what the user chose.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace TrainzDownloaderPro
{
	public class SettingsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// This starts as true, so closing the dialog any way other than Ok counts as a cancel.
		/// </summary>
		private bool _cancelPressed = true;
		public bool CancelPressed {
			get {
				return _cancelPressed;
			}
		}
		/// <summary>
		/// Only the Planet Auran password button sets this. The form does nothing else with it;
		/// acting on it is left to the caller.
		/// </summary>
		private bool _refetchFTPDetails = false;
        public bool RefetchFTPDetails {
            get {
                return _refetchFTPDetails;
            }
        }
		private System.Windows.Forms.Button cmdChangeTrainzFolder;
		private System.Windows.Forms.Button cmdChangeDownloadsFolder;
		private System.Windows.Forms.Label txtTrainzFolder;
		private System.Windows.Forms.Button cmdOk;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Label txtDownloadsFolder;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;

		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox trainzFolderGroupBox;
		private System.Windows.Forms.CheckBox chkDependencies;
		private System.Windows.Forms.RadioButton rbSingleClick;
		private System.Windows.Forms.RadioButton rbDoubleClick;
		private System.Windows.Forms.GroupBox downloadsFolderGroupBox;
		private System.Windows.Forms.GroupBox GetDetailsAssetByGroupBox;
		private System.Windows.Forms.GroupBox LanguageGroupBox;
		private System.Windows.Forms.ComboBox cmbLanguage;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button ChangeSearchSettingsButton;
		private System.Windows.Forms.Button ChangePlanetAuranPassword;
		private System.Windows.Forms.Label lblSearchSettings;
		private System.Windows.Forms.Label lblPassword;

		public SettingsForm()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			// Init and InitLanguage must run after InitializeComponent because they write into the
			// controls it creates. InitLanguage comes later so its captions replace the designer
			// text.
			Init();
			InitLanguage();
			// This runs last so the formatter sees the complete control tree.
			XPStyleFormatter.FormatForWinXP(this);
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SettingsForm));
			this.downloadsFolderGroupBox = new System.Windows.Forms.GroupBox();
			this.txtDownloadsFolder = new System.Windows.Forms.Label();
			this.cmdChangeDownloadsFolder = new System.Windows.Forms.Button();
			this.trainzFolderGroupBox = new System.Windows.Forms.GroupBox();
			this.cmdChangeTrainzFolder = new System.Windows.Forms.Button();
			this.txtTrainzFolder = new System.Windows.Forms.Label();
			this.cmdOk = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.chkDependencies = new System.Windows.Forms.CheckBox();
			this.GetDetailsAssetByGroupBox = new System.Windows.Forms.GroupBox();
			this.rbDoubleClick = new System.Windows.Forms.RadioButton();
			this.rbSingleClick = new System.Windows.Forms.RadioButton();
			this.LanguageGroupBox = new System.Windows.Forms.GroupBox();
			this.cmbLanguage = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.ChangeSearchSettingsButton = new System.Windows.Forms.Button();
			this.lblSearchSettings = new System.Windows.Forms.Label();
			this.ChangePlanetAuranPassword = new System.Windows.Forms.Button();
			this.downloadsFolderGroupBox.SuspendLayout();
			this.trainzFolderGroupBox.SuspendLayout();
			this.GetDetailsAssetByGroupBox.SuspendLayout();
			this.LanguageGroupBox.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// downloadsFolderGroupBox
			// 
			this.downloadsFolderGroupBox.Controls.Add(this.txtDownloadsFolder);
			this.downloadsFolderGroupBox.Controls.Add(this.cmdChangeDownloadsFolder);
			this.downloadsFolderGroupBox.Location = new System.Drawing.Point(8, 80);
			this.downloadsFolderGroupBox.Name = "downloadsFolderGroupBox";
			this.downloadsFolderGroupBox.Size = new System.Drawing.Size(560, 64);
			this.downloadsFolderGroupBox.TabIndex = 0;
			this.downloadsFolderGroupBox.TabStop = false;
			this.downloadsFolderGroupBox.Text = "Downloads to folder";
			// 
			// txtDownloadsFolder
			// 
			this.txtDownloadsFolder.Location = new System.Drawing.Point(8, 24);
			this.txtDownloadsFolder.Name = "txtDownloadsFolder";
			this.txtDownloadsFolder.Size = new System.Drawing.Size(472, 32);
			this.txtDownloadsFolder.TabIndex = 1;
			// 
			// cmdChangeDownloadsFolder
			// 
			this.cmdChangeDownloadsFolder.Location = new System.Drawing.Point(488, 16);
			this.cmdChangeDownloadsFolder.Name = "cmdChangeDownloadsFolder";
			this.cmdChangeDownloadsFolder.Size = new System.Drawing.Size(64, 24);
			this.cmdChangeDownloadsFolder.TabIndex = 0;
			this.cmdChangeDownloadsFolder.Text = "Change...";
			this.cmdChangeDownloadsFolder.Click += new System.EventHandler(this.cmdChangeDownloadsFolder_Click);
			// 
			// trainzFolderGroupBox
			// 
			this.trainzFolderGroupBox.Controls.Add(this.cmdChangeTrainzFolder);
			this.trainzFolderGroupBox.Controls.Add(this.txtTrainzFolder);
			this.trainzFolderGroupBox.Location = new System.Drawing.Point(56, 176);
			this.trainzFolderGroupBox.Name = "trainzFolderGroupBox";
			this.trainzFolderGroupBox.Size = new System.Drawing.Size(512, 56);
			this.trainzFolderGroupBox.TabIndex = 1;
			this.trainzFolderGroupBox.TabStop = false;
			this.trainzFolderGroupBox.Text = "Trainz folder";
			// 
			// cmdChangeTrainzFolder
			// 
			this.cmdChangeTrainzFolder.Location = new System.Drawing.Point(440, 16);
			this.cmdChangeTrainzFolder.Name = "cmdChangeTrainzFolder";
			this.cmdChangeTrainzFolder.Size = new System.Drawing.Size(64, 24);
			this.cmdChangeTrainzFolder.TabIndex = 0;
			this.cmdChangeTrainzFolder.Text = "Change...";
			this.cmdChangeTrainzFolder.Click += new System.EventHandler(this.cmdChangeTrainzFolder_Click);
			// 
			// txtTrainzFolder
			// 
			this.txtTrainzFolder.Location = new System.Drawing.Point(8, 24);
			this.txtTrainzFolder.Name = "txtTrainzFolder";
			this.txtTrainzFolder.Size = new System.Drawing.Size(424, 16);
			this.txtTrainzFolder.TabIndex = 1;
			// 
			// cmdOk
			// 
			this.cmdOk.Location = new System.Drawing.Point(216, 440);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(64, 24);
			this.cmdOk.TabIndex = 2;
			this.cmdOk.Text = "Ok";
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Location = new System.Drawing.Point(288, 440);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(64, 24);
			this.cmdCancel.TabIndex = 3;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// chkDependencies
			// 
			this.chkDependencies.Location = new System.Drawing.Point(16, 152);
			this.chkDependencies.Name = "chkDependencies";
			this.chkDependencies.Size = new System.Drawing.Size(432, 16);
			this.chkDependencies.TabIndex = 4;
			this.chkDependencies.Text = "Automatically check for dependencies";
			this.chkDependencies.CheckedChanged += new System.EventHandler(this.chkDependencies_CheckedChanged);
			// 
			// GetDetailsAssetByGroupBox
			// 
			this.GetDetailsAssetByGroupBox.Controls.Add(this.rbDoubleClick);
			this.GetDetailsAssetByGroupBox.Controls.Add(this.rbSingleClick);
			this.GetDetailsAssetByGroupBox.Location = new System.Drawing.Point(8, 248);
			this.GetDetailsAssetByGroupBox.Name = "GetDetailsAssetByGroupBox";
			this.GetDetailsAssetByGroupBox.Size = new System.Drawing.Size(560, 72);
			this.GetDetailsAssetByGroupBox.TabIndex = 5;
			this.GetDetailsAssetByGroupBox.TabStop = false;
			this.GetDetailsAssetByGroupBox.Text = "Get details of asset by";
			// 
			// rbDoubleClick
			// 
			this.rbDoubleClick.Location = new System.Drawing.Point(8, 48);
			this.rbDoubleClick.Name = "rbDoubleClick";
			this.rbDoubleClick.Size = new System.Drawing.Size(336, 16);
			this.rbDoubleClick.TabIndex = 1;
			this.rbDoubleClick.Text = "Double Click";
			// 
			// rbSingleClick
			// 
			this.rbSingleClick.Checked = true;
			this.rbSingleClick.Location = new System.Drawing.Point(8, 24);
			this.rbSingleClick.Name = "rbSingleClick";
			this.rbSingleClick.Size = new System.Drawing.Size(328, 16);
			this.rbSingleClick.TabIndex = 0;
			this.rbSingleClick.TabStop = true;
			this.rbSingleClick.Text = "Single Click";
			// 
			// LanguageGroupBox
			// 
			this.LanguageGroupBox.Controls.Add(this.cmbLanguage);
			this.LanguageGroupBox.Location = new System.Drawing.Point(8, 8);
			this.LanguageGroupBox.Name = "LanguageGroupBox";
			this.LanguageGroupBox.Size = new System.Drawing.Size(560, 64);
			this.LanguageGroupBox.TabIndex = 6;
			this.LanguageGroupBox.TabStop = false;
			this.LanguageGroupBox.Text = "Language";
			// 
			// cmbLanguage
			// 
			this.cmbLanguage.Location = new System.Drawing.Point(8, 24);
			this.cmbLanguage.Name = "cmbLanguage";
			this.cmbLanguage.Size = new System.Drawing.Size(544, 21);
			this.cmbLanguage.TabIndex = 0;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lblPassword);
			this.groupBox1.Controls.Add(this.ChangeSearchSettingsButton);
			this.groupBox1.Controls.Add(this.lblSearchSettings);
			this.groupBox1.Controls.Add(this.ChangePlanetAuranPassword);
			this.groupBox1.Location = new System.Drawing.Point(8, 336);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(560, 96);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Planet Auran Settings";
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(8, 56);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(448, 32);
			this.lblPassword.TabIndex = 2;
			this.lblPassword.Text = "Your FTP username and FTP Password have been fetched from Planet Auran. Choose Ch" +
				"ange in case you changed your Planet Auran password. ";
			// 
			// ChangeSearchSettingsButton
			// 
			this.ChangeSearchSettingsButton.Location = new System.Drawing.Point(464, 16);
			this.ChangeSearchSettingsButton.Name = "ChangeSearchSettingsButton";
			this.ChangeSearchSettingsButton.Size = new System.Drawing.Size(80, 32);
			this.ChangeSearchSettingsButton.TabIndex = 1;
			this.ChangeSearchSettingsButton.Text = "Change...";
			this.ChangeSearchSettingsButton.Click += new System.EventHandler(this.ChangeSearchSettingsButton_Click);
			// 
			// lblSearchSettings
			// 
			this.lblSearchSettings.Location = new System.Drawing.Point(8, 16);
			this.lblSearchSettings.Name = "lblSearchSettings";
			this.lblSearchSettings.Size = new System.Drawing.Size(448, 40);
			this.lblSearchSettings.TabIndex = 0;
			this.lblSearchSettings.Text = "The usage of this program is most effective when search settings are set to \"Deta" +
				"iled\"";
			// 
			// ChangePlanetAuranPassword
			// 
			this.ChangePlanetAuranPassword.Location = new System.Drawing.Point(464, 56);
			this.ChangePlanetAuranPassword.Name = "ChangePlanetAuranPassword";
			this.ChangePlanetAuranPassword.Size = new System.Drawing.Size(80, 32);
			this.ChangePlanetAuranPassword.TabIndex = 1;
			this.ChangePlanetAuranPassword.Text = "Change...";
			this.ChangePlanetAuranPassword.Click += new System.EventHandler(this.ChangePlanetAuranPassword_Click);
			// 
			// SettingsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(578, 472);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.LanguageGroupBox);
			this.Controls.Add(this.GetDetailsAssetByGroupBox);
			this.Controls.Add(this.chkDependencies);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.trainzFolderGroupBox);
			this.Controls.Add(this.downloadsFolderGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Settings";
			this.downloadsFolderGroupBox.ResumeLayout(false);
			this.trainzFolderGroupBox.ResumeLayout(false);
			this.GetDetailsAssetByGroupBox.ResumeLayout(false);
			this.LanguageGroupBox.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void Init() {
			txtTrainzFolder.Text = Settings.getInstance().TrainzFolder;
			txtDownloadsFolder.Text = Settings.getInstance().DownloadFolder;
			chkDependencies.Checked = Settings.getInstance().CheckForDependencies;
			// The designer leaves the box unchecked, so a saved "off" fires no CheckedChanged.
			trainzFolderGroupBox.Enabled = chkDependencies.Checked;
			// Both buttons are set explicitly. Otherwise the designer's default of Single Click
			// would stay checked when DoubleClick is saved as true.
			rbDoubleClick.Checked = Settings.getInstance().DoubleClick;
			rbSingleClick.Checked = !Settings.getInstance().DoubleClick;
			// Each available language name becomes one combo entry.
			ArrayList langList = Language.GetAvailableLanguages();
			foreach(string langName in langList)
				cmbLanguage.Items.Add(langName);
			// Setting Text instead of SelectedItem lets the saved name show even if it is not in
			// the list. The box also stays free-text editable, because the designer leaves the
			// default drop-down style.
			cmbLanguage.Text = Settings.getInstance().LanguageFileName;
		}

		private void InitLanguage() {
			// Every caption is looked up by a numeric index in Language. Both Change buttons share
			// one index.
			trainzFolderGroupBox.Text = Language.getInstance().GetLang(64);
			downloadsFolderGroupBox.Text = Language.getInstance().GetLang(61);
			cmdChangeDownloadsFolder.Text = Language.getInstance().GetLang(62);
			cmdChangeTrainzFolder.Text = Language.getInstance().GetLang(62);
			chkDependencies.Text = Language.getInstance().GetLang(63);
			GetDetailsAssetByGroupBox.Text = Language.getInstance().GetLang(65);
			rbSingleClick.Text = Language.getInstance().GetLang(66);
			rbDoubleClick.Text = Language.getInstance().GetLang(67);
			cmdOk.Text = Language.getInstance().GetLang(68);
			cmdCancel.Text = Language.getInstance().GetLang(69);
			LanguageGroupBox.Text = Language.getInstance().GetLang(73);
			lblSearchSettings.Text = Language.getInstance().GetLang(96);
			ChangeSearchSettingsButton.Text = Language.getInstance().GetLang(97);
			lblPassword.Text = Language.getInstance().GetLang(98);
			ChangePlanetAuranPassword.Text = Language.getInstance().GetLang(99);
		}

		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			// This is cleared first, so the caller sees a confirmed dialog once Ok has been
			// handled.
			_cancelPressed = false;
			Settings.getInstance().DoubleClick = rbDoubleClick.Checked;
			Settings.getInstance().DownloadFolder = txtDownloadsFolder.Text;
			Settings.getInstance().TrainzFolder = txtTrainzFolder.Text;
			Settings.getInstance().CheckForDependencies = chkDependencies.Checked;
			// The saved name is compared before the assignment below overwrites it. If the order
			// were reversed, the names would always match, and a language change would never
			// trigger forceNewLanguage or the message.
			if(!Settings.getInstance().LanguageFileName.Equals(cmbLanguage.Text)) {
				Language.getInstance().forceNewLanguage(cmbLanguage.Text);
				MessageBox.Show(this, Language.getInstance().GetLang(74), Language.getInstance().GetLang(73), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			Settings.getInstance().LanguageFileName = cmbLanguage.Text;
			// Save is called only after every property has been assigned, so all the edits go out
			// together.
			Settings.getInstance().Save();
			Close();
		}

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// This is set explicitly so the result stays a cancel even if the flag changed
			// earlier.
			_cancelPressed = true;
			Close();
		}

		private void cmdChangeDownloadsFolder_Click(object sender, System.EventArgs e)
		{
			// The browser opens at the saved folder, not at the label text. A folder picked
			// earlier in the same dialog but not yet confirmed is therefore not preselected.
			folderBrowserDialog.SelectedPath = Settings.getInstance().DownloadFolder;
			folderBrowserDialog.Description = "Store downloaded files in";
			DialogResult result = folderBrowserDialog.ShowDialog(this);
			if(result == DialogResult.OK) {
				// Only the label changes here. Settings takes the value from the label when Ok is
				// pressed.
				txtDownloadsFolder.Text = folderBrowserDialog.SelectedPath;
			}
		}

		private void cmdChangeTrainzFolder_Click(object sender, System.EventArgs e)
		{
			folderBrowserDialog.SelectedPath = Settings.getInstance().TrainzFolder;
			folderBrowserDialog.Description = "Trainz folder located at";
			DialogResult result = folderBrowserDialog.ShowDialog(this);
			if(result == DialogResult.OK) {
				txtTrainzFolder.Text = folderBrowserDialog.SelectedPath;
			}
		}

		/// <summary>
		/// The Trainz folder can only be edited while dependency checking is on. Init setting
		/// Checked fires this handler only when the value changes, so Init sets the group too.
		/// </summary>
		private void chkDependencies_CheckedChanged(object sender, System.EventArgs e)
		{
			trainzFolderGroupBox.Enabled = chkDependencies.Checked;
		}

		private void ChangeSearchSettingsButton_Click(object sender, System.EventArgs e)
		{
			// A form shown with ShowDialog is not disposed when it closes, so this handler
			// disposes it once the modal call returns.
			PlanetAuranSearchSettingsForm psf = new PlanetAuranSearchSettingsForm();
			psf.SurfTo("https://www.auran.com/planetauran/download_settings.htm");
			psf.ShowDialog(this);
			psf.Dispose();
		}
		
		private void ChangePlanetAuranPassword_Click(object sender, System.EventArgs e)
		{
			// This only raises the flag; nothing is fetched here. The flag stays set even if the
			// user then presses Cancel.
			_refetchFTPDetails = true;
		}
	}
}
