using System;
using System.Windows.Forms;
using System.IO;
using System.Text;

namespace Marshal.Repository.Ctrl
{
    /// <summary>
    /// Asks for a model file and its description to upload to the repository.
    /// </summary>
    public partial class FrmUploadMarshalStructure : Form
    {
        public FrmUploadMarshalStructure()
        {
            InitializeComponent();
        }

        public string StructurePath
        {
            get { return this._structurePathTextBox.Text; }
            set { this._structurePathTextBox.Text = value; }
        }

        public string Description
        {
            get { return this._descriptionTextBox.Text; }
            set { this._descriptionTextBox.Text = value; }
        }

        /// <summary>
        /// The file name part of StructurePath, under which the model is stored.
        /// </summary>
        public string StructureFileName
        {
            get { return Path.GetFileName(this.StructurePath); }
        }

        /// <summary>
        /// The model file's text, read as UTF-8 when asked for, so that a wrong or empty path
        /// throws to the caller.
        /// </summary>
        public string StructureData
        {
            get { return System.IO.File.ReadAllText(this.StructurePath, Encoding.UTF8); }
        }

        private void _browseButton_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "Marshal Models (*.marshal)|*.marshal";
            dlg.FileName = this.StructurePath;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.StructurePath = dlg.FileName;
            }
        }
    }
}
