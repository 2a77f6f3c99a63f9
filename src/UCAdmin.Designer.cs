namespace Marshal.Repository.Ctrl
{
    partial class UCAdmin
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UCAdmin));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._locationTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this._modelListView = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this._imageList16x16 = new System.Windows.Forms.ImageList(this.components);
            this._licenseTreeView = new System.Windows.Forms.TreeView();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._locationTextBox);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(633, 363);
            this.splitContainer1.SplitterDistance = 27;
            this.splitContainer1.TabIndex = 0;
            // 
            // _locationTextBox
            // 
            this._locationTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._locationTextBox.Location = new System.Drawing.Point(109, 3);
            this._locationTextBox.Name = "_locationTextBox";
            this._locationTextBox.ReadOnly = true;
            this._locationTextBox.Size = new System.Drawing.Size(521, 20);
            this._locationTextBox.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Repository location:";
            // 
            // splitContainer2
            // 
            this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this._modelListView);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this._licenseTreeView);
            this.splitContainer2.Size = new System.Drawing.Size(633, 332);
            this.splitContainer2.SplitterDistance = 235;
            this.splitContainer2.TabIndex = 0;
            this.splitContainer2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);
            // 
            // _modelListView
            // 
            this._modelListView.AllowDrop = true;
            this._modelListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this._modelListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._modelListView.LargeImageList = this._imageList16x16;
            this._modelListView.Location = new System.Drawing.Point(0, 0);
            this._modelListView.MultiSelect = false;
            this._modelListView.Name = "_modelListView";
            this._modelListView.ShowItemToolTips = true;
            this._modelListView.Size = new System.Drawing.Size(231, 328);
            this._modelListView.SmallImageList = this._imageList16x16;
            this._modelListView.TabIndex = 0;
            this._modelListView.UseCompatibleStateImageBehavior = false;
            this._modelListView.View = System.Windows.Forms.View.Details;
            this._modelListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this._modelListView_ItemDrag);
            this._modelListView.DragDrop += new System.Windows.Forms.DragEventHandler(this._modelListView_DragDrop);
            this._modelListView.DragEnter += new System.Windows.Forms.DragEventHandler(this._modelListView_DragEnter);
            this._modelListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this._modelListView_KeyDown);
            this._modelListView.MouseDown += new System.Windows.Forms.MouseEventHandler(this._modelListView_MouseDown);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Marshal Model";
            this.columnHeader2.Width = 220;
            // 
            // _imageList16x16
            // 
            this._imageList16x16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList16x16.ImageStream")));
            this._imageList16x16.TransparentColor = System.Drawing.Color.Transparent;
            this._imageList16x16.Images.SetKeyName(0, "disabled_key.png");
            this._imageList16x16.Images.SetKeyName(1, "disabled_key_add.png");
            this._imageList16x16.Images.SetKeyName(2, "disabled_key_delete.png");
            this._imageList16x16.Images.SetKeyName(3, "disabled_key_edit.png");
            this._imageList16x16.Images.SetKeyName(4, "disabled_key_error.png");
            this._imageList16x16.Images.SetKeyName(5, "disabled_key_information.png");
            this._imageList16x16.Images.SetKeyName(6, "disabled_key_ok.png");
            this._imageList16x16.Images.SetKeyName(7, "disabled_key_preferences.png");
            this._imageList16x16.Images.SetKeyName(8, "disabled_key_warning.png");
            this._imageList16x16.Images.SetKeyName(9, "disabled_marshal_document.png");
            this._imageList16x16.Images.SetKeyName(10, "disabled_marshal_document_ok.png");
            this._imageList16x16.Images.SetKeyName(11, "disabled_marshal_document_warning.png");
            this._imageList16x16.Images.SetKeyName(12, "disabled_office_chair.png");
            this._imageList16x16.Images.SetKeyName(13, "hot_key.png");
            this._imageList16x16.Images.SetKeyName(14, "hot_key_add.png");
            this._imageList16x16.Images.SetKeyName(15, "hot_key_delete.png");
            this._imageList16x16.Images.SetKeyName(16, "hot_key_edit.png");
            this._imageList16x16.Images.SetKeyName(17, "hot_key_error.png");
            this._imageList16x16.Images.SetKeyName(18, "hot_key_information.png");
            this._imageList16x16.Images.SetKeyName(19, "hot_key_ok.png");
            this._imageList16x16.Images.SetKeyName(20, "hot_key_preferences.png");
            this._imageList16x16.Images.SetKeyName(21, "hot_key_warning.png");
            this._imageList16x16.Images.SetKeyName(22, "hot_marshal_document.png");
            this._imageList16x16.Images.SetKeyName(23, "hot_marshal_document_ok.png");
            this._imageList16x16.Images.SetKeyName(24, "hot_marshal_document_warning.png");
            this._imageList16x16.Images.SetKeyName(25, "hot_office_chair.png");
            this._imageList16x16.Images.SetKeyName(26, "key.png");
            this._imageList16x16.Images.SetKeyName(27, "key_add.png");
            this._imageList16x16.Images.SetKeyName(28, "key_delete.png");
            this._imageList16x16.Images.SetKeyName(29, "key_edit.png");
            this._imageList16x16.Images.SetKeyName(30, "key_error.png");
            this._imageList16x16.Images.SetKeyName(31, "key_information.png");
            this._imageList16x16.Images.SetKeyName(32, "key_ok.png");
            this._imageList16x16.Images.SetKeyName(33, "key_preferences.png");
            this._imageList16x16.Images.SetKeyName(34, "key_warning.png");
            this._imageList16x16.Images.SetKeyName(35, "marshal_document.png");
            this._imageList16x16.Images.SetKeyName(36, "marshal_document_ok.png");
            this._imageList16x16.Images.SetKeyName(37, "marshal_document_warning.png");
            this._imageList16x16.Images.SetKeyName(38, "office_chair.png");
            this._imageList16x16.Images.SetKeyName(39, "marshal_document_error.png");
            this._imageList16x16.Images.SetKeyName(40, "disabled_marshal_document_error.png");
            this._imageList16x16.Images.SetKeyName(41, "hot_marshal_document_error.png");
            // 
            // _licenseTreeView
            // 
            this._licenseTreeView.AllowDrop = true;
            this._licenseTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._licenseTreeView.ImageIndex = 0;
            this._licenseTreeView.ImageList = this._imageList16x16;
            this._licenseTreeView.Location = new System.Drawing.Point(0, 0);
            this._licenseTreeView.Name = "_licenseTreeView";
            this._licenseTreeView.SelectedImageIndex = 0;
            this._licenseTreeView.ShowNodeToolTips = true;
            this._licenseTreeView.Size = new System.Drawing.Size(390, 328);
            this._licenseTreeView.TabIndex = 0;
            this._licenseTreeView.DragDrop += new System.Windows.Forms.DragEventHandler(this._licenseTreeView_DragDrop);
            this._licenseTreeView.DragOver += new System.Windows.Forms.DragEventHandler(this._licenseTreeView_DragOver);
            // 
            // UCAdmin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "UCAdmin";
            this.Size = new System.Drawing.Size(633, 363);
            this.Load += new System.EventHandler(this.UCAdmin_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TextBox _locationTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.ListView _modelListView;
        private System.Windows.Forms.TreeView _licenseTreeView;
        private System.Windows.Forms.ImageList _imageList16x16;
        private System.Windows.Forms.ColumnHeader columnHeader2;
    }
}
