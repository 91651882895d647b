/*
 * Shows a small "please wait" dialog that hosts a web browser control. The browser sits in a panel
 * placed outside the 274x56 client area, so it is not seen. The caller sets a Type and an optional
 * Asset and then calls SurfTo. When the top-level page has loaded, the form raises
 * DocumentComplete with the page's outer HTML, that Type and that Asset, so one handler can tell
 * which request the page answers. Cancel raises OperatorCanceled for dependency checks and closes
 * the form for every other Type.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AxSHDocVw;

namespace TrainzDownloaderPro
{
	public class HiddenBrowserForm : System.Windows.Forms.Form
	{
		public delegate void DocumentCompletedHandler(object sender, DocumentCompletedEventArgs eva);
		public delegate void OperatorCanceledHandler(object sender, EventArgs eva);
		
		public event DocumentCompletedHandler DocumentComplete;
		public event OperatorCanceledHandler OperatorCanceled;
		
		private AxSHDocVw.AxWebBrowser _browser;
		private System.Windows.Forms.Panel belowPanel;
		private System.Windows.Forms.Label lblPleaseWait;
		/// <summary>
		/// The type is set once in the constructor and passed into every DocumentComplete event.
		/// </summary>
		private HiddenBrowserForm.Type _browserType;

		public enum Type { PACK_NUMBER, PACK_CONTENTS, ASSET, FTP_DETAILS, DEPENDENCY_CHECK };
		private Asset _asset;
		private System.Windows.Forms.Panel abovePanel;
		private System.Windows.Forms.Label lblBrowserStatus;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Panel buttonPanel;

		private System.ComponentModel.Container components = null;

		public HiddenBrowserForm(Type type)
		{
			_browserType = type;
			
			InitializeComponent();
			InitLanguage();
			XPStyleFormatter.FormatForWinXP(this);
		}

		/// <summary>
		/// The asset is set-only and goes into the event unchanged; it is null if never set.
		/// </summary>
		public Asset Asset
		{
			set
			{
				_asset = value;
			}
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

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HiddenBrowserForm));
			this._browser = new AxSHDocVw.AxWebBrowser();
			this.belowPanel = new System.Windows.Forms.Panel();
			this.lblBrowserStatus = new System.Windows.Forms.Label();
			this.lblPleaseWait = new System.Windows.Forms.Label();
			this.abovePanel = new System.Windows.Forms.Panel();
			this.buttonPanel = new System.Windows.Forms.Panel();
			this._cancelButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this._browser)).BeginInit();
			this.belowPanel.SuspendLayout();
			this.abovePanel.SuspendLayout();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _browser
			// 
			this._browser.ContainingControl = this;
			this._browser.Enabled = true;
			this._browser.Location = new System.Drawing.Point(16, 16);
			this._browser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_browser.OcxState")));
			this._browser.Size = new System.Drawing.Size(300, 150);
			this._browser.TabIndex = 3;
			this._browser.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(this._browser_StatusTextChange);
			this._browser.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this._browser_DocumentComplete);
			// 
			// belowPanel
			// 
			this.belowPanel.Controls.Add(this.lblBrowserStatus);
			this.belowPanel.Controls.Add(this._browser);
			this.belowPanel.Location = new System.Drawing.Point(272, 112);
			this.belowPanel.Name = "belowPanel";
			this.belowPanel.Size = new System.Drawing.Size(136, 88);
			this.belowPanel.TabIndex = 4;
			// 
			// lblBrowserStatus
			// 
			this.lblBrowserStatus.Location = new System.Drawing.Point(200, 368);
			this.lblBrowserStatus.Name = "lblBrowserStatus";
			this.lblBrowserStatus.Size = new System.Drawing.Size(152, 16);
			this.lblBrowserStatus.TabIndex = 4;
			this.lblBrowserStatus.Text = "label1";
			// 
			// lblPleaseWait
			// 
			this.lblPleaseWait.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblPleaseWait.Location = new System.Drawing.Point(0, 0);
			this.lblPleaseWait.Name = "lblPleaseWait";
			this.lblPleaseWait.Size = new System.Drawing.Size(274, 56);
			this.lblPleaseWait.TabIndex = 5;
			this.lblPleaseWait.Text = "Gettting details....";
			this.lblPleaseWait.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// abovePanel
			// 
			this.abovePanel.Controls.Add(this.buttonPanel);
			this.abovePanel.Controls.Add(this.lblPleaseWait);
			this.abovePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.abovePanel.Location = new System.Drawing.Point(0, 0);
			this.abovePanel.Name = "abovePanel";
			this.abovePanel.Size = new System.Drawing.Size(274, 56);
			this.abovePanel.TabIndex = 7;
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.Add(this._cancelButton);
			this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonPanel.Location = new System.Drawing.Point(194, 0);
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(80, 56);
			this.buttonPanel.TabIndex = 7;
			// 
			// _cancelButton
			// 
			this._cancelButton.Location = new System.Drawing.Point(8, 16);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(64, 24);
			this._cancelButton.TabIndex = 6;
			this._cancelButton.Text = "Cancel";
			this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
			// 
			// HiddenBrowserForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(274, 56);
			this.ControlBox = false;
			this.Controls.Add(this.abovePanel);
			this.Controls.Add(this.belowPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "HiddenBrowserForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Please wait";
			((System.ComponentModel.ISupportInitialize)(this._browser)).EndInit();
			this.belowPanel.ResumeLayout(false);
			this.abovePanel.ResumeLayout(false);
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		
		public string LabelText
		{
			set
			{
				this.lblPleaseWait.Text = value;
			}
		}
		
		public AxWebBrowser Browser
		{
			get
			{
				return _browser;
			}
		}

		private void InitLanguage()
		{
			this.Text = Language.getInstance().GetLang(59);
			_cancelButton.Text = Language.getInstance().GetLang(60);
		}
		
		/// <summary>
		/// Surf to the given url and fire a DocumentComplete event when page is fully loaded
		/// </summary>
		/// <param name="url"></param>
		public void SurfTo(string url)
		{
			// Missing.Value fills the optional navigation arguments: flags, target frame, post
			// data and headers.
			object o = System.Reflection.Missing.Value;
			_browser.Navigate(url, ref o, ref o, ref o, ref o);
		}

		/// <summary>
		/// Event handler fired when page finished loading. This will then fire
		/// the asynchronous event DocumentComplete
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _browser_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
		{
			// Each frame of a page completes on its own; the page itself completes last, with the
			// browser's own object, and only then is it handed on.
			if(e.pDisp != _browser.GetOcx())
			{
				return;
			}
			// Get outer HTML from html page
			mshtml.HTMLDocument doc = (mshtml.HTMLDocument) _browser.Document;
			// The page is taken as the outer HTML of the root element, which includes the html tag
			// itself.
			string html = doc.documentElement.outerHTML;

			// Fire an event with the HTML as argument
			Console.WriteLine("Browser on HiddenBrowserForm event DocumentComplete fired...");
			DocumentComplete(this, new DocumentCompletedEventArgs(html, _browserType, _asset));
		}

		private void _browser_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
		{
			this.lblBrowserStatus.Text = e.text;
		}

		private void _cancelButton_Click(object sender, System.EventArgs e)
		{
			// For a dependency check, closing the form is left to the OperatorCanceled handler.
			// That handler receives null event arguments.
			if(_browserType == Type.DEPENDENCY_CHECK)
			{
				OperatorCanceled(this, null);
			}
			else
			{
				Close();
			}
		}
	}
	
	/// <summary>
	/// EventArgs for DocumentComplete event
	/// </summary>
	public class DocumentCompletedEventArgs
	{
		private string _html;
		private HiddenBrowserForm.Type _type;
		private Asset _asset;
		
		/// <summary>
		/// Html is the only member that can be changed after construction.
		/// </summary>
		public string Html
		{
			get
			{
				return _html;
			}
			set
			{
				this._html = value;
			}
		}
		
		public Asset Asset
		{
			get
			{
				return _asset;
			}
		}
		
		public HiddenBrowserForm.Type BrowserType
		{
			get
			{
				return _type;
			}
		}
		
		public DocumentCompletedEventArgs(string html, HiddenBrowserForm.Type type, Asset asset)
		{
			this._html = html;
			this._type = type;
			this._asset = asset;
		}
	}
}
