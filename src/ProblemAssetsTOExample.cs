/*
 * A modal help dialog that shows an embedded screenshot with localized explanatory text above and
 * below it. InitLanguage replaces the designer's placeholder texts with entries from the language
 * table. The window has no control box, so its Ok button is the visible way to close it. The form
 * that opens it disposes it afterwards.
 */
using System;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;

namespace TrainzDownloaderPro
{
	//Helper-Klasse zur Anzeige eines TO's mit Problemen
	public class ProblemAssetsTOExample : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox screenShotImageBox;
		private System.Windows.Forms.Label lblCopyRightTafweb;
		private System.Windows.Forms.Label lblAbovePicture;
		private System.Windows.Forms.Label lblBelowPicture;
		private System.Windows.Forms.Button cmdOk;

		private System.ComponentModel.Container components = null;

		public ProblemAssetsTOExample()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitLanguage();
			XPStyleFormatter.FormatForWinXP(this);
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProblemAssetsTOExample));
			this.screenShotImageBox = new System.Windows.Forms.PictureBox();
			this.lblAbovePicture = new System.Windows.Forms.Label();
			this.lblBelowPicture = new System.Windows.Forms.Label();
			this.lblCopyRightTafweb = new System.Windows.Forms.Label();
			this.cmdOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// screenShotImageBox
			// 
			this.screenShotImageBox.Image = ((System.Drawing.Image)(resources.GetObject("screenShotImageBox.Image")));
			this.screenShotImageBox.Location = new System.Drawing.Point(8, 24);
			this.screenShotImageBox.Name = "screenShotImageBox";
			this.screenShotImageBox.Size = new System.Drawing.Size(504, 352);
			this.screenShotImageBox.TabIndex = 1;
			this.screenShotImageBox.TabStop = false;
			// 
			// lblAbovePicture
			// 
			this.lblAbovePicture.Location = new System.Drawing.Point(8, 8);
			this.lblAbovePicture.Name = "lblAbovePicture";
			this.lblAbovePicture.Size = new System.Drawing.Size(496, 16);
			this.lblAbovePicture.TabIndex = 2;
			this.lblAbovePicture.Text = "label1";
			// 
			// lblBelowPicture
			// 
			this.lblBelowPicture.Location = new System.Drawing.Point(16, 376);
			this.lblBelowPicture.Name = "lblBelowPicture";
			this.lblBelowPicture.Size = new System.Drawing.Size(488, 80);
			this.lblBelowPicture.TabIndex = 2;
			this.lblBelowPicture.Text = "label1";
			// 
			// lblCopyRightTafweb
			// 
			this.lblCopyRightTafweb.Location = new System.Drawing.Point(16, 464);
			this.lblCopyRightTafweb.Name = "lblCopyRightTafweb";
			this.lblCopyRightTafweb.Size = new System.Drawing.Size(488, 16);
			this.lblCopyRightTafweb.TabIndex = 3;
			this.lblCopyRightTafweb.Text = "TrainzObjectz is (c) by Tafweb software.";
			// 
			// cmdOk
			// 
			this.cmdOk.Location = new System.Drawing.Point(216, 488);
			this.cmdOk.Name = "cmdOk";
			this.cmdOk.Size = new System.Drawing.Size(72, 24);
			this.cmdOk.TabIndex = 4;
			this.cmdOk.Text = "Ok";
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			// 
			// ProblemAssetsTOExample
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(514, 520);
			this.ControlBox = false;
			this.Controls.Add(this.cmdOk);
			this.Controls.Add(this.lblCopyRightTafweb);
			this.Controls.Add(this.lblAbovePicture);
			this.Controls.Add(this.screenShotImageBox);
			this.Controls.Add(this.lblBelowPicture);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProblemAssetsTOExample";
			this.Text = "ProblemAssetsTOExample";
			this.ResumeLayout(false);

		}
		#endregion
		//setze alle Sprachabhängigen Strings
		private void InitLanguage()
		{
			Language lang = Language.getInstance();
			this.Text = lang.GetLang(88);
			this.lblAbovePicture.Text = lang.GetLang(89);
			// Three language entries are joined by blank lines, in the same way as the info text
			// of the problem-asset dialog.
			this.lblBelowPicture.Text = lang.GetLang(90) + System.Environment.NewLine + System.Environment.NewLine + lang.GetLang(91) + System.Environment.NewLine + System.Environment.NewLine + lang.GetLang(92);
			cmdOk.Text = lang.GetLang(93);
		}

		private void cmdOk_Click(object sender, System.EventArgs e)
		{
			// Close ends the modal loop, and disposal is left to the caller.
			this.Close();
		}
	}
}
