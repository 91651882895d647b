/*
 * Shows one asset as a panel: a details column of captioned value rows and a picture area, split
 * by a splitter, above a read-only description box. After the designer layout is built,
 * InitTextBoxes creates seven value labels and passes each to AddField, which wraps it in a
 * captioned row inside DetailsPanel. Assigning Asset copies the asset's fields into those labels
 * and the description box, so the labels must exist before any asset is assigned.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TrainzDownloaderPro
{
	#region AssetPanel

	/// <summary>
	/// Combines all elements of an asset.
	/// </summary>
	public class AssetPanel : Panel
	{
		#region Control members

		private PictureBox image;
		private Panel DetailsPanel;
		private Panel abovePanel;
		private Splitter verticalSplitter;
		private GroupBox DescriptionGroupBox;
		private Panel totalPanel;
		private Panel AbovePanel2;
		private Panel BelowPanel;
		private TextBox txtDescription;
		private Panel imagePanel;
		private Panel imagePanel2;
		private Panel dummyPanel;
		#endregion

		#region Fields

		/// <summary>
		/// Value labels in caption order; UpdateTextBoxes writes them by fixed index, so these
		/// seven entries must line up with the seven captions in InitTextBoxes.
		/// </summary>
		private Label[] _des = new Label[7];
		private Asset _asset;

		/// <summary>
		/// Sets the asset that will be displayed
		/// </summary>
		public Asset Asset
		{
			set { _asset = value; UpdateTextBoxes();}
		}

		///<summary>
		///Required designer variable
		///</summary>
		private System.ComponentModel.Container components = null;

		#endregion

		///<summary>
		///Initiates the panel in which assets will be displayed
		///</summary>
		#region Constructor

		public AssetPanel(Asset asset)
		{
			InitializeComponent();
			InitTextBoxes();
			// Goes through the setter so the labels are filled at once, which needs InitTextBoxes
			// to have created them first.
			Asset = asset;
		}

		public AssetPanel()
		{
			// Starts with an empty asset but leaves the labels blank until Asset is assigned.
			_asset = new Asset();
			InitializeComponent();
			InitTextBoxes();
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Design Code
		private void InitializeComponent()
		{
			this.image = new PictureBox();
			this.DetailsPanel = new Panel();
			this.abovePanel = new Panel();
			this.verticalSplitter = new Splitter();
			this.DescriptionGroupBox = new GroupBox();
			this.txtDescription = new TextBox();
			this.totalPanel = new Panel();
			this.BelowPanel = new Panel();
			this.AbovePanel2 = new Panel();
			this.imagePanel = new Panel();
			this.imagePanel2 = new Panel();
			this.dummyPanel = new Panel();
			this.abovePanel.SuspendLayout();
			this.DescriptionGroupBox.SuspendLayout();
			this.totalPanel.SuspendLayout();
			this.BelowPanel.SuspendLayout();
			this.AbovePanel2.SuspendLayout();
			this.imagePanel.SuspendLayout();
			this.imagePanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// image
			// 
			this.image.Dock = DockStyle.Left;
			this.image.Location = new System.Drawing.Point(0, 0);
			this.image.Name = "image";
			this.image.Size = new System.Drawing.Size(240, 200);
			this.image.TabIndex = 0;
			this.image.TabStop = false;
			// 
			// DetailsPanel
			// 
			this.DetailsPanel.Dock = DockStyle.Left;
			this.DetailsPanel.Location = new System.Drawing.Point(0, 0);
			this.DetailsPanel.Name = "DetailsPanel";
			this.DetailsPanel.Size = new System.Drawing.Size(208, 200);
			this.DetailsPanel.TabIndex = 1;
			// 
			// abovePanel
			// 
			this.abovePanel.Controls.Add(this.imagePanel2);
			this.abovePanel.Controls.Add(this.verticalSplitter);
			this.abovePanel.Controls.Add(this.DetailsPanel);
			this.abovePanel.Dock = DockStyle.Fill;
			this.abovePanel.Location = new System.Drawing.Point(0, 0);
			this.abovePanel.Name = "abovePanel";
			this.abovePanel.Size = new System.Drawing.Size(456, 200);
			this.abovePanel.TabIndex = 4;
			this.abovePanel.Paint +=new PaintEventHandler(abovePanel_Paint);
			// 
			// verticalSplitter
			// 
			this.verticalSplitter.Location = new System.Drawing.Point(208, 0);
			this.verticalSplitter.Name = "verticalSplitter";
			this.verticalSplitter.Size = new System.Drawing.Size(8, 200);
			this.verticalSplitter.TabIndex = 2;
			this.verticalSplitter.TabStop = false;
			// 
			// DescriptionGroupBox
			// 
			this.DescriptionGroupBox.Controls.Add(this.txtDescription);
			this.DescriptionGroupBox.Dock = DockStyle.Fill;
			this.DescriptionGroupBox.Location = new System.Drawing.Point(0, 0);
			this.DescriptionGroupBox.Name = "DescriptionGroupBox";
			this.DescriptionGroupBox.Size = new System.Drawing.Size(456, 104);
			this.DescriptionGroupBox.TabIndex = 0;
			this.DescriptionGroupBox.TabStop = false;
			this.DescriptionGroupBox.Text = "Description";
			// 
			// txtDescription
			// 
			this.txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtDescription.Dock = DockStyle.Fill;
			this.txtDescription.Location = new System.Drawing.Point(3, 16);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ReadOnly = true;
			this.txtDescription.ScrollBars = ScrollBars.Both;
			this.txtDescription.Size = new System.Drawing.Size(450, 85);
			this.txtDescription.TabIndex = 0;
			this.txtDescription.Text = "blabla";
			// 
			// totalPanel
			// 
			this.totalPanel.Controls.Add(this.BelowPanel);
			this.totalPanel.Controls.Add(this.AbovePanel2);
			this.totalPanel.Dock = DockStyle.Fill;
			this.totalPanel.Location = new System.Drawing.Point(0, 0);
			this.totalPanel.Name = "totalPanel";
			this.totalPanel.Size = new System.Drawing.Size(456, 304);
			this.totalPanel.TabIndex = 5;
			// 
			// BelowPanel
			// 
			this.BelowPanel.Controls.Add(this.DescriptionGroupBox);
			this.BelowPanel.Dock = DockStyle.Fill;
			this.BelowPanel.Location = new System.Drawing.Point(0, 200);
			this.BelowPanel.Name = "BelowPanel";
			this.BelowPanel.Size = new System.Drawing.Size(456, 104);
			this.BelowPanel.TabIndex = 6;
			// 
			// AbovePanel2
			// 
			this.AbovePanel2.Controls.Add(this.abovePanel);
			this.AbovePanel2.Dock = DockStyle.Top;
			this.AbovePanel2.Location = new System.Drawing.Point(0, 0);
			this.AbovePanel2.Name = "AbovePanel2";
			this.AbovePanel2.Size = new System.Drawing.Size(456, 200);
			this.AbovePanel2.TabIndex = 5;
			// 
			// imagePanel
			// 
			this.imagePanel.Controls.Add(this.dummyPanel);
			this.imagePanel.Controls.Add(this.image);
			this.imagePanel.Dock = DockStyle.Fill;
			this.imagePanel.Location = new System.Drawing.Point(0, 0);
			this.imagePanel.Name = "imagePanel";
			this.imagePanel.Size = new System.Drawing.Size(240, 200);
			this.imagePanel.TabIndex = 3;
			// 
			// imagePanel2
			// 
			this.imagePanel2.Controls.Add(this.imagePanel);
			this.imagePanel2.Dock = DockStyle.Fill;
			this.imagePanel2.Location = new System.Drawing.Point(216, 0);
			this.imagePanel2.Name = "imagePanel2";
			this.imagePanel2.Size = new System.Drawing.Size(240, 200);
			this.imagePanel2.TabIndex = 4;
			// 
			// dummyPanel
			// 
			this.dummyPanel.Dock = DockStyle.Fill;
			this.dummyPanel.Location = new System.Drawing.Point(240, 0);
			this.dummyPanel.Name = "dummyPanel";
			this.dummyPanel.Size = new System.Drawing.Size(0, 200);
			this.dummyPanel.TabIndex = 1;
			// 
			// AssetPanel
			// 
			this.Controls.Add(this.totalPanel);
			this.Name = "AssetControl";
			this.Size = new System.Drawing.Size(456, 304);
			this.abovePanel.ResumeLayout(false);
			this.DescriptionGroupBox.ResumeLayout(false);
			this.totalPanel.ResumeLayout(false);
			this.BelowPanel.ResumeLayout(false);
			this.AbovePanel2.ResumeLayout(false);
			this.imagePanel.ResumeLayout(false);
			this.imagePanel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Setup fields

		private void AddField(string labelName, Label des)
		{
			// Each row is 16 pixels high and docked Top, so rows stack in DetailsPanel; the
			// caption keeps 75 pixels on the left and the value label, docked Fill, takes the
			// rest.
			Panel aPanel = new Panel();
			Label aLabel = new Label();

			aLabel.Size = new Size(75, 16);
			aLabel.Text = labelName;
			aLabel.Location = new Point(0, 0);
			aLabel.Dock = DockStyle.Left;

			des.Dock = DockStyle.Fill;

			aPanel.Size = new Size(200, 16);
			aPanel.Dock = DockStyle.Top;
			aPanel.Location = new Point(10, 10);
			aPanel.Controls.Add(aLabel);
			aPanel.Controls.Add(des);

			this.DetailsPanel.Controls.Add(aPanel);
		}

		private void InitTextBoxes()
		{
			string[] fields = new string[7] {"File size:", "File type:", "Downloaded:", "Created by:",
												   "Date:", "Version:", "KUID:"};
			int i;
			for (i = 0; i < 7; i++)
			{
				_des[i] = new Label();
				_des[i].Location = new Point(0, 0);
				// This size only holds until AddField docks the label to Fill.
				_des[i].Size = new Size(150, 75);

				AddField(fields[i], _des[i]);
			}
		}
		#endregion

		#region UpdateTextBoxes
		private void UpdateTextBoxes()
		{
			_des[0].Text = _asset.FileSize;
			_des[1].Text = _asset.FileType;
			_des[2].Text = _asset.Downloaded;
			_des[3].Text = _asset.CreatedBy;
			_des[4].Text = _asset.Date;
			_des[5].Text = _asset.Version;
			_des[6].Text = "hallo";
			txtDescription.Text = _asset.Description;
			Refresh();
		}
		#endregion

		private void abovePanel_Paint(object sender, PaintEventArgs e)
		{
		}
	}
	#endregion
}
