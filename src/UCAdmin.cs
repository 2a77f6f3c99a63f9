/*
 * A Windows Forms user control for administering a model repository: the left list shows every
 * stored model, and the right tree shows each license with its seats and the model assigned to
 * each seat. Setup creates an Engine when a repository path is configured, and every later change
 * goes through the _engine field before the affected view is rebuilt or refreshed. Each model's
 * list icon and tooltip come from counting its licenses as valid, in grace period, or expired.
 * Context menus are built per click or per node, with each MenuItem's Tag holding the clicked item
 * or node, and the click handlers dispatch on the lowercased menu text. Dropping .marshal files on
 * the list uploads them, and dragging a list item onto an empty seat in the tree assigns that
 * model to the seat.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Linq;
using System.Drawing;
using System.Data;

using Marshal.Repository;
using Marshal.Repository.Database;

namespace Marshal.Repository.Ctrl
{
    public partial class UCAdmin : UserControl
    {
        /// <summary>
        /// Null whenever no repository path is configured. Every public mutator and both _Init
        /// methods check it first, so calls made before Setup, or with no path set, do nothing.
        /// </summary>
        Engine _engine = null;

        public UCAdmin()
        {
            // Only builds the controls from the designer part; both views stay empty until Load
            // runs Setup.
            InitializeComponent();
        }

        /// <summary>
        /// Fills the views when the control first loads. Setup is public, so a host can call it
        /// again after the repository path changes.
        /// </summary>
        private void UCAdmin_Load(object sender, EventArgs e)
        {
            this.Setup();
        }

        /// <summary>
        /// Each call replaces the engine with a new instance and rebuilds both views from scratch.
        /// An empty or null path instead clears both views and drops the engine. Any exception is
        /// shown in a message box rather than passed to the caller.
        /// </summary>
        public void Setup()
        {
            try
            {
                if (!string.IsNullOrEmpty(Engine.RepositoryFilePath()))
                {
                    // The engine must exist before the two _Init calls, because both read
                    // _engine.XMLRepository and do nothing while it is null.
                    _locationTextBox.Text = Engine.RepositoryFilePath();
                    this._engine = new Engine();
                    this._modelListView_Init();
                    this._licenseTreeView_Init();
                }
                else
                {
                    // With _engine null, AddLicense, UpdateLicense, the upload methods and
                    // DeleteMarshalStructure all become no-ops until Setup finds a path again.
                    _locationTextBox.Text = "";
                    this._engine = null;
                    this._modelListView.Items.Clear();
                    this._licenseTreeView.Nodes.Clear();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds only the license tree; the model list is left as it is, unlike UpdateLicense,
        /// which also refreshes it. Exceptions from the engine are not caught here and reach the
        /// caller.
        /// </summary>
        public void AddLicense(string licenseGuid, string serviceName, DateTime expiryDate, string key, int seats)
        {
            if (this._engine != null)
            {
                this._engine.AddLicense(licenseGuid, serviceName, expiryDate, key, seats);
                this._licenseTreeView_Init();
            }
        }

        /// <summary>
        /// The tree is rebuilt and the model list refreshed, since the license's name, date, state
        /// and seats may have changed.
        /// </summary>
        public void UpdateLicense(string licenseGuid, string serviceName, DateTime expiryDate, string key, int seats)
        {
            if (this._engine != null)
            {
                this._engine.UpdateLicense(licenseGuid, serviceName, expiryDate, key, seats);
                this._licenseTreeView_Init();
                // Refresh keeps the existing list items and only recomputes their icons and
                // tooltips from the updated license data.
                this._modelListView_Refresh();
            }
        }

        /// <summary>
        /// Adds the model, then rebuilds the list so the new item appears; the tree is not rebuilt.
        /// Engine exceptions reach the caller, which is why the context-menu and file-drop callers
        /// wrap this call in try/catch.
        /// </summary>
        public void UploadMarshalStructure(string fileName, string structureData, string origFilePath, string description)
        {
            if (this._engine != null)
            {
                this._engine.AddMarshalStructure(fileName, structureData, origFilePath, description);
                this._modelListView_Init();
            }
        }

        /// <summary>
        /// Same flow as UploadMarshalStructure but through the engine's update call. The list is
        /// rebuilt so a changed description appears in the tooltip.
        /// </summary>
        public void UpdateMarshalStructure(string fileName, string structureData, string origFilePath, string description)
        {
            if (this._engine != null)
            {
                this._engine.UpdateMarshalStructure(fileName, structureData, origFilePath, description);
                this._modelListView_Init();
            }
        }

        /// <summary>
        /// Because &amp;&amp; short-circuits, the confirmation dialog only appears when an engine
        /// exists. Both views are rebuilt after deletion because the model may have occupied seats
        /// in the tree. Errors are caught and shown here, so callers (the context menu and the
        /// Delete key) need no handling of their own.
        /// </summary>
        public void DeleteMarshalStructure(string fileName)
        {
            if (this._engine != null && System.Windows.Forms.MessageBox.Show("Are you sure that you want to permamently delete \"" + fileName + "\" from the repository?", "Confirm Delete", System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    this._engine.DeleteMarshalStructure(fileName);
                    this._modelListView_Init();
                    this._licenseTreeView_Init();
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "Failed to delete model from repository", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Clears and refills the list from XMLRepository.MarshalStructures. Each item's Tag holds
        /// its MarshalStructure so that the context menu and the drag handler can get the model
        /// back. Item text is the model's File, which other methods pass back to the engine as the
        /// model's identifier.
        /// </summary>
        private void _modelListView_Init()
        {
            this._modelListView.Items.Clear();
            if (this._engine != null && this._engine.XMLRepository != null)
            {
                foreach (MarshalStructure model in this._engine.XMLRepository.MarshalStructures)
                {
                    ListViewItem lvi = new ListViewItem(model.File);
                    lvi.Tag = model;
                    int licensedExpired = 0;
                    int licensedExpiredWarning = 0;
                    int licensed = 0;
                    // IsInGracePeriod is tested before IsValid, so a license reporting both is
                    // counted as grace-period, not valid. Every license lands in exactly one of
                    // the three counters.
                    foreach (License license in this._engine.XMLRepository.FindMarshalStructureLicenses(model, true))
                    {
                        if (license.IsInGracePeriod)
                        {
                            licensedExpiredWarning += 1;
                        }
                        else if (license.IsValid)
                        {
                            licensed += 1;
                        }
                        else
                        {
                            licensedExpired += 1;
                        }
                        
                    }
                    lvi.ToolTipText = "";
                    // The icon follows a priority order: any valid license wins, then any in
                    // grace, then any expired, then none. For example, 1 valid and 2 expired gives
                    // the ok icon, while the tooltip still reports both counts.
                    if (licensed > 0)
                    {
                        lvi.ImageKey = "marshal_document_ok.png";
                    }
                    else if (licensedExpiredWarning > 0)
                    {
                        lvi.ImageKey = "marshal_document_warning.png";
                    }
                    else if (licensedExpired > 0)
                    {
                        lvi.ImageKey = "marshal_document_error.png";
                    }
                    else
                    {
                        lvi.ImageKey = "marshal_document.png";
                    }
                    // Each clause after the first is joined with " and t" instead of "T". For
                    // licensed=1 and expired=2 this gives "The model uses 1 valid license and the
                    // model uses 2 expired licenses".
                    if (licensed > 0)
                    {
                        lvi.ToolTipText = "The model uses " + licensed + " valid license" + (licensed > 1 ? "s" : "");
                    }

                    if (licensedExpiredWarning > 0)
                    {
                        lvi.ToolTipText += (string.IsNullOrEmpty(lvi.ToolTipText) ? "T" : " and t") + "he model uses " + licensedExpiredWarning + " expired license" + (licensedExpiredWarning > 1 ? "s" : "") + " that run within the grace period";
                    }
                    if (licensedExpired > 0)
                    {
                        lvi.ToolTipText += (string.IsNullOrEmpty(lvi.ToolTipText) ? "T" : " and t") + "he model uses " + licensedExpired + " expired license" + (licensedExpired > 1 ? "s" : "");
                    }
                    // The description is always appended. When no license clause exists, the
                    // tooltip is just "Description: ..." with no leading period or blank line.
                    lvi.ToolTipText += (string.IsNullOrEmpty(lvi.ToolTipText) ? "" : ".\r\n\r\n") + "Description: " + model.Description;
                    this._modelListView.Items.Add(lvi);
                }
            }
        }

        /// <summary>
        /// Updates existing items in place instead of clearing the list, so item order is kept.
        /// Each item is matched back to its model by its Text through FindMarshalStructure. Items
        /// whose model is no longer found keep their old icon and tooltip, new models are not
        /// added, and lvi.Tag still holds the object set by the last _modelListView_Init.
        /// </summary>
        private void _modelListView_Refresh()
        {
            if (this._engine != null && this._engine.XMLRepository != null)
            {
                foreach (ListViewItem lvi in this._modelListView.Items)
                {
                    MarshalStructure model = this._engine.XMLRepository.FindMarshalStructure(lvi.Text);
                    if (model != null)
                    {
                        int licensedExpired = 0;
                        int licensedExpiredWarning = 0;
                        int licensed = 0;
                        foreach (License license in this._engine.XMLRepository.FindMarshalStructureLicenses(model, true))
                        {
                            if (license.IsInGracePeriod)
                            {
                                licensedExpiredWarning += 1;
                            }
                            else if (license.IsValid)
                            {
                                licensed += 1;
                            }
                            else
                            {
                                licensedExpired += 1;
                            }
                        }
                        // These icon and tooltip rules repeat those in _modelListView_Init. A
                        // change to one set needs the same change in the other, or a model's look
                        // will depend on which method last touched it.
                        lvi.ToolTipText = "";
                        if (licensed > 0)
                        {
                            lvi.ImageKey = "marshal_document_ok.png";
                        }
                        else if (licensedExpiredWarning > 0)
                        {
                            lvi.ImageKey = "marshal_document_warning.png";
                        }
                        else if (licensedExpired > 0)
                        {
                            lvi.ImageKey = "marshal_document_error.png";
                        }
                        else
                        {
                            lvi.ImageKey = "marshal_document.png";
                        }
                        if (licensed > 0)
                        {
                            lvi.ToolTipText = "The model uses " + licensed + " valid license" + (licensed > 1 ? "s" : "");
                        }

                        if (licensedExpiredWarning > 0)
                        {
                            lvi.ToolTipText += (string.IsNullOrEmpty(lvi.ToolTipText) ? "T" : " and t") + "he model uses " + licensedExpiredWarning + " expired license" + (licensedExpiredWarning > 1 ? "s" : "") + " that run within the grace period";
                        }
                        if (licensedExpired > 0)
                        {
                            lvi.ToolTipText += (string.IsNullOrEmpty(lvi.ToolTipText) ? "T" : " and t") + "he model uses " + licensedExpired + " expired license" + (licensedExpired > 1 ? "s" : "");
                        }
                        // This produces the same final string as the last step of
                        // _modelListView_Init, with the separator and description arranged into
                        // one expression.
                        lvi.ToolTipText += (string.IsNullOrEmpty(lvi.ToolTipText) ? "Description: " + model.Description : ".\r\n\r\n" + "Description: " + model.Description);
                    }
                }
            }
        }

        /// <summary>
        /// Dispatches on mi.Text lowercased, so each case label must equal a menu text from
        /// _modelListView_ContextMenu in lowercase. A renamed menu item with no matching case does
        /// nothing.
        /// </summary>
        private void _modelListView_ContextMenuItem_Click(object sender, EventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            if (mi != null)
            {
                // The exact type check sends a null Tag, from a menu opened over empty space, to
                // the else branch, which offers only the plain upload.
                if (mi.Tag != null && mi.Tag.GetType() == typeof(ListViewItem))
                {
                    ListViewItem lvi = (ListViewItem)mi.Tag;
                    if (lvi.Tag != null && lvi.Tag is MarshalStructure)
                    {
                        MarshalStructure model = lvi.Tag as MarshalStructure;
                        switch (mi.Text.ToLower())
                        {
                            case "download from repository":
                                try
                                {
                                    // The model content is fetched before the save dialog opens,
                                    // passing "Marshal.Repository.Admin" as the second argument.
                                    // If the user cancels, the fetched data is discarded.
                                    // Encoding.UTF8 makes WriteAllText begin the file with a
                                    // byte-order mark.
                                    string modelData = this._engine.GetMarshalStructure(model.File, "Marshal.Repository.Admin");
                                    System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
                                    dlg.DefaultExt = ".marshal";
                                    dlg.Filter = "Marshal Models (*.marshal)|*.marshal";
                                    dlg.FileName = model.File;
                                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                    {
                                        System.IO.File.WriteAllText(dlg.FileName, modelData, Encoding.UTF8);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    System.Windows.Forms.MessageBox.Show(ex.Message, "Failed to download from repository", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                }
                                break;
                            case "delete from repository":
                                // Goes through the confirming delete, which has its own error
                                // handling, so this case needs no try/catch.
                                this.DeleteMarshalStructure(model.File);
                                break;
                            case "upload new version to repository":
                                // The dialog is pre-filled with the model's current description
                                // and original path. The file name sent to the update is whatever
                                // the dialog reports as StructureFileName, not model.File.
                                FrmUploadMarshalStructure frm = new FrmUploadMarshalStructure();
                                frm.Description = model.Description;
                                frm.StructurePath = model.FileOrigPath;
                                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    try
                                    {
                                        this.UpdateMarshalStructure(frm.StructureFileName, frm.StructureData, frm.StructurePath, frm.Description);
                                    }
                                    catch (Exception ex)
                                    {
                                        System.Windows.Forms.MessageBox.Show(ex.Message, "Failed to upload new version to repository", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    }
                                }
                                break;
                            case "edit":
                                try
                                {
                                    // Process.Start on a file path opens it with the program the
                                    // shell associates with that file type. The path is built from
                                    // Engine.MarshalStructuresPath() and the model's File.
                                    System.Diagnostics.Process.Start(Engine.MarshalStructuresPath() + "\\" + model.File);
                                }
                                catch (Exception ex)
                                {
                                    System.Windows.Forms.MessageBox.Show(ex.Message, "Failed to launch Marshal Editor", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                }
                                break;
                            case "display model license":
                                // Passing null makes the search start from the tree's root nodes.
                                _licenseTreeView_ViewModelLicense(null, model);
                                break;
                        }

                        return;
                    }
                }
                else
                {
                    // Reached when the menu item's Tag is not a ListViewItem, in practice the null
                    // Tag of the empty-area menu.
                    switch (mi.Text.ToLower())
                    {
                        case "upload to repository":
                            FrmUploadMarshalStructure frm = new FrmUploadMarshalStructure();
                            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                try
                                {
                                    this.UploadMarshalStructure(frm.StructureFileName, frm.StructureData, frm.StructurePath, frm.Description);
                                }
                                catch (Exception ex)
                                {
                                    System.Windows.Forms.MessageBox.Show(ex.Message, "Failed to upload to repository", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Built fresh on every mouse-down. A null item (click on empty space) yields only "Upload
        /// to Repository". A real item yields five commands grouped by separators, each tagged with
        /// the item so the click handler can reach its MarshalStructure through lvi.Tag.
        /// </summary>
        private System.Windows.Forms.ContextMenu _modelListView_ContextMenu(ListViewItem item)
        {
            System.Windows.Forms.ContextMenu cm = new System.Windows.Forms.ContextMenu();
            int index = 0;
            if (item == null)
            {
                MenuItem mi = new MenuItem();
                mi.Index = index++;
                mi.Text = "Upload to Repository";
                mi.Tag = item;
                mi.Click += new EventHandler(this._modelListView_ContextMenuItem_Click);
                cm.MenuItems.Add(mi);
            }
            else
            {
                MenuItem mi;

                mi = new MenuItem();
                mi.Index = index++;
                mi.Text = "Download from Repository";
                mi.Tag = item;
                mi.Click += new EventHandler(this._modelListView_ContextMenuItem_Click);
                cm.MenuItems.Add(mi);

                mi = new MenuItem();
                mi.Index = index++;
                mi.Text = "Upload new version to Repository";
                mi.Tag = item;
                mi.Click += new EventHandler(this._modelListView_ContextMenuItem_Click);
                cm.MenuItems.Add(mi);

                mi = new MenuItem();
                mi.Index = index++;
                mi.Text = "Edit";
                mi.Tag = item;
                mi.Click += new EventHandler(this._modelListView_ContextMenuItem_Click);
                cm.MenuItems.Add(mi);

                // A "-" text makes Windows Forms add a separator line, which has no Click handler.
                cm.MenuItems.Add("-");

                mi = new MenuItem();
                mi.Index = index++;
                mi.Text = "Delete from Repository";
                mi.Tag = item;
                mi.Click += new EventHandler(this._modelListView_ContextMenuItem_Click);
                cm.MenuItems.Add(mi);

                cm.MenuItems.Add("-");

                mi = new MenuItem();
                mi.Index = index++;
                mi.Text = "Display Model License";
                mi.Tag = item;
                mi.Click += new EventHandler(this._modelListView_ContextMenuItem_Click);
                cm.MenuItems.Add(mi);
            }
            return cm;
        }

        /// <summary>
        /// Runs for any mouse button and replaces the list's menu every time, so a right-click
        /// shows commands for the item under the pointer. GetItemAt returns null over empty space,
        /// which selects the upload-only menu.
        /// </summary>
        private void _modelListView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this._modelListView.ContextMenu = this._modelListView_ContextMenu(this._modelListView.GetItemAt(e.X, e.Y));
        }

        /// <summary>
        /// The drag carries the MarshalStructure itself, not the ListViewItem. The tree's DragOver
        /// and DragDrop look for exactly that data type.
        /// </summary>
        private void _modelListView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            if (e.Item != null && e.Item.GetType() == typeof(ListViewItem) && ((ListViewItem)e.Item).Tag != null)
            {
                ListViewItem lvi = (ListViewItem)e.Item;
                if (lvi.Tag.GetType() == typeof(MarshalStructure))
                {
                    this.DoDragDrop(lvi.Tag, DragDropEffects.Copy);
                }
            }
        }

        private void _modelListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Acts only with exactly one selected item. The item's Text is its model's File, and
            // the same confirmation dialog as the menu command still applies.
            if (this._modelListView.SelectedItems.Count == 1 && e.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                this.DeleteMarshalStructure(this._modelListView.SelectedItems[0].Text);
            }
        }

        /// <summary>
        /// Only paths with a .marshal extension are uploaded, compared case-insensitively, so
        /// ".MARSHAL" also qualifies; other files are skipped without a message. Each file has its
        /// own try/catch, so one failure shows an error and the remaining files continue. Every
        /// successful upload rebuilds the list, so dropping three files rebuilds it three times.
        /// </summary>
        private void _modelListView_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
            {
                // Get the array of file names that have been dragged.
                string[] fileNames = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                foreach (var fileName in fileNames)
                {
                    try
                    {
                        if (string.Compare(Path.GetExtension(fileName), ".marshal", true) == 0)
                        {
                            // The repository name is the bare file name, the original path is the
                            // full dropped path, and the description is empty.
                            string modelData = System.IO.File.ReadAllText(fileName, Encoding.UTF8);
                            this.UploadMarshalStructure(Path.GetFileName(fileName), modelData, fileName, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message, "Failed to upload to repository", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Only file drops are accepted. A model item dragged from this list carries a
        /// MarshalStructure rather than FileDrop data, so dropping it back on the list is refused
        /// and nothing is re-uploaded.
        /// </summary>
        private void _modelListView_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.Forms.DataFormats.FileDrop))
                e.Effect = DragDropEffects.All;
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Uses the same text-dispatch scheme as the list menu. The menu item's Tag is the
        /// TreeNode, and that node's own Tag (LicenseSeat, MarshalStructure or License) selects
        /// which commands apply. The handlers rely on the license &gt; seat &gt; model shape built
        /// by _licenseTreeView_Init.
        /// </summary>
        private void _licenseTreeView_ContextMenuItem_Click(object sender, EventArgs e)
        {
            MenuItem mi = (MenuItem)sender;
            if (mi != null)
            {
                if (mi.Tag != null && mi.Tag.GetType() == typeof(TreeNode))
                {
                    TreeNode tn = (TreeNode)mi.Tag;
                    if (tn.Tag != null)
                    {
                        if (tn.Tag is LicenseSeat)
                        {
                            switch (mi.Text.ToLower())
                            {
                                case "clear seat":
                                    // Acts only when the seat sits under a License node and holds
                                    // exactly one model child. The engine receives the model's
                                    // file (child Text), the license Guid and the seat name (seat
                                    // Text). Only this seat's children are cleared locally instead
                                    // of rebuilding the whole tree.
                                    TreeNode tnSeatLicense = tn.Parent != null && tn.Parent.Tag != null && tn.Parent.Tag is License ? tn.Parent : null;
                                    TreeNode tnSeatModel = tn.Nodes.Count == 1 && tn.Nodes[0].Tag != null && tn.Nodes[0].Tag is MarshalStructure ? tn.Nodes[0] : null;
                                    if (tnSeatLicense != null && tnSeatModel != null)
                                    {
                                        this._engine.DeleteMarshalStructureLicense(tn.Nodes[0].Text, (tnSeatLicense.Tag as License).Guid, tn.Text);
                                        tn.Nodes.Clear();
                                        this._modelListView_Refresh();
                                    }
                                    // Rebuilt even if nothing was cleared. With no children left,
                                    // _licenseTreeView_ContextMenu returns null, so the seat has
                                    // no menu until a model is dropped on it again.
                                    tn.ContextMenu = this._licenseTreeView_ContextMenu(tn);
                                    break;
                            }
                        }
                        else if (tn.Tag is MarshalStructure)
                        {
                            switch (mi.Text.ToLower())
                            {
                                case "remove from seat":
                                    // Same engine call as "Clear seat", reached from the model's
                                    // side: the grandparent must be the License and the parent the
                                    // LicenseSeat. Clearing the seat's nodes removes this model
                                    // node itself.
                                    TreeNode tnModelLicense = tn.Parent != null && tn.Parent.Parent != null && tn.Parent.Parent.Tag != null && tn.Parent.Parent.Tag is License ? tn.Parent.Parent : null;
                                    TreeNode tnModelSeat = tn.Parent != null && tn.Parent.Tag != null && tn.Parent.Tag is LicenseSeat ? tn.Parent : null;
                                    if (tnModelLicense != null && tnModelSeat != null)
                                    {
                                        this._engine.DeleteMarshalStructureLicense(tn.Text, (tnModelLicense.Tag as License).Guid, tnModelSeat.Text);
                                        tnModelSeat.Nodes.Clear();
                                        this._modelListView_Refresh();
                                        tnModelSeat.ContextMenu = this._licenseTreeView_ContextMenu(tnModelSeat);
                                    }
                                    break;
                            }
                        }
                        else if (tn.Tag is License)
                        {
                            switch (mi.Text.ToLower())
                            {
                                case "expand all":
                                    tn.ExpandAll();
                                    break;
                                case "collapse all":
                                    // Passing false does not ignore the children: they collapse
                                    // too.
                                    tn.Collapse(false);
                                    break;
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns null, meaning no menu, for a null or untagged node and for a seat without
        /// exactly one child. Otherwise a seat with one model gets "Clear seat", a model gets
        /// "Remove from seat", and a license gets Expand/Collapse all. A seat's menu depends on its
        /// child count, so callers rebuild it whenever that count changes.
        /// </summary>
        private System.Windows.Forms.ContextMenu _licenseTreeView_ContextMenu(TreeNode tn)
        {
            if (tn != null && tn.Tag != null)
            {
                if (tn.Tag is LicenseSeat)
                {
                    if (tn.Nodes.Count == 1)
                    {
                        System.Windows.Forms.ContextMenu cm = new System.Windows.Forms.ContextMenu();
                        int index = 0;
                        MenuItem mi;
                        mi = new MenuItem();
                        mi.Index = index++;
                        mi.Text = "Clear seat";
                        mi.Tag = tn;
                        mi.Click += new EventHandler(this._licenseTreeView_ContextMenuItem_Click);
                        cm.MenuItems.Add(mi);
                        return cm;
                    }
                }
                else if (tn.Tag is MarshalStructure)
                {
                    System.Windows.Forms.ContextMenu cm = new System.Windows.Forms.ContextMenu();
                    int index = 0;
                    MenuItem mi;
                    mi = new MenuItem();
                    mi.Index = index++;
                    mi.Text = "Remove from seat";
                    mi.Tag = tn;
                    mi.Click += new EventHandler(this._licenseTreeView_ContextMenuItem_Click);
                    cm.MenuItems.Add(mi);
                    return cm;
                }
                else if (tn.Tag is License)
                {
                    System.Windows.Forms.ContextMenu cm = new System.Windows.Forms.ContextMenu();
                    int index = 0;
                    MenuItem mi;
                    mi = new MenuItem();
                    mi.Index = index++;
                    mi.Text = "Expand all";
                    mi.Tag = tn;
                    mi.Click += new EventHandler(this._licenseTreeView_ContextMenuItem_Click);
                    cm.MenuItems.Add(mi);
                    mi = new MenuItem();
                    mi.Index = index++;
                    mi.Text = "Collapse all";
                    mi.Tag = tn;
                    mi.Click += new EventHandler(this._licenseTreeView_ContextMenuItem_Click);
                    cm.MenuItems.Add(mi);
                    return cm;
                }
            }
            return null;
        }

        /// <summary>
        /// Recursive depth-first walk over the whole tree. Every model node whose File matches
        /// case-insensitively gets EnsureVisible, which expands its ancestors and scrolls to it. If
        /// the model sits in several seats, all of them are expanded and the view ends scrolled to
        /// the last match in tree order.
        /// </summary>
        private void _licenseTreeView_ViewModelLicense(TreeNodeCollection collection, MarshalStructure model)
        {
            if (model != null)
            {
                if (collection == null)
                {
                    if (this._licenseTreeView.Nodes != null)
                    {
                        this._licenseTreeView_ViewModelLicense(this._licenseTreeView.Nodes, model);
                    }
                }
                else
                {
                    foreach (TreeNode tn in collection)
                    {
                        if (tn.Tag != null && tn.Tag is MarshalStructure && string.Compare((tn.Tag as MarshalStructure).File, model.File, true) == 0)
                        {
                            tn.EnsureVisible();
                        }
                        if (tn.Nodes.Count > 0)
                        {
                            this._licenseTreeView_ViewModelLicense(tn.Nodes, model);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds from XMLRepository.Licenses: one node per license, one child per seat, and
        /// under each seat at most one model found by FindMarshalStructureByLicense(license.Guid,
        /// seat.Seat). All nodes are recreated, so expansion state is lost on every call.
        /// </summary>
        private void _licenseTreeView_Init()
        {
            this._licenseTreeView.Nodes.Clear();
            if (this._engine != null && this._engine.XMLRepository != null)
            {
                foreach (License license in this._engine.XMLRepository.Licenses)
                {
                    TreeNode licenseNode = new TreeNode();
                    licenseNode.Tag = license;
                    // ExpiryDate.ToString() formats with the current culture, so the node text
                    // varies by machine settings.
                    licenseNode.Text = license.ServiceName + " - " + license.ExpiryDate.ToString();
                    // The tests run in a different order from the model list: here !IsValid comes
                    // first, so a license reporting IsValid false gets the error icon whatever
                    // IsInGracePeriod says. The list checks IsInGracePeriod first.
                    if (!license.IsValid)
                    {
                        licenseNode.ImageKey = "key_error.png";
                        licenseNode.SelectedImageKey = "hot_key_error.png";
                        licenseNode.ToolTipText = "The license has expired.";
                    }
                    else if (license.IsInGracePeriod)
                    {
                        licenseNode.ImageKey = "key_warning.png";
                        licenseNode.SelectedImageKey = "hot_key_warning.png";
                        licenseNode.ToolTipText = "The license has expired. The license is within the grace period";
                    }
                    else
                    {
                        licenseNode.ImageKey = "key_ok.png";
                        licenseNode.SelectedImageKey = "hot_key_ok.png";
                        licenseNode.ToolTipText = "";
                    }
                    foreach (LicenseSeat seat in license.Seats)
                    {
                        // The seat node's Text is seat.Seat, and the drag-drop and clear handlers
                        // later pass this text back to the engine as the seat identifier.
                        TreeNode seatNode = new TreeNode(seat.Seat);
                        seatNode.Tag = seat;
                        seatNode.ImageKey = "office_chair.png";
                        seatNode.SelectedImageKey = "hot_office_chair.png";
                        MarshalStructure model = this._engine.XMLRepository.FindMarshalStructureByLicense(license.Guid, seat.Seat);
                        if (model != null)
                        {
                            TreeNode modelNode = new TreeNode();
                            modelNode.Tag = model;
                            modelNode.Text = model.File;
                            modelNode.ImageKey = "marshal_document.png";
                            modelNode.SelectedImageKey = "hot_marshal_document.png";
                            // Menus are built after the Tag is set, because
                            // _licenseTreeView_ContextMenu chooses the commands from the Tag.
                            modelNode.ContextMenu = this._licenseTreeView_ContextMenu(modelNode);
                            seatNode.Nodes.Add(modelNode);
                        }
                        // Built after the model child is added, since "Clear seat" only appears
                        // for a seat with exactly one child.
                        seatNode.ContextMenu = this._licenseTreeView_ContextMenu(seatNode);
                        licenseNode.Nodes.Add(seatNode);
                    }
                    licenseNode.ContextMenu = this._licenseTreeView_ContextMenu(licenseNode);
                    this._licenseTreeView.Nodes.Add(licenseNode);
                }
            }
        }

        /// <summary>
        /// e.X and e.Y are screen coordinates, hence the PointToClient conversion. Any collapsed
        /// node under the pointer expands while hovering, so seats inside a license can be reached.
        /// Copy is allowed only over a seat node that holds no model yet.
        /// </summary>
        private void _licenseTreeView_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(MarshalStructure)))
            {
                System.Drawing.Point p = ((TreeView)sender).PointToClient(new System.Drawing.Point(e.X, e.Y));
                TreeNode tn = ((TreeView)sender).GetNodeAt(p);
                if (tn != null && !tn.IsExpanded)
                {
                    tn.Expand();
                }
                MarshalStructure model = (MarshalStructure)e.Data.GetData(typeof(MarshalStructure));
                if (model != null && tn != null && tn.Tag != null && tn.Tag is LicenseSeat && tn.Nodes.Count == 0)
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Repeats the DragOver checks and also requires the seat's parent to be a License, because
        /// that parent supplies the Guid. The sibling seats of the same license are then scanned:
        /// if one already holds a model with the same file, compared case-insensitively, that seat
        /// expands, a message names it, and nothing is assigned. A model can therefore hold at most
        /// one seat per license, but can hold seats in several licenses.
        /// </summary>
        private void _licenseTreeView_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(MarshalStructure)))
            {
                System.Drawing.Point p = ((TreeView)sender).PointToClient(new System.Drawing.Point(e.X, e.Y));
                TreeNode tn = ((TreeView)sender).GetNodeAt(p);
                MarshalStructure model = (MarshalStructure)e.Data.GetData(typeof(MarshalStructure));
                if (model != null && tn != null && tn.Tag != null && tn.Tag is LicenseSeat && tn.Nodes.Count == 0 && tn.Parent != null && tn.Parent.Tag != null && tn.Parent.Tag is License)
                {
                    string seatFound = "";
                    foreach (TreeNode tnModel in tn.Parent.Nodes)
                    {
                        if (tnModel.Nodes.Count == 1 && string.Compare(tnModel.Nodes[0].Text, model.File, true) == 0)
                        {
                            if (!tnModel.IsExpanded)
                            {
                                tnModel.Expand();
                            }
                            seatFound = tnModel.Text;
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(seatFound))
                    {
                        System.Windows.Forms.MessageBox.Show("The model \"" + model.File + "\" is already registered to seat \"" + seatFound + "\" of this license");
                    }
                    else
                    {
                        License license = tn.Parent.Tag as License;
                        try
                        {
                            // The engine call comes first, so the node is added only if it
                            // succeeds and the tree never shows an assignment the repository
                            // rejected. Afterwards the seat's menu is rebuilt to offer "Clear
                            // seat", and the list refresh updates the model's icon and license
                            // counts.
                            this._engine.AddMarshalStructureLicense(model.File, license.Guid, tn.Text);
                            TreeNode modelNode = new TreeNode();
                            modelNode.Tag = model;
                            modelNode.Text = model.File;
                            modelNode.ImageKey = "marshal_document.png";
                            modelNode.SelectedImageKey = "hot_marshal_document.png";
                            modelNode.ContextMenu = this._licenseTreeView_ContextMenu(modelNode);
                            tn.Nodes.Add(modelNode);
                            tn.Expand();
                            tn.ContextMenu = this._licenseTreeView_ContextMenu(tn);
                            this._modelListView_Refresh();
                        }
                        catch (Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the list's single column 8 pixels narrower than the left panel. For example, a
        /// panel width of 235 gives a column of 227. Widths of 8 or less leave the column
        /// unchanged, so the width can never be set to zero or a negative value.
        /// </summary>
        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (this.splitContainer2.Panel1.Width > 8)
            {
                this._modelListView.Columns[0].Width = this.splitContainer2.Panel1.Width - 8;
            }
        }

    }
}
