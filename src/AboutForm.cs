/*
 * Shows the program's about dialog. The constructor builds the designer layout, then InitLanguage
 * overwrites the title, button and translator texts with strings from the Language singleton and
 * rebuilds the version line from the application's product version. After that the form is styled
 * and, on Unix, the link is left-aligned. The OK button closes the form, and the link starts a new
 * process that opens the project web page, going through xdg-open on Unix.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Summary description for AboutForm.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		/// <summary>
		///     constructor
		/// </summary>
		public AboutForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//set text according to language
			InitLanguage();

			XPStyleFormatter.FormatForWinXP(this);

			// Mono's LinkLabel clips centred text, so there the link is drawn from the left.
			if(Environment.OSVersion.Platform == PlatformID.Unix)
			{
				linkLabelObneLia.TextAlign = ContentAlignment.MiddleLeft;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true only on an explicit Dispose call, so the designer components are
			// released then and not from the finalizer.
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblLicense = new System.Windows.Forms.Label();
            this.cmdOk = new System.Windows.Forms.Button();
            this.lblTranslated = new System.Windows.Forms.Label();
            this.linkLabelObneLia = new System.Windows.Forms.LinkLabel();
            this.lblDonate = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblAuthor = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(16, 16);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(392, 16);
            this.lblVersion.TabIndex = 0;
            this.lblVersion.Text = "Version ";
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblLicense
            // 
            this.lblLicense.Location = new System.Drawing.Point(16, 40);
            this.lblLicense.Name = "lblLicense";
            this.lblLicense.Size = new System.Drawing.Size(392, 16);
            this.lblLicense.TabIndex = 0;
            this.lblLicense.Text = "Licensed under GNU Lesser General Public License 2.1";
            this.lblLicense.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cmdOk
            // 
            this.cmdOk.Location = new System.Drawing.Point(176, 216);
            this.cmdOk.Name = "cmdOk";
            this.cmdOk.Size = new System.Drawing.Size(72, 24);
            this.cmdOk.TabIndex = 1;
            this.cmdOk.Text = "Ok";
            this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
            // 
            // lblTranslated
            // 
            this.lblTranslated.Location = new System.Drawing.Point(16, 96);
            this.lblTranslated.Name = "lblTranslated";
            this.lblTranslated.Size = new System.Drawing.Size(392, 40);
            this.lblTranslated.TabIndex = 2;
            this.lblTranslated.Text = "Translated by";
            this.lblTranslated.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // linkLabelObneLia
            // 
            this.linkLabelObneLia.Location = new System.Drawing.Point(16, 168);
            this.linkLabelObneLia.Name = "linkLabelObneLia";
            this.linkLabelObneLia.Size = new System.Drawing.Size(392, 16);
            this.linkLabelObneLia.TabIndex = 3;
            this.linkLabelObneLia.TabStop = true;
            this.linkLabelObneLia.Text = "www.obnelia.example/trainz";
            this.linkLabelObneLia.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.linkLabelObneLia.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelObneLia_LinkClicked);
            // 
            // lblDonate
            // 
            this.lblDonate.Location = new System.Drawing.Point(8, 144);
            this.lblDonate.Name = "lblDonate";
            this.lblDonate.Size = new System.Drawing.Size(400, 16);
            this.lblDonate.TabIndex = 4;
            this.lblDonate.Text = "If you find this program useful please donate at;";
            this.lblDonate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 192);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(392, 16);
            this.label3.TabIndex = 5;
            this.label3.Text = "At this location you can also find the latest version of the Trainz Tools!";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblAuthor
            // 
            this.lblAuthor.Location = new System.Drawing.Point(16, 56);
            this.lblAuthor.Name = "lblAuthor";
            this.lblAuthor.Size = new System.Drawing.Size(392, 40);
            this.lblAuthor.TabIndex = 0;
            this.lblAuthor.Text = "by Dorvatec Mirevio, June 2005";
            this.lblAuthor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // AboutForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(418, 248);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblDonate);
            this.Controls.Add(this.linkLabelObneLia);
            this.Controls.Add(this.lblTranslated);
            this.Controls.Add(this.cmdOk);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblLicense);
            this.Controls.Add(this.lblAuthor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About Trainz Downloader Pro";
            this.ResumeLayout(false);

        }
		#endregion

        private System.Windows.Forms.Button cmdOk;
        private System.Windows.Forms.Label lblTranslated;
        private System.Windows.Forms.LinkLabel linkLabelObneLia;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblLicense;
        private System.Windows.Forms.Label lblDonate;
        private System.Windows.Forms.Label lblAuthor;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		////initializes language settings
		private void InitLanguage(){
			// These overwrite the designer texts, so InitLanguage must run after
			// InitializeComponent has created the controls.
			this.Text = Language.getInstance().GetLang(70);
			cmdOk.Text = Language.getInstance().GetLang(71);
			lblTranslated.Text = Language.getInstance().GetLang(72);	
		
			////Show version
			String[] versionParts = System.Windows.Forms.Application.ProductVersion.Split('.');
			if(versionParts.Length == 4){
				lblVersion.Text = "Version: " + versionParts[0] + "." + versionParts[1] + " build " + versionParts[2] + "." + versionParts[3];
			}
		}

        private void cmdOk_Click(object sender, System.EventArgs e) {
			this.Close();
		}

		private void linkLabelObneLia_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			Process process = new Process();
			process.StartInfo.FileName = "http://www.obnelia.example/trainz"; 
			// Mono does not hand an address to the desktop's opener itself, so there it goes to
			// xdg-open.
			if(Environment.OSVersion.Platform == PlatformID.Unix)
			{
				// The address is copied into Arguments before FileName is replaced, otherwise it
				// would be lost.
				process.StartInfo.Arguments = process.StartInfo.FileName;
				process.StartInfo.FileName = "xdg-open";
			}
			process.Start();
			// This releases only the Process object; the opened program keeps running.
			process.Dispose();
		}
	}
}
