/*
 * Displays one Asset: its name on top, a column of seven title and value rows beside its
 * screenshot, and a read-only description box below. Both constructors build the layout and call
 * InitLanguage, which sets the group box title and creates the seven value labels in _des.
 * Assigning the Asset property then runs UpdateTextBoxes, which copies the asset's fields into
 * those labels, or blanks them all when the asset is null. Any exception during label creation or
 * filling is swallowed, so a failed step leaves the labels as far as they got.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TrainzDownloaderPro
{
    /// <summary>
    ///     shows info and a screenshot of an asset
    /// </summary>
    public class AssetControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Going through the property rather than the field runs UpdateTextBoxes, so the asset
        /// shows at once; it has to follow InitLanguage, which creates the _des labels that method
        /// writes to.
        /// </summary>
        public AssetControl(Asset asset)
        {
            InitializeComponent();
            XPStyleFormatter.FormatForWinXP(this);
            InitLanguage();
            this.Asset = asset;
        }

        /// <summary>
        /// Sets the field directly, so UpdateTextBoxes does not run and all value labels start
        /// blank; unlike the other constructor it applies no XP styling.
        /// </summary>
        public AssetControl()
        {
            _asset = new Asset();
            InitializeComponent();
            InitLanguage();
        }

        /// <summary>
        ///     the asset we are dealing with
        /// </summary>
        public Asset Asset
        {
            get { return _asset; }
            set 
            {
                _asset = value;
                UpdateTextBoxes();
            }
        }

        /// <summary>
        /// Value label i sits beside title key 11 + i and receives, in UpdateTextBoxes, FileSize,
        /// FileType, Downloaded, CreatedBy, Date, Version and Kuid for i = 0 to 6; the entries stay
        /// null until InitTextBoxes runs.
        /// </summary>
        Label[] _des = new Label[7];

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.image = new System.Windows.Forms.PictureBox();
            this.DetailsPanel = new System.Windows.Forms.Panel();
            this.abovePanel = new System.Windows.Forms.Panel();
            this.imagePanel2 = new System.Windows.Forms.Panel();
            this.imagePanel = new System.Windows.Forms.Panel();
            this.dummyPanel = new System.Windows.Forms.Panel();
            this.verticalSplitter = new System.Windows.Forms.Splitter();
            this.DescriptionGroupBox = new System.Windows.Forms.GroupBox();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.totalPanel = new System.Windows.Forms.Panel();
            this.BelowPanel = new System.Windows.Forms.Panel();
            this.AbovePanel2 = new System.Windows.Forms.Panel();
            this.namePanel = new System.Windows.Forms.Panel();
            this.txtName = new System.Windows.Forms.Label();
            this.abovePanel.SuspendLayout();
            this.imagePanel2.SuspendLayout();
            this.imagePanel.SuspendLayout();
            this.DescriptionGroupBox.SuspendLayout();
            this.totalPanel.SuspendLayout();
            this.BelowPanel.SuspendLayout();
            this.AbovePanel2.SuspendLayout();
            this.namePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // image
            // 
            this.image.Dock = System.Windows.Forms.DockStyle.Left;
            this.image.Location = new System.Drawing.Point(0, 0);
            this.image.Name = "image";
            this.image.Size = new System.Drawing.Size(240, 200);
            this.image.TabIndex = 0;
            this.image.TabStop = false;
            // 
            // DetailsPanel
            // 
            this.DetailsPanel.Dock = System.Windows.Forms.DockStyle.Left;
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
            this.abovePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.abovePanel.Location = new System.Drawing.Point(0, 0);
            this.abovePanel.Name = "abovePanel";
            this.abovePanel.Size = new System.Drawing.Size(456, 200);
            this.abovePanel.TabIndex = 4;
            this.abovePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.abovePanel_Paint);
            // 
            // imagePanel2
            // 
            this.imagePanel2.Controls.Add(this.imagePanel);
            this.imagePanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imagePanel2.Location = new System.Drawing.Point(216, 0);
            this.imagePanel2.Name = "imagePanel2";
            this.imagePanel2.Size = new System.Drawing.Size(240, 200);
            this.imagePanel2.TabIndex = 4;
            // 
            // imagePanel
            // 
            this.imagePanel.Controls.Add(this.dummyPanel);
            this.imagePanel.Controls.Add(this.image);
            this.imagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imagePanel.Location = new System.Drawing.Point(0, 0);
            this.imagePanel.Name = "imagePanel";
            this.imagePanel.Size = new System.Drawing.Size(240, 200);
            this.imagePanel.TabIndex = 3;
            // 
            // dummyPanel
            // 
            this.dummyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dummyPanel.Location = new System.Drawing.Point(240, 0);
            this.dummyPanel.Name = "dummyPanel";
            this.dummyPanel.Size = new System.Drawing.Size(0, 200);
            this.dummyPanel.TabIndex = 1;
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
            this.DescriptionGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DescriptionGroupBox.Location = new System.Drawing.Point(0, 0);
            this.DescriptionGroupBox.Name = "DescriptionGroupBox";
            this.DescriptionGroupBox.Size = new System.Drawing.Size(456, 80);
            this.DescriptionGroupBox.TabIndex = 0;
            this.DescriptionGroupBox.TabStop = false;
            this.DescriptionGroupBox.Text = "Description";
            // 
            // txtDescription
            // 
            this.txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDescription.Location = new System.Drawing.Point(3, 16);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ReadOnly = true;
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtDescription.Size = new System.Drawing.Size(450, 61);
            this.txtDescription.TabIndex = 0;
            this.txtDescription.Text = "";
            // 
            // totalPanel
            // 
            this.totalPanel.Controls.Add(this.BelowPanel);
            this.totalPanel.Controls.Add(this.AbovePanel2);
            this.totalPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.totalPanel.Location = new System.Drawing.Point(0, 24);
            this.totalPanel.Name = "totalPanel";
            this.totalPanel.Size = new System.Drawing.Size(456, 280);
            this.totalPanel.TabIndex = 5;
            // 
            // BelowPanel
            // 
            this.BelowPanel.Controls.Add(this.DescriptionGroupBox);
            this.BelowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BelowPanel.Location = new System.Drawing.Point(0, 200);
            this.BelowPanel.Name = "BelowPanel";
            this.BelowPanel.Size = new System.Drawing.Size(456, 80);
            this.BelowPanel.TabIndex = 6;
            // 
            // AbovePanel2
            // 
            this.AbovePanel2.Controls.Add(this.abovePanel);
            this.AbovePanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.AbovePanel2.Location = new System.Drawing.Point(0, 0);
            this.AbovePanel2.Name = "AbovePanel2";
            this.AbovePanel2.Size = new System.Drawing.Size(456, 200);
            this.AbovePanel2.TabIndex = 5;
            // 
            // namePanel
            // 
            this.namePanel.Controls.Add(this.txtName);
            this.namePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.namePanel.Location = new System.Drawing.Point(0, 0);
            this.namePanel.Name = "namePanel";
            this.namePanel.Size = new System.Drawing.Size(456, 24);
            this.namePanel.TabIndex = 6;
            // 
            // txtName
            // 
            this.txtName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtName.Location = new System.Drawing.Point(0, 0);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(456, 24);
            this.txtName.TabIndex = 0;
            // 
            // AssetControl
            // 
            this.Controls.Add(this.totalPanel);
            this.Controls.Add(this.namePanel);
            this.Name = "AssetControl";
            this.Size = new System.Drawing.Size(456, 304);
            this.abovePanel.ResumeLayout(false);
            this.imagePanel2.ResumeLayout(false);
            this.imagePanel.ResumeLayout(false);
            this.DescriptionGroupBox.ResumeLayout(false);
            this.totalPanel.ResumeLayout(false);
            this.BelowPanel.ResumeLayout(false);
            this.AbovePanel2.ResumeLayout(false);
            this.namePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.PictureBox image;
        private System.Windows.Forms.Panel abovePanel;
        private System.Windows.Forms.Splitter verticalSplitter;
        private System.Windows.Forms.GroupBox DescriptionGroupBox;
        private System.Windows.Forms.Panel totalPanel;
        private System.Windows.Forms.Panel AbovePanel2;
        private System.Windows.Forms.Panel BelowPanel;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Panel imagePanel;
        private System.Windows.Forms.Panel imagePanel2;
        private System.Windows.Forms.Panel dummyPanel;
        private System.Windows.Forms.Panel namePanel;
        private Asset _asset;
        private System.Windows.Forms.Panel DetailsPanel;
        private System.Windows.Forms.Label txtName;

        //initializes the language for this control
        private void InitLanguage()
        {
            DescriptionGroupBox.Text = Language.getInstance().GetLang(18);
            InitTextBoxes();
        }

        /// <summary>
        /// The caller places des at x = 100, so it lands to the right of the 100-pixel title inside
        /// the 275 by 16 row panel.
        /// </summary>
        private void AddField(String labelName, Label des, int verLocation)
        {
            Panel panel = new Panel();
            Label lblTitle = new Label();
            lblTitle.Size = new System.Drawing.Size(100, 16);
            lblTitle.Text = labelName;
            lblTitle.Location = new System.Drawing.Point(0, 0);
            panel.Size = new System.Drawing.Size(275, 16);
            panel.Location = new System.Drawing.Point(0, verLocation);
            panel.Controls.Add(lblTitle);
            panel.Controls.Add(des);
            DetailsPanel.Controls.Add(panel);
        }

        private void InitTextBoxes()
        {
            DetailsPanel.SuspendLayout();
            try
            {
                String[] titles = new String[7];
                titles[0] = Language.getInstance().GetLang(11);
                titles[1] = Language.getInstance().GetLang(12);
                titles[2] = Language.getInstance().GetLang(13);
                titles[3] = Language.getInstance().GetLang(14);
                titles[4] = Language.getInstance().GetLang(15);
                titles[5] = Language.getInstance().GetLang(16);
                titles[6] = Language.getInstance().GetLang(17);

                // Row i is placed at y = i * 16, so the seven rows stack at 0, 16, ... 96 with no
                // gap between them.
                for (int i = 0; i < 7; i++)
                {
                    _des[i] = new Label();
                    _des[i].Text = "";
                    _des[i].Location = new System.Drawing.Point(100, 0);
                    _des[i].Size = new System.Drawing.Size(200, 75);
                    AddField(titles[i], _des[i], i * 16);
                }
                DetailsPanel.ResumeLayout(false);

            }
            catch (Exception)
            {
            }
        }

        //update text of textboxes to selected asset
        private void UpdateTextBoxes()
        {
            // Errors while filling the labels are swallowed so a bad asset does not throw; the
            // labels filled before the error keep their new values.
            try
            {
                // A null asset clears every label, the description and the picture instead of
                // throwing.
                if (_asset != null)
                {
                    txtName.Text = _asset.Name;
                    _des[0].Text = _asset.FileSize;
                    _des[1].Text = _asset.FileType;
                    _des[2].Text = _asset.Downloaded;
                    _des[3].Text = _asset.CreatedBy;
                    _des[4].Text = _asset.Date;
                    _des[5].Text = _asset.Version;
                    _des[6].Text = _asset.Kuid;
                    txtDescription.Text = _asset.Description;
                    // The picture box is given the asset's Image as is; a null Image leaves it
                    // empty.
                    image.Image = _asset.Image;
                }
                else
                {
                    txtName.Text = "";
                    for (int i = 0; i < 7; i++)
                    {
                        _des[i].Text = "";
                    }
                    txtDescription.Text = "";
                    image.Image = null;
                }
                // Refresh repaints immediately so the new values show without waiting for the next
                // paint.
                this.Refresh();
            }
            catch (Exception)
            {
            }
        }

        private void abovePanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
        }
    }
}
