/*
 * Shows a web page in a dialog: a browser control fills a docked panel, and its status text is
 * copied into the status bar below it. A caller creates the form, calls SurfTo with a URL and
 * shows it.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TrainzDownloaderPro
{
	/// <summary>
	/// Browser form for the search settings.
	/// </summary>
	public class PlanetAuranSearchSettingsForm : System.Windows.Forms.Form
	{
		private AxSHDocVw.AxWebBrowser _browser;
		private System.Windows.Forms.Panel browserPanel;
		private System.Windows.Forms.StatusBar statusBar;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PlanetAuranSearchSettingsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are disposed only on an explicit Dispose call, not during
			// finalization.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PlanetAuranSearchSettingsForm));
			this._browser = new AxSHDocVw.AxWebBrowser();
			this.browserPanel = new System.Windows.Forms.Panel();
			this.statusBar = new System.Windows.Forms.StatusBar();
			((System.ComponentModel.ISupportInitialize)(this._browser)).BeginInit();
			this.browserPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _browser
			// 
			this._browser.ContainingControl = this;
			this._browser.Dock = System.Windows.Forms.DockStyle.Fill;
			this._browser.Enabled = true;
			this._browser.Location = new System.Drawing.Point(0, 0);
			this._browser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_browser.OcxState")));
			this._browser.Size = new System.Drawing.Size(592, 566);
			this._browser.TabIndex = 3;
			this._browser.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(this._browser_StatusTextChange);
			// 
			// browserPanel
			// 
			this.browserPanel.Controls.Add(this._browser);
			this.browserPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.browserPanel.Location = new System.Drawing.Point(0, 0);
			this.browserPanel.Name = "browserPanel";
			this.browserPanel.Size = new System.Drawing.Size(592, 566);
			this.browserPanel.TabIndex = 4;
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 542);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(592, 24);
			this.statusBar.TabIndex = 5;
			this.statusBar.Text = "Ok";
			// 
			// PlanetAuranSearchSettingsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(592, 566);
			this.Controls.Add(this.statusBar);
			this.Controls.Add(this.browserPanel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PlanetAuranSearchSettingsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Planet Auran Settings";
			((System.ComponentModel.ISupportInitialize)(this._browser)).EndInit();
			this.browserPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void _browser_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
		{
			// Each status change from the browser replaces the bar's text, starting from the
			// initial "Ok".
			statusBar.Text = e.text;
		}
		/// <summary>
		/// Surfs to the given url
		/// </summary>
		/// <param name="url"></param>
		public void SurfTo(string url)
		{
			// Missing.Value leaves the optional COM arguments (flags, target frame, post data,
			// headers) at their defaults.
			object dummy = System.Reflection.Missing.Value;
			_browser.Navigate(url, ref dummy, ref dummy, ref dummy, ref dummy);
		}
	}
}
