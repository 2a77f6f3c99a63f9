/*
 * Drives a UCAdmin on a real repository built through Engine in a temporary folder, pointing
 * MARSHAL_REPOSITORY at it. Private handlers and fields of the control are reached through
 * reflection, so that mouse, key and drop events can be simulated. Modal dialogs opened by those
 * handlers are answered from a WinForms timer, using either queued per-test answers or default
 * replies. Assertions check what the control shows and, through a fresh Engine, what was written
 * to disk. Tests run one at a time because they share the process-wide environment variable and
 * Application.OpenForms.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using Marshal.Repository;
using Marshal.Repository.Ctrl;
using Marshal.Repository.Database;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Marshal.Repository.Tests
{
    /// <summary>
    /// Each test hosts a UCAdmin as the example does, on a repository made in a temporary folder:
    /// models a.marshal (on Seat 1) and b.marshal, and the license "Service One" with two seats.
    /// </summary>
    public class UCAdminTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own folder, since xUnit creates a new instance of the class for every
        /// test. Dispose deletes the folder again.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "ucadmin-" + Guid.NewGuid().ToString("N"));
        readonly Form _form = new Form();
        readonly UCAdmin _admin = new UCAdmin();
        /// <summary>
        /// A Forms timer ticks through the message loop, and that includes the loops run by
        /// ShowDialog and MessageBox. This lets dialogs be answered while the control's code is
        /// blocked in a modal call.
        /// </summary>
        readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Consumed in order, one per dialog that is not a message box. Answers must therefore be
        /// queued before the action that opens their dialog.
        /// </summary>
        readonly Queue<Action<Form>> _answers = new Queue<Action<Form>>();
        /// <summary>
        /// A dialog still open on a later tick must not be answered a second time.
        /// </summary>
        readonly List<Form> _answered = new List<Form>();
        /// <summary>
        /// Each entry has the form "caption: text"; an empty caption leaves the entry starting with
        /// ": ".
        /// </summary>
        readonly List<string> _messages = new List<string>();

        public UCAdminTests()
        {
            Directory.CreateDirectory(this._dir);
            // Set before the Engine below reads it. Every later Engine path call follows this
            // value.
            Environment.SetEnvironmentVariable("MARSHAL_REPOSITORY", Path.Combine(this._dir, "repository.xml"));
            Engine engine = new Engine();
            // The seed gives a.marshal on Seat 1 of L1, b.marshal on no seat, and L1 expiring a
            // year ahead, which makes it valid.
            engine.AddMarshalStructure("a.marshal", "A text", "/models/a.marshal", "Model A");
            engine.AddMarshalStructure("b.marshal", "B text", "/models/b.marshal", "Model B");
            engine.AddLicense("L1", "Service One", DateTime.Now.AddYears(1), "K1", 2);
            engine.AddMarshalStructureLicense("a.marshal", "L1", "Seat 1");
            this._admin.Dock = DockStyle.Fill;
            this._form.Size = new Size(800, 500);
            this._form.Controls.Add(this._admin);
            // The form is shown and pending messages are processed so that list items and tree
            // nodes have real bounds before tests compute click and drop points from them.
            this._form.Show();
            Application.DoEvents();
            this._timer.Interval = 50;
            // AnswerDialog fires every 50 ms for the whole test.
            this._timer.Tick += this.AnswerDialog;
            this._timer.Start();
        }

        public void Dispose()
        {
            // The timer is stopped first so that no tick runs against a disposed form.
            this._timer.Dispose();
            this._form.Dispose();
            Directory.Delete(this._dir, true);
        }

        /// <summary>
        /// Private field names of UCAdmin are hard-coded here; renaming them breaks these tests.
        /// </summary>
        ListView List { get { return (ListView)this.Private("_modelListView"); } }

        TreeView Tree { get { return (TreeView)this.Private("_licenseTreeView"); } }

        object Private(string field)
        {
            // GetField returns null for an unknown name, which then fails with a
            // NullReferenceException.
            return typeof(UCAdmin).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this._admin);
        }

        void Call(string method, params object[] args)
        {
            // An exception thrown by the handler arrives wrapped in a TargetInvocationException.
            typeof(UCAdmin).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this._admin, args);
        }

        ListViewItem Item(string file)
        {
            // Throws unless exactly one item has that text.
            return this.List.Items.Cast<ListViewItem>().Single(lvi => lvi.Text == file);
        }

        string[] Items()
        {
            return this.List.Items.Cast<ListViewItem>().Select(lvi => lvi.Text).ToArray();
        }

        TreeNode Seat(int index)
        {
            // Seats of the first license node, by position; index 0 is "Seat 1".
            return this.Tree.Nodes[0].Nodes[index];
        }

        /// <summary>
        /// Right-clicks the list over the item, or over empty space for null, as the user does, and
        /// clicks the entry of the menu that the control built.
        /// </summary>
        void ListMenu(ListViewItem item, string text)
        {
            // With null, the point lies 20 px in and 10 px above the list's bottom edge, where the
            // seeded items do not reach. With an item, the point is 5 px into its left side at
            // mid-height.
            Point p = item == null ? new Point(20, this.List.ClientSize.Height - 10) : new Point(item.Bounds.X + 5, item.Bounds.Y + item.Bounds.Height / 2);
            // The MouseDown handler is called directly and is expected to build List.ContextMenu
            // for that point, which the next line searches by entry text.
            this.Call("_modelListView_MouseDown", this.List, new MouseEventArgs(MouseButtons.Right, 1, p.X, p.Y, 0));
            // PerformClick runs the entry's handler synchronously. Any dialog it opens is answered
            // by the timer before this returns.
            this.List.ContextMenu.MenuItems.Cast<MenuItem>().Single(mi => mi.Text == text).PerformClick();
        }

        void TreeMenu(TreeNode node, string text)
        {
            // Nodes carry their own menus. An empty seat has none (see
            // ClearSeatAndRemoveFromSeatFreeTheSeat), so this would throw there.
            node.ContextMenu.MenuItems.Cast<MenuItem>().Single(mi => mi.Text == text).PerformClick();
        }

        /// <summary>
        /// Drops data on the tree over the node, through the control's drop handler.
        /// </summary>
        void DropOnTree(object data, TreeNode node)
        {
            // The node must be visible for its Bounds to describe where it is drawn.
            node.EnsureVisible();
            // DragEventArgs carries screen coordinates, so the node's client point is converted.
            // It is 2 px in from the left, at mid-height.
            Point p = this.Tree.PointToScreen(new Point(node.Bounds.X + 2, node.Bounds.Y + node.Bounds.Height / 2));
            this.Call("_licenseTreeView_DragDrop", this.Tree, new DragEventArgs(new DataObject(data), 0, p.X, p.Y, DragDropEffects.Copy, DragDropEffects.Copy));
        }

        /// <summary>
        /// Runs inside every modal loop: answers each dialog that opens over the test's form once.
        /// A message box is recorded as "caption: text" and answered OK; any other dialog gets the
        /// next of the test's answers, or Cancel when there is none.
        /// </summary>
        void AnswerDialog(object sender, EventArgs e)
        {
            // The first visible open form other than the test's own form that has not been
            // answered yet.
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != this._form && f.Visible && !this._answered.Contains(f));
            if (dialog != null)
            {
                this._answered.Add(dialog);
                // A form with a private msgbox_text field is treated as a message box.
                FieldInfo message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (message != null)
                {
                    this._messages.Add(dialog.Text + ": " + message.GetValue(dialog));
                    // Setting DialogResult on a modal form closes it.
                    dialog.DialogResult = DialogResult.OK;
                }
                else if (this._answers.Count > 0)
                {
                    // The answer must click a button or set DialogResult itself. Otherwise the
                    // dialog stays open and is never revisited.
                    this._answers.Dequeue()(dialog);
                }
                else
                {
                    dialog.DialogResult = DialogResult.Cancel;
                }
            }
        }

        string Stored(string file)
        {
            // Reads from the models folder of the current repository, with the same UTF-8 encoding
            // the Engine writes.
            return File.ReadAllText(Path.Combine(Engine.MarshalStructuresPath(), file), Encoding.UTF8);
        }

        [Fact]
        public void ShowsTheRepository()
        {
            Assert.Equal(Engine.RepositoryFilePath(), ((TextBox)this.Private("_locationTextBox")).Text);
            Assert.Equal(new[] { "a.marshal", "b.marshal" }, this.Items());
            // Seat 1 of the valid L1 holds a.marshal, which gives it the ok icon.
            Assert.Equal("marshal_document_ok.png", this.Item("a.marshal").ImageKey);
            Assert.Equal("The model uses 1 valid license.\r\n\r\nDescription: Model A", this.Item("a.marshal").ToolTipText);
            // A model without a license shows only its description.
            Assert.Equal("Description: Model B", this.Item("b.marshal").ToolTipText);
            TreeNode license = this.Tree.Nodes.Cast<TreeNode>().Single();
            // Only the service-name prefix is checked; the rest of the node text is left open.
            Assert.StartsWith("Service One - ", license.Text);
            Assert.Equal("key_ok.png", license.ImageKey);
            Assert.Equal(new[] { "Seat 1", "Seat 2" }, license.Nodes.Cast<TreeNode>().Select(tn => tn.Text));
            // A filled seat has one child node named after its model.
            Assert.Equal("a.marshal", this.Seat(0).Nodes.Cast<TreeNode>().Single().Text);
            Assert.Empty(this.Seat(1).Nodes);
        }

        [Fact]
        public void NoRepositoryLeavesEverythingEmpty()
        {
            // Setting the variable to null removes it, so RepositoryFilePath returns an empty
            // string. Setup then reloads from that.
            Environment.SetEnvironmentVariable("MARSHAL_REPOSITORY", null);
            this._admin.Setup();
            Assert.Equal("", ((TextBox)this.Private("_locationTextBox")).Text);
            Assert.Empty(this.List.Items);
            Assert.Empty(this.Tree.Nodes);
        }

        [Fact]
        public void DeleteWithNoRepositoryAsksNothing()
        {
            Environment.SetEnvironmentVariable("MARSHAL_REPOSITORY", null);
            this._admin.Setup();
            this._admin.DeleteMarshalStructure("a.marshal");
            // No message box at all means no confirmation was asked for.
            Assert.Empty(this._messages);
        }

        [Fact]
        public void AddLicenseShowsItWithItsSeats()
        {
            this._admin.AddLicense("L2", "Service Two", DateTime.Now.AddDays(5), "K2", 3);
            TreeNode license = this.Tree.Nodes.Cast<TreeNode>().Single(tn => tn.Text.StartsWith("Service Two - "));
            Assert.Equal(new[] { "Seat 1", "Seat 2", "Seat 3" }, license.Nodes.Cast<TreeNode>().Select(tn => tn.Text));
        }

        [Fact]
        public void UpdateLicenseStoresAndShowsTheChange()
        {
            // Forty days past expiry is beyond the 30-day grace period, so IsInGracePeriod and
            // IsValid are both false. The icons below therefore switch to error.
            DateTime expired = DateTime.Now.AddDays(-40);
            this._admin.UpdateLicense("L1", "Renamed", expired, "K9", 3);
            // A fresh Engine rereads the file, proving the change was saved.
            License license = new Engine().XMLRepository.Licenses.Single();
            Assert.Equal("Renamed", license.ServiceName);
            Assert.Equal(expired, license.ExpiryDate);
            Assert.Equal("K9", license.Key);
            Assert.Equal(new[] { "Seat 1", "Seat 2", "Seat 3" }, license.Seats.Select(s => s.Seat));
            // Growing from 2 to 3 seats left Seat 1's model in place.
            Assert.Equal("a.marshal", license.Seats[0].File);
            Assert.StartsWith("Renamed - ", this.Tree.Nodes[0].Text);
            Assert.Equal("key_error.png", this.Tree.Nodes[0].ImageKey);
            Assert.Equal("marshal_document_error.png", this.Item("a.marshal").ImageKey);

            this._admin.UpdateLicense("L1", "Renamed", expired, "K9", 0);
            // A count of 0 removes every seat.
            Assert.Empty(new Engine().XMLRepository.Licenses.Single().Seats);
        }

        [Fact]
        public void UploadToRepositoryFromTheMenu()
        {
            string path = Path.Combine(this._dir, "c.marshal");
            // Non-ASCII letters check that the text survives the UTF-8 round trip.
            File.WriteAllText(path, "C text ÄÖ", Encoding.UTF8);
            this._answers.Enqueue(dialog =>
            {
                FrmUploadMarshalStructure upload = (FrmUploadMarshalStructure)dialog;
                upload.StructurePath = path;
                upload.Description = "Model C";
                // AcceptButton is the OK button, whose DialogResult closes the dialog with OK.
                upload.AcceptButton.PerformClick();
            });
            this.ListMenu(null, "Upload to Repository");
            Assert.Equal(new[] { "a.marshal", "b.marshal", "c.marshal" }, this.Items());
            Assert.Equal("Description: Model C", this.Item("c.marshal").ToolTipText);
            Assert.Equal("C text ÄÖ", this.Stored("c.marshal"));
            Assert.Equal(path, new Engine().XMLRepository.FindMarshalStructure("c.marshal").FileOrigPath);
        }

        [Fact]
        public void UploadWithAnEmptyPathShowsTheFailure()
        {
            // With an empty path, reading StructureData throws, and the control is expected to
            // report that in a message box.
            this._answers.Enqueue(dialog => ((FrmUploadMarshalStructure)dialog).AcceptButton.PerformClick());
            this.ListMenu(null, "Upload to Repository");
            Assert.StartsWith("Failed to upload to repository: ", this._messages.Single());
            Assert.Equal(2, this.List.Items.Count);
        }

        [Fact]
        public void DroppedMarshalFilesAreUploadedAndOthersSkipped()
        {
            // The upper-case extension must still count as a model, while the .txt file is
            // skipped.
            string model = Path.Combine(this._dir, "d.MARSHAL");
            string other = Path.Combine(this._dir, "notes.txt");
            File.WriteAllText(model, "D text");
            File.WriteAllText(other, "not a model");
            // Drop coordinates are 0, because only the file list matters here.
            this.Call("_modelListView_DragDrop", this.List, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { model, other }), 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
            Assert.Equal(new[] { "a.marshal", "b.marshal", "d.MARSHAL" }, this.Items());
            Assert.Equal("D text", this.Stored("d.MARSHAL"));
            // "d.marshal" finds "d.MARSHAL" because XMLRepository lookups ignore case.
            Assert.Equal(model, new Engine().XMLRepository.FindMarshalStructure("d.marshal").FileOrigPath);
        }

        [Fact]
        public void UploadNewVersionIsPrefilledAndStoresTheNewText()
        {
            // Same file name as the stored model, so the upload replaces a.marshal instead of
            // adding a model.
            string path = Path.Combine(this._dir, "a.marshal");
            File.WriteAllText(path, "A version 2");
            string prefilled = null;
            this._answers.Enqueue(dialog =>
            {
                FrmUploadMarshalStructure upload = (FrmUploadMarshalStructure)dialog;
                // Records what the dialog showed before the test changes it: the stored origin
                // path and description.
                prefilled = upload.StructurePath + "|" + upload.Description;
                upload.StructurePath = path;
                upload.AcceptButton.PerformClick();
            });
            this.ListMenu(this.Item("a.marshal"), "Upload new version to Repository");
            Assert.Equal("/models/a.marshal|Model A", prefilled);
            Assert.Equal("A version 2", this.Stored("a.marshal"));
            Assert.Equal(path, new Engine().XMLRepository.FindMarshalStructure("a.marshal").FileOrigPath);
        }

        [Fact]
        public void DownloadWritesTheModelInUtf8()
        {
            string path = Path.Combine(this._dir, "saved.marshal");
            // Stores non-ASCII text first so that the download has something encoding-sensitive to
            // write.
            this._admin.UpdateMarshalStructure("a.marshal", "A text ÄÖ", "/models/a.marshal", "Model A");
            this._answers.Enqueue(dialog =>
            {
                // The modal form shown keeps the FileDialog in a private owner field. The test
                // types the path into its private file-name box and clicks its save button, again
                // through private field names.
                FileDialog save = (FileDialog)dialog.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(save)).Text = path;
                ((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(save)).PerformClick();
            });
            this.ListMenu(this.Item("a.marshal"), "Download from Repository");
            // The saved file must begin with the UTF-8 preamble, followed by the text's UTF-8
            // bytes.
            Assert.Equal(Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes("A text ÄÖ")), File.ReadAllBytes(path));
        }

        [Fact]
        public void DeleteFromTheMenuRemovesTheModelAndFreesItsSeats()
        {
            // The confirmation is a message box, which AnswerDialog answers with OK.
            this.ListMenu(this.Item("a.marshal"), "Delete from Repository");
            Assert.StartsWith("Confirm Delete: ", this._messages.Single());
            Assert.Equal(new[] { "b.marshal" }, this.Items());
            Assert.Empty(this.Seat(0).Nodes);
            Assert.False(File.Exists(Path.Combine(Engine.MarshalStructuresPath(), "a.marshal")));
            Engine engine = new Engine();
            Assert.Null(engine.XMLRepository.FindMarshalStructure("a.marshal"));
            // The seat that held a.marshal is empty in the saved file too.
            Assert.Null(engine.XMLRepository.Licenses[0].Seats[0].File);
        }

        [Fact]
        public void DeleteKeyDeletesTheSelectedModel()
        {
            this.Item("b.marshal").Selected = true;
            // Calls the Delete key handler with b.marshal selected; the confirmation is answered
            // OK.
            this.Call("_modelListView_KeyDown", this.List, new KeyEventArgs(Keys.Delete));
            Assert.Equal(new[] { "a.marshal" }, this.Items());
        }

        [Fact]
        public void EditStartsTheStoredModelFile()
        {
            // No program is registered for .marshal files here: the stored model is made an
            // executable script that leaves a mark, so that starting it shows which file was opened.
            string mark = Path.Combine(this._dir, "opened");
            // The stored model is overwritten with a shell script. Making it executable lets
            // starting it run it, and $0 records the opened path.
            string stored = Path.Combine(Engine.MarshalStructuresPath(), "a.marshal");
            File.WriteAllText(stored, "#!/bin/sh\necho \"$0\" > " + mark + "\n");
            Process.Start("chmod", "+x " + stored).WaitForExit();
            this.ListMenu(this.Item("a.marshal"), "Edit");
            // Polls for up to 50 × 100 ms, that is 5 seconds, because the started process runs
            // independently.
            for (int i = 0; i < 50 && !File.Exists(mark); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            Assert.EndsWith("a.marshal", File.ReadAllText(mark).Trim());
        }

        [Fact]
        public void DisplayModelLicenseShowsTheSeatsThatHoldIt()
        {
            // Collapsing first ensures that any expansion seen afterwards came from the menu
            // entry.
            this.Tree.CollapseAll();
            this.ListMenu(this.Item("a.marshal"), "Display Model License");
            Assert.True(this.Tree.Nodes[0].IsExpanded);
            Assert.True(this.Seat(0).IsExpanded);
            // Only Seat 1 holds a.marshal, so Seat 2 stays collapsed.
            Assert.False(this.Seat(1).IsExpanded);
        }

        [Fact]
        public void DroppingAModelOnAnEmptySeatPutsItThere()
        {
            // Expanding makes the seat nodes visible, so DropOnTree gets real bounds.
            this.Tree.ExpandAll();
            this.DropOnTree(this.Item("b.marshal").Tag, this.Seat(1));
            Assert.Equal("b.marshal", this.Seat(1).Nodes.Cast<TreeNode>().Single().Text);
            Assert.Equal("Clear seat", this.Seat(1).ContextMenu.MenuItems[0].Text);
            Assert.Equal("marshal_document_ok.png", this.Item("b.marshal").ImageKey);
            // The assignment reached the file, not only the tree.
            Assert.Equal("b.marshal", new Engine().XMLRepository.FindMarshalStructureByLicense("L1", "Seat 2").File);
        }

        [Fact]
        public void ASecondSeatOfTheSameLicenseIsRefusedNamingTheFirst()
        {
            this.Tree.ExpandAll();
            // Engine alone would accept this, since Seat 2 is empty, so the refusal must come from
            // the control. The empty caption makes the recorded message start with ": ".
            this.DropOnTree(this.Item("a.marshal").Tag, this.Seat(1));
            Assert.Equal(": The model \"a.marshal\" is already registered to seat \"Seat 1\" of this license", this._messages.Single());
            Assert.Empty(this.Seat(1).Nodes);
            Assert.Null(new Engine().XMLRepository.FindMarshalStructureByLicense("L1", "Seat 2"));
        }

        [Fact]
        public void ClearSeatAndRemoveFromSeatFreeTheSeat()
        {
            // c.marshal is put on Seat 2 through a separate Engine that the control does not see.
            // Setup then reloads the control from the file.
            this._admin.UploadMarshalStructure("c.marshal", "C text", "/models/c.marshal", "");
            new Engine().AddMarshalStructureLicense("c.marshal", "L1", "Seat 2");
            this._admin.Setup();

            this.TreeMenu(this.Seat(0), "Clear seat");
            Assert.Empty(this.Seat(0).Nodes);
            // An emptied seat loses its context menu.
            Assert.Null(this.Seat(0).ContextMenu);
            Assert.Equal("marshal_document.png", this.Item("a.marshal").ImageKey);

            // The model node under a seat has its own menu with "Remove from seat".
            this.TreeMenu(this.Seat(1).Nodes[0], "Remove from seat");
            Assert.Empty(this.Seat(1).Nodes);
            Assert.Equal("marshal_document.png", this.Item("c.marshal").ImageKey);
            // Both seats are empty in the saved file.
            Assert.True(new Engine().XMLRepository.Licenses[0].Seats.All(seat => seat.File == null));
        }

        [Fact]
        public void ExpandAllCollapseAllAndTheColumnFollowsTheSplitter()
        {
            TreeNode license = this.Tree.Nodes[0];
            this.TreeMenu(license, "Expand all");
            Assert.True(license.IsExpanded && this.Seat(0).IsExpanded);
            this.TreeMenu(license, "Collapse all");
            Assert.False(license.IsExpanded || this.Seat(0).IsExpanded);

            // The SplitterMoved handler is called directly after moving the splitter. The first
            // column is expected to be 8 px narrower than the left panel.
            SplitContainer split = (SplitContainer)this.Private("splitContainer2");
            split.SplitterDistance = 300;
            this.Call("splitContainer2_SplitterMoved", split, new SplitterEventArgs(0, 0, 300, 0));
            Assert.Equal(split.Panel1.Width - 8, this.List.Columns[0].Width);
        }

        [Fact]
        public void LicenseStatesDecideIconsAndTooltips()
        {
            Engine engine = new Engine();
            // L2 expired 10 days ago, within the 30-day grace. L3 expired 31 days ago, beyond it.
            engine.AddLicense("L2", "In grace", DateTime.Now.AddDays(-10), "K2", 2);
            engine.AddLicense("L3", "Expired", DateTime.Now.AddDays(-31), "K3", 3);
            // a.marshal ends up on L1, L2 and L3; b.marshal on L2 and L3; c.marshal on L3 only.
            engine.AddMarshalStructureLicense("a.marshal", "L2", "Seat 1");
            engine.AddMarshalStructureLicense("a.marshal", "L3", "Seat 1");
            engine.AddMarshalStructureLicense("b.marshal", "L2", "Seat 2");
            engine.AddMarshalStructureLicense("b.marshal", "L3", "Seat 2");
            engine.AddMarshalStructure("c.marshal", "C text", "/models/c.marshal", "Model C");
            engine.AddMarshalStructureLicense("c.marshal", "L3", "Seat 3");
            this._admin.Setup();

            // Valid, grace-period and expired licenses get the ok, warning and error icons, in
            // creation order.
            Assert.Equal(new[] { "key_ok.png", "key_warning.png", "key_error.png" }, this.Tree.Nodes.Cast<TreeNode>().Select(tn => tn.ImageKey));
            Assert.Equal(new[] { "", "The license has expired. The license is within the grace period", "The license has expired." }, this.Tree.Nodes.Cast<TreeNode>().Select(tn => tn.ToolTipText));
            // Any valid license gives ok. Grace-period ones without a valid license give warning,
            // as for b. Only expired ones give error, as for c.
            Assert.Equal("marshal_document_ok.png", this.Item("a.marshal").ImageKey);
            Assert.Equal("The model uses 1 valid license and the model uses 1 expired license that run within the grace period and the model uses 1 expired license.\r\n\r\nDescription: Model A", this.Item("a.marshal").ToolTipText);
            Assert.Equal("marshal_document_warning.png", this.Item("b.marshal").ImageKey);
            Assert.Equal("The model uses 1 expired license that run within the grace period and the model uses 1 expired license.\r\n\r\nDescription: Model B", this.Item("b.marshal").ToolTipText);
            Assert.Equal("marshal_document_error.png", this.Item("c.marshal").ImageKey);
            Assert.Equal("The model uses 1 expired license.\r\n\r\nDescription: Model C", this.Item("c.marshal").ToolTipText);
        }

        [Fact]
        public void TheEngineRefusesDuplicatesMissingModelsAndTakenSeats()
        {
            Engine engine = new Engine();
            // The name differs from a.marshal only in case, so it counts as a duplicate.
            Assert.Throws<Exception>(() => engine.AddMarshalStructure("A.MARSHAL", "again", "", ""));
            Assert.Throws<Exception>(() => engine.UpdateMarshalStructure("x.marshal", "new", "", ""));
            Assert.Throws<Exception>(() => engine.GetMarshalStructure("x.marshal", "Marshal.Repository.Admin"));
            // Seat 1 already holds a.marshal.
            Assert.Throws<Exception>(() => engine.AddMarshalStructureLicense("b.marshal", "L1", "Seat 1"));
            // L1 has only two seats, so "Seat 3" does not exist.
            Assert.Throws<Exception>(() => engine.AddMarshalStructureLicense("b.marshal", "L1", "Seat 3"));
            Assert.Throws<Exception>(() => engine.AddMarshalStructureLicense("b.marshal", "L9", "Seat 1"));
            // None of the refused calls changed the stored text or Seat 1.
            Assert.Equal("A text", this.Stored("a.marshal"));
            Assert.Equal("a.marshal", new Engine().XMLRepository.FindMarshalStructureByLicense("L1", "Seat 1").File);
        }
    }
}
