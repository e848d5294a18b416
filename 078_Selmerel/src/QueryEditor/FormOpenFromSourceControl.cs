/*
 * Shows a dialog for browsing the projects and folders on the version-control server, choosing a
 * project item, and choosing a local directory for it. The constructor calls RefreshView, which
 * builds a root folder holding one child per server project and makes it TopFolder. Each time
 * TopFolder is set, the "Look in" box is updated and FillList asks the provider for that folder's
 * items, lists them and caches a child VcItemFolder for each one under the current node. Clicking
 * an item records its server path and, where the provider maps it locally, fills the local path.
 * Double-clicking moves down into the cached child, and the up button moves to the parent. On OK
 * both paths are checked and the local path is completed with the project file name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.Versioning;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using Selmerel.TransferControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// This form is used to open projects from source control.
    /// </summary>
    internal class FormOpenFromSourceControl : OKCancelDialogForm
    {
        #region Private Members      

        /// <summary>
        /// Root tree built by RefreshView; bitmapButton1_Click compares TopFolder against its
        /// TopFolder so navigation cannot climb above the server root.
        /// </summary>
        private Project Project;
        /// <summary>
        /// Set while RefreshView rebuilds the tree, so handlers that check it return early instead
        /// of treating list and text changes made by the refresh as user choices.
        /// </summary>
        private bool _ModifiedByRefresh;
        /// <summary>
        /// The folder whose contents are currently listed; its children are added lazily by
        /// FillList as folders are visited.
        /// </summary>
        private VcItemFolder _TopFolder;

        #region Properties        

        #region ProjectServerPath
        /// <summary>
        /// Kept equal to the item name box text by textBoxItemName_TextChanged, so it follows every
        /// list selection, including the automatic first-item selection in FillList.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1033")]
        public string ProjectServerPath { get; set; }
        #endregion

        #region ProjectLocalPath
        /// <summary>
        /// Filled from the local path control or from the provider's local mapping of the clicked
        /// item; on OK it is extended with the project file name when it does not already name a
        /// project file.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1033")]
        public string ProjectLocalPath { get; set; }
        #endregion

        #region TopFolder
        private VcItemFolder TopFolder
        {
            get
            {
                return _TopFolder;
            }
            // The field must be assigned before FillList runs, because FillList reads TopFolder to
            // know which server path to query.
            set
            {
                // update the object
                _TopFolder = value;

                // update the textbox
                textBoxTopFolder.Text = _TopFolder.Name;

                // now fill the list
                FillList();
            }

        }
        #endregion

        #endregion //Properties

        #endregion

        #region Methods

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public FormOpenFromSourceControl()
        {
            // Handlers are attached before RefreshView, so events raised while the first listing
            // is built reach them; _ModifiedByRefresh makes most of them return.
            InitializeComponent();
            AttachHandlers();
            RefreshView();
        }

        #endregion

        private void AttachHandlers()
        {
            this.bitmapButton1.Click += new EventHandler(bitmapButton1_Click);
            this.listView.MouseClick += new MouseEventHandler(listView_MouseClick);
            this.listView.DoubleClick += new EventHandler(listView_DoubleClick);
            this.fileTextBoxAndButton.FilePathChanged += new EventHandler<EventArgs>(fileTextBoxAndButton_FilePathChanged);
            this.textBoxItemName.TextChanged += new EventHandler(textBoxItemName_TextChanged);

        }

        private void textBoxItemName_TextChanged(object sender, EventArgs e)
        {
            // Runs for programmatic text changes too, so ProjectServerPath always matches the
            // displayed server path.
            ProjectServerPath = textBoxItemName.Text;
        }

        private void fileTextBoxAndButton_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            ProjectLocalPath = fileTextBoxAndButton.FilePath.UncPath;
        }

        private void listView_DoubleClick(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }
            // The list allows only one selection, so index 0 is the double-clicked entry.
            VcItem item = (VcItem)listView.SelectedItems[0].Tag;
            // FillList adds a VcItemFolder for every listed item, so a cached child is found by
            // name for any entry in the current listing.
            var folder = (VcItemFolder)TopFolder.FindChildItem(item.Name);
            if (folder != null)
            {
                // Assigning TopFolder queries the server again and relists the contents of the
                // chosen child.
                TopFolder = folder;
            }
        }

        private void listView_MouseClick(object sender, MouseEventArgs e)
        {
            if (_ModifiedByRefresh || listView.SelectedItems.Count == 0)
            {
                return;
            }
            // Setting this text raises TextChanged, which copies the path into ProjectServerPath.
            this.textBoxItemName.Text = ((VcItem)listView.SelectedItems[0].Tag).ItemServerPath;

            // figure out what to do with the drop down
            string path = ProjectController.Instance.VcProvider.GetLocalPath(((VcItem)listView.SelectedItems[0].Tag).ItemServerPath);
            // When the provider has no local mapping for the item, the local path control keeps
            // its previous value.
            if (!string.IsNullOrEmpty(path))
            {
                var fp = new FilePath();
                fp.SetPath(path, true);
                fileTextBoxAndButton.FilePath = fp;
                // The stored local path is read back from the control in its UNC form.
                ProjectLocalPath = fileTextBoxAndButton.FilePath.UncPath;
            }
        }

        private void bitmapButton1_Click(object sender, EventArgs e)
        {
            // The root built by RefreshView is the top limit; a folder with a null Parent also
            // stops navigation.
            if (_ModifiedByRefresh || TopFolder == Project.TopFolder)
            {
                return;
            }
            else if (TopFolder.Parent != null)
            {
                // FillList requeries the parent, and its FindChildItem check keeps the children
                // already cached there from being added twice.
                TopFolder = (VcItemFolder)TopFolder.Parent;
            }
        }

        /// <summary>
        /// Setting DialogResult to None keeps the dialog open after a validation message, so the
        /// user can correct the input without losing it.
        /// </summary>
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // validate the project file path
            if (ProjectServerPath.GetFileType() != FileTypes.VcProject)
            {
                InfoBox.ShowValidation(Localizable.Messages.PleaseSelectAValidProjectFile.Text);
                DialogResult = DialogResult.None;
                return;
            }

            // validate the local path
            if (string.IsNullOrEmpty(ProjectLocalPath))
            {
                InfoBox.ShowValidation(Localizable.Messages.PleaseProvideAValidLocalPath.Text);
                DialogResult = DialogResult.None;
                return;
            }
            if (ProjectLocalPath.GetFileType() != FileTypes.VcProject)
            {
                // A directory such as C:\Work is combined with the file name taken from the server
                // path, so the result names the project file inside that directory.
                ProjectLocalPath = FilePath.Combine(ProjectLocalPath, FilePath.GetFileName(ProjectServerPath));
            }

            // Reached only when the server path is a project file and a local path is present.
            base.bitmapButtonOK_Click(sender, e);
        }

        ///<summary>
        /// RefreshView will clear the list and write the project names.
        ///</summary>
        private void RefreshView()
        {
            try
            {

                _ModifiedByRefresh = true;
                // rebuild the project tree
                var treeview = new Project();
                // New root folder; its server path is set after the projects are added.
                treeview.TopFolder = new VcItemFolder();

                // set the project path and persist it
                treeview.Name = ProjectController.Instance.VcProvider.ConnectInfo.Server + "/" + ProjectController.Instance.VcProvider.ConnectInfo.Path;

                // get the projects from the server
                var projects = ProjectController.Instance.VcProvider.GetProjects();

                // Each server project becomes a child folder carrying its server item path, so
                // double-clicking a project can list its contents.
                foreach (var vcProject in projects)
                {
                    var f = new VcItemFolder { Name = vcProject.Name, ServerPath = vcProject.ServerItem };
                    treeview.TopFolder.AddMember(f);
                }
                // The root gets the connection name and "$/" as its server path, so FillList
                // queries the server root instead of returning at the null-path check.
                treeview.TopFolder.Name = treeview.Name;
                ((VcItemFolder)treeview.TopFolder).ServerPath = "$/";
                // set the new tree
                Project = treeview;

                // start at the top node
                TopFolder = (VcItemFolder)treeview.TopFolder;
                // Cleared only after TopFolder has been set and the first listing is complete.
                _ModifiedByRefresh = false;
            }
            catch (Selmerel.Core.Versioning.VcException fe)
            {
                InfoBox.ShowError(this, fe);
            }

        }

        ///<summary>
        /// Fills the ListView with the contents of the TopFolder(VcItemFolder), which
        /// contains the ServerPath to use to get the items.
        ///</summary>
        private void FillList()
        {
            // The list is emptied first, so a folder without a server path ends up showing
            // nothing.
            var node = TopFolder;
            listView.Items.Clear();
            if (node.ServerPath == null)
            {
                return;
            }

            listView.LargeImageList = ProjectIconManager.Instance.ImageList;
            listView.UseCompatibleStateImageBehavior = false;
            try
            {
                VcItem[] items = ProjectController.Instance.VcProvider.GetItems(new string[] {node.ServerPath}, false);
                foreach (VcItem item in items)
                {
                    // The query result includes the queried folder itself, which is not listed as
                    // its own child.
                    if (item.ItemServerPath == node.ServerPath)
                    {
                        continue; // skip the folder itself
                    }
                    // get the image key for the item
                    string key;
                    if (item.ItemType == ProjectItemType.Folder)
                    {
                        key = ProjectIconManager.Instance.GetFolderImageKey(false);
                    }
                    else
                    {
                        key = ProjectIconManager.Instance.GetImageKey(item.Name);
                    }

                    // Column order is name, action, user, latest as Yes or No, and date.
                    string[] cols =
                    {
                        item.Name, 
                        item.VcAction.ToString(), 
                        item.User,
                        item.Latest ? "Yes" : "No", 
                        item.Date.ToString()
                    };
                    var lviItem = new ListViewItem(cols, key)
                        {
                            Tag = item
                        };

                    // create a folder object for the Folder and add it
                    var folder = new VcItemFolder { Name = item.Name, ServerPath = item.ItemServerPath };
                    // Checking by name stops revisits, and the projects already added by
                    // RefreshView, from creating duplicate children.
                    if (node.FindChildItem(item.Name) == null)
                    {
                        node.AddMember(folder);
                    }
                    listView.Items.Add(lviItem);
                }

                // The first entry is selected and its path is shown, which sets ProjectServerPath
                // through TextChanged; the local path is not looked up, because that only happens
                // in the mouse click handler.
                if (listView.Items.Count > 0)
                {
                    listView.Items[0].Selected = true;
                    this.textBoxItemName.Text = (((VcItem)listView.Items[0].Tag)).ItemServerPath;
                }
            }
            catch (Selmerel.Core.Versioning.VcException fe)
            {
                InfoBox.ShowError(fe);
            }

        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.fileTextBoxAndButton = new Selmerel.WindowsControls.FileTextBoxAndButton();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxItemName = new System.Windows.Forms.TextBox();
            this.listView = new System.Windows.Forms.ListView();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxTopFolder = new System.Windows.Forms.TextBox();
            this.bitmapButton1 = new Selmerel.WindowsControls.BitmapButton();
            this.panelBody.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.bitmapButton1);
            this.panelBody.Controls.Add(this.textBoxTopFolder);
            this.panelBody.Controls.Add(this.label3);
            this.panelBody.Controls.Add(this.listView);
            this.panelBody.Controls.Add(this.textBoxItemName);
            this.panelBody.Controls.Add(this.label2);
            this.panelBody.Controls.Add(this.groupBox1);
            this.panelBody.Margin = new System.Windows.Forms.Padding(5);
            this.panelBody.Size = new System.Drawing.Size(711, 552);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Window;
            this.groupBox1.Controls.Add(this.fileTextBoxAndButton);
            this.helpProvider.SetHelpKeyword(this.groupBox1, "98CAB39B-5EFA-11d3-B0D9-00C04F68964E");
            this.helpProvider.SetHelpNavigator(this.groupBox1, System.Windows.Forms.HelpNavigator.Topic);
            this.groupBox1.Location = new System.Drawing.Point(16, 415);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.helpProvider.SetShowHelp(this.groupBox1, true);
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(679, 124);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Destination";
            // 
            // fileTextBoxAndButton
            // 
            this.fileTextBoxAndButton.AllowSkinning = true;
            this.fileTextBoxAndButton.ApplyControlFormatting = false;
            this.fileTextBoxAndButton.BackColor = System.Drawing.SystemColors.Window;
            this.fileTextBoxAndButton.DirectoryDefaultTag = "GeneralDirectory";
            this.fileTextBoxAndButton.FilePathLabelText = "Local Path:   ";
            this.fileTextBoxAndButton.FileTypes = Selmerel.Core.FileTypes.Directory;
            this.fileTextBoxAndButton.FileUsage = Selmerel.Core.FileUsage.Read;
            this.fileTextBoxAndButton.IsDirectory = true;
            this.fileTextBoxAndButton.Location = new System.Drawing.Point(23, 44);
            this.fileTextBoxAndButton.Margin = new System.Windows.Forms.Padding(5);
            this.fileTextBoxAndButton.Name = "fileTextBoxAndButton";
            this.fileTextBoxAndButton.Size = new System.Drawing.Size(639, 52);
            this.fileTextBoxAndButton.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.helpProvider.SetHelpKeyword(this.label2, "98CAB39B-5EFA-11d3-B0D9-00C04F68964E");
            this.helpProvider.SetHelpNavigator(this.label2, System.Windows.Forms.HelpNavigator.Topic);
            this.label2.Location = new System.Drawing.Point(26, 372);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.helpProvider.SetShowHelp(this.label2, true);
            this.label2.Size = new System.Drawing.Size(113, 21);
            this.label2.TabIndex = 1;
            this.label2.Text = "Item Name:";
            // 
            // textBoxItemName
            // 
            this.textBoxItemName.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxItemName.Enabled = false;
            this.textBoxItemName.Location = new System.Drawing.Point(147, 369);
            this.textBoxItemName.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxItemName.Name = "textBoxItemName";
            this.textBoxItemName.ReadOnly = true;
            this.textBoxItemName.Size = new System.Drawing.Size(479, 22);
            this.textBoxItemName.TabIndex = 2;
            // 
            // listView
            // 
            this.listView.BackColor = System.Drawing.SystemColors.Window;
            this.listView.Location = new System.Drawing.Point(17, 71);
            this.listView.Margin = new System.Windows.Forms.Padding(4);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(676, 274);
            this.listView.TabIndex = 3;
            this.listView.UseCompatibleStateImageBehavior = false;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.SystemColors.Window;
            this.helpProvider.SetHelpKeyword(this.label3, "98CAB39B-5EFA-11d3-B0D9-00C04F68964E");
            this.helpProvider.SetHelpNavigator(this.label3, System.Windows.Forms.HelpNavigator.Topic);
            this.label3.Location = new System.Drawing.Point(26, 25);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.helpProvider.SetShowHelp(this.label3, true);
            this.label3.Size = new System.Drawing.Size(89, 21);
            this.label3.TabIndex = 4;
            this.label3.Text = "Look in:";
            // 
            // textBoxTopFolder
            // 
            this.textBoxTopFolder.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxTopFolder.Enabled = false;
            this.textBoxTopFolder.Location = new System.Drawing.Point(133, 22);
            this.textBoxTopFolder.Margin = new System.Windows.Forms.Padding(4);
            this.textBoxTopFolder.Name = "textBoxTopFolder";
            this.textBoxTopFolder.ReadOnly = true;
            this.textBoxTopFolder.Size = new System.Drawing.Size(493, 22);
            this.textBoxTopFolder.TabIndex = 5;
            // 
            // bitmapButton1
            // 
            this.bitmapButton1.BackColor = System.Drawing.SystemColors.Window;
            this.bitmapButton1.DisabledImage = "Up";
            this.bitmapButton1.Image = "Up";
            this.bitmapButton1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bitmapButton1.Location = new System.Drawing.Point(636, 21);
            this.bitmapButton1.Margin = new System.Windows.Forms.Padding(4);
            this.bitmapButton1.Name = "bitmapButton1";
            this.bitmapButton1.Size = new System.Drawing.Size(59, 28);
            this.bitmapButton1.TabIndex = 27;
            this.bitmapButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.bitmapButton1.UseVisualStyleBackColor = false;
            // 
            // FormOpenFromSourceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.ClientSize = new System.Drawing.Size(711, 580);
            this.helpProvider.SetHelpKeyword(this, "891E3424-EFCD-11D5-81A0-00B0D0183A23");
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            this.Name = "FormOpenFromSourceControl";
            this.ShowCancel = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Open Project from Source Control";
            this.panelBody.ResumeLayout(false);
            this.panelBody.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion //Windows Form Designer generated code

        #region Localization

        ///<summary>
        /// Localize all strings in this form.
        ///</summary>
        protected override void LocalizeStrings()
        {
            // Replaces the designer's literal texts with localized ones for the same controls.
            base.LocalizeStrings();

            this.groupBox1.Text = Localizable.Controls.FormOpenFromSourceControl_groupBox1_Text;
            this.fileTextBoxAndButton.DirectoryDefaultTag = Localizable.Controls.FormOpenFromSourceControl_fileTextBoxAndButton_DirectoryDefaultTag;
            this.fileTextBoxAndButton.FilePathLabelText = Localizable.Controls.FormOpenFromSourceControl_fileTextBoxAndButton_FilePathLabelText;
            this.label2.Text = Localizable.Controls.FormOpenFromSourceControl_label2_Text;
            this.label3.Text = Localizable.Controls.FormOpenFromSourceControl_label3_Text;
            this.Text = Localizable.Controls.FormOpenFromSourceControl_Text;

        }
        #endregion

        #endregion

        /// <summary>
        /// The "Up" button that AttachHandlers wires to bitmapButton1_Click.
        /// </summary>
        protected Selmerel.WindowsControls.BitmapButton bitmapButton1;
        private Selmerel.WindowsControls.FileTextBoxAndButton fileTextBoxAndButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.TextBox textBoxItemName;
        private System.Windows.Forms.TextBox textBoxTopFolder;
    }
}
