/*
 * Dialog that lists dependency entries and lets the user accept or decline adding them to the
 * download queue. The constructor stores the list, builds the controls, replaces their texts with
 * localized strings, fills the sorted list box from the list and applies the XP styling. Either
 * button records the choice in CancelPressed and closes the form, and the caller reads that flag
 * once the form has closed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace TrainzDownloaderPro
{
	public class DependenciesForm : System.Windows.Forms.Form
	{
		private System.Collections.ArrayList _dependencies;
		/// <summary>
		/// Starts true, so closing the window any way other than the Add button counts as a cancel.
		/// </summary>
		private bool _cancelPressed = true;

		public bool CancelPressed
		{
			get{return _cancelPressed;}
		}

		private System.Windows.Forms.Panel abovePanel;
		private System.Windows.Forms.ListBox assetListBox;
		private System.Windows.Forms.Button AddToQueueButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.GroupBox assetGroupBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public DependenciesForm(ArrayList dependencies)
		{
			_dependencies = dependencies;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because it overwrites the texts the designer code
			// has just set.
			InitLanguage();
			InitListBox();
			XPStyleFormatter.FormatForWinXP(this);
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DependenciesForm));
			this.assetGroupBox = new System.Windows.Forms.GroupBox();
			this.assetListBox = new System.Windows.Forms.ListBox();
			this.abovePanel = new System.Windows.Forms.Panel();
			this.AddToQueueButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.assetGroupBox.SuspendLayout();
			this.abovePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// assetGroupBox
			// 
			this.assetGroupBox.Controls.Add(this.assetListBox);
			this.assetGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.assetGroupBox.Location = new System.Drawing.Point(0, 0);
			this.assetGroupBox.Name = "assetGroupBox";
			this.assetGroupBox.Size = new System.Drawing.Size(432, 208);
			this.assetGroupBox.TabIndex = 0;
			this.assetGroupBox.TabStop = false;
			this.assetGroupBox.Text = "Assets";
			// 
			// assetListBox
			// 
			this.assetListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.assetListBox.Location = new System.Drawing.Point(3, 16);
			this.assetListBox.Name = "assetListBox";
			this.assetListBox.Size = new System.Drawing.Size(426, 186);
			this.assetListBox.Sorted = true;
			this.assetListBox.TabIndex = 0;
			// 
			// abovePanel
			// 
			this.abovePanel.Controls.Add(this.assetGroupBox);
			this.abovePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.abovePanel.Location = new System.Drawing.Point(0, 0);
			this.abovePanel.Name = "abovePanel";
			this.abovePanel.Size = new System.Drawing.Size(432, 216);
			this.abovePanel.TabIndex = 1;
			// 
			// AddToQueueButton
			// 
			this.AddToQueueButton.Location = new System.Drawing.Point(64, 224);
			this.AddToQueueButton.Name = "AddToQueueButton";
			this.AddToQueueButton.Size = new System.Drawing.Size(136, 24);
			this.AddToQueueButton.TabIndex = 2;
			this.AddToQueueButton.Text = "Add to Queue";
			this.toolTip.SetToolTip(this.AddToQueueButton, "Add these items to the download queue");
			this.AddToQueueButton.Click += new System.EventHandler(this.AddToQueueButton_Click);
			// 
			// _cancelButton
			// 
			this._cancelButton.Location = new System.Drawing.Point(232, 224);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(136, 24);
			this._cancelButton.TabIndex = 3;
			this._cancelButton.Text = "Cancel";
			this.toolTip.SetToolTip(this._cancelButton, "Do not add these items to the download queue");
			this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// DependenciesForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(432, 256);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this.AddToQueueButton);
			this.Controls.Add(this.abovePanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DependenciesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DependenciesForm";
			this.assetGroupBox.ResumeLayout(false);
			this.abovePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The list box has Sorted set, so items appear in sorted order. Each item shows its
		/// ToString text, which for a DependencyAsset starts with its status label.
		/// </summary>
		private void InitListBox()
		{
			this.assetListBox.Items.Clear();
			foreach(object o in _dependencies)
			{
				this.assetListBox.Items.Add(o);
			}
		}

		/// <summary>
		/// Looks up each text by number from the Language singleton and overwrites the designer's
		/// button, group box and tooltip texts.
		/// </summary>
		private void InitLanguage()
		{
			this.AddToQueueButton.Text = Language.getInstance().GetLang(30);
			this._cancelButton.Text = Language.getInstance().GetLang(31);
			this.assetGroupBox.Text = Language.getInstance().GetLang(32);
			this.toolTip.SetToolTip(this.AddToQueueButton, Language.getInstance().GetLang(75));
			this.toolTip.SetToolTip(this._cancelButton, Language.getInstance().GetLang(76));
		}

		/// <summary>
		/// Clearing the flag before Close lets the caller tell Add from Cancel after the form has
		/// closed.
		/// </summary>
		private void AddToQueueButton_Click(object sender, System.EventArgs e)
		{
			_cancelPressed = false;
			Close();
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			_cancelPressed = true;
			Close();
		}
	}
}
