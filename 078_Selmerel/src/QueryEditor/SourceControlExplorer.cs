/*
 * A Windows Forms control that browses a version-control repository, with a folder tree on the
 * left, a details list of the selected folder's items on the right and a toolbar above both.
 * Selecting a folder node in the tree sets the current folder. That fetches the folder's own item
 * and rebuilds the list from the provider's items under its server path. Clicking a row makes that
 * row's item current, and a right click also opens a context menu. Double-clicking a folder row
 * moves the tree and the list into that folder. A timer keeps the toolbar's enabled state
 * refreshed until Clean detaches it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using QuaneniaSoftware.Drawing;
using QuaneniaSoftware.UIStudio.Bar;
using QuaneniaSoftware.UIStudio.NavigationBar;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Versioning;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.Core.Versioning;


namespace Selmerel.QueryEditor
{
    public class SourceControlExplorer : BaseUserControl, ICleanable
    {
        private const string _Image = "Image";
        /// <summary>
        /// Column captions, added in this order by BuildGrid. RefreshGrid fills each row's subitems
        /// in the same order, so adding or moving a column means changing both.
        /// </summary>
        private const string _Name = "Name";
        private const string _PendingChange = "Pending Change";
        private const string _User = "User";
        private const string _Latest = "Latest";
        private const string _LastLogin = "Last Login";
        /// <summary>
        /// Set either from the selected folder's own entry or from the last clicked list row, so it
        /// can describe a folder or a file.
        /// </summary>
        private VcItem _CurrentItem;
        private VcFolderNode _CurrentProjectItemFolder;

        private IContainer components;
        private Panel panelTop;
        private SelmerelToolbar selmerelToolbar;
        private Panel panelSourceLocation;
        private SplitContainer splitContainer1;
        private SelmerelNavigationBarPanel navigationBarPanel;
        private Label labelSourceLocation;
        private SelmerelNavigationBarPanel navigationBarPanel1;
        private Label serverInfo;
        private VcTree vcTree;
        private ListView listView;

        /// <summary>
        /// InitializeComponent must run first, because CreateView and AddEventHandlers use the
        /// controls it creates.
        /// </summary>
        public SourceControlExplorer()
        {
            AllowSkinning = false;
            InitializeComponent();
            CreateView();
            AddEventHandlers();
        }

        internal VcTree Tree => vcTree;

        private VcFolderNode CurrentProjectItemFolder
        {
            get
            {
                return _CurrentProjectItemFolder;
            }
            set
            {
                _CurrentProjectItemFolder = value;

                // A folder without a server path leaves _CurrentItem as it was. ToArray()[0]
                // throws IndexOutOfRangeException if the provider returns no items for the path.
                if (value.VcFolder?.ServerPath != null)
                {
                    _CurrentItem = ProjectController.Instance.VcProvider.GetItems(new[] {value.VcFolder.ServerPath}, true).ToArray()[0];
                }
                RefreshGrid();
            }
        }

        /// <summary>
        /// Reads through CurrentItem, so it only works after a folder selection or a row click has
        /// set an item.
        /// </summary>
        public string CurrentPath
        {
            get
            {
                return CurrentItem.ItemLocalPath;
            }
        }

        public VcItem CurrentItem
        {
            get { return _CurrentItem; }
        }

        public VcItemFolder VcItemFolder
        {
            get
            {
                if (CurrentProjectItemFolder == null)
                    return null;

                return CurrentProjectItemFolder.VcFolder;
            }
        }

        /// <summary>
        /// Stops the timer and detaches the tick handler attached in AddEventHandlers, so toolbar
        /// refreshes for this control end.
        /// </summary>
        public void Clean()
        {
            Timer.Stop();
            Timer.Tick -= new EventHandler(Timer_Tick);
        }

        private void AddEventHandlers()
        {
            vcTree.AfterSelect += new TreeViewEventHandler(vcTree_AfterSelect);
            listView.MouseClick += new MouseEventHandler(listView_MouseClick);
            listView.MouseDoubleClick += new MouseEventHandler(listView_MouseDoubleClick);
            Timer.Tick += new EventHandler(Timer_Tick);
        }

        /// <summary>
        /// Polling on each tick keeps the toolbar's command links in step without calls after every
        /// selection change.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
        }

        /// <summary>
        /// The list and both labels are cleared before the path check, so a folder with no server
        /// path shows an empty list and blank labels.
        /// </summary>
        private void RefreshGrid()
        {
            var folder = CurrentProjectItemFolder.VcFolder;
            listView.Items.Clear();
            navigationBarPanel1.Text = string.Empty;
            serverInfo.Text = string.Empty;

            if (folder.ServerPath == null)
            {
                return;
            }

            var localPath = ProjectController.Instance.VcProvider.GetLocalPath(folder.ServerPath);
            // A null or empty local path shows "Not mapped" after the localized prefix instead of
            // a blank value.
            navigationBarPanel1.Text = Localizable.Strings.LocalPath + (string.IsNullOrEmpty(localPath) ? "Not mapped" : localPath);
            serverInfo.Text = folder.ServerPath;
            listView.SmallImageList = ProjectIconManager.Instance.ImageList;
            listView.StateImageList = ProjectIconManager.Instance.StateImageList;
            listView.UseCompatibleStateImageBehavior = false;

            try
            {
                // The result includes the folder itself, which the check below skips so that only
                // its children get rows.
                foreach (var item in ProjectController.Instance.VcProvider.GetItems(new[] { folder.ServerPath }, false))
                {
                    if (item.ItemServerPath == folder.ServerPath)
                        continue;

                    // Folders get the generic folder image, and other items get an image key
                    // chosen from their name.
                    var image = item.ItemType == ProjectItemType.Folder ? ProjectIconManager.Instance.GetFolderImageKey(false) : ProjectIconManager.Instance.GetImageKey(item.Name);

                    // Subitems follow the column order: Name, pending change, user, latest, date.
                    // Tag keeps the VcItem for the click handlers.
                    var vcItem = new ListViewItem(new[] {item.Name, item.VcAction.ToString(), item.User, item.Latest ? "Yes" : "No", item.Date.ToString()}, image)
                    {
                        StateImageIndex = ProjectIconManager.Instance.GetVcImageIndex(item.VcAction),
                        Tag = item
                    };
                    listView.Items.Add(vcItem);
                }
            }
            catch (VcException ex)
            {
                // If the provider throws partway through the loop, the error is shown and the rows
                // added so far stay in the list.
                InfoBox.ShowError(ex);
            }
        }

        internal void RefreshIcons()
        {
            RefreshGrid();
        }

        private void vcTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Nodes that are not folder nodes do not change the current folder.
            if (e.Node is VcFolderNode)
            {
                CurrentProjectItemFolder = e.Node as VcFolderNode;
            }
        }

        /// <summary>
        /// The toolbar and columns are built before the timer starts polling and before the tree is
        /// loaded.
        /// </summary>
        private void CreateView()
        {
            BuildToolbar();
            BuildGrid();
            Timer.Start();
            RefreshTree();
        }

        public void RefreshTree()
        {
            vcTree.RefreshView();
        }

        private void listView_MouseClick(object sender, MouseEventArgs e)
        {
            if (listView.SelectedItems.Count == 0)
            {
                return;
            }

            // The current item is updated on any click, before the right-click check, so the popup
            // menu opens after the clicked row is already current.
            _CurrentItem = (VcItem)listView.SelectedItems[0].Tag;

            if (e.Button == MouseButtons.Right && e.Clicks == 1)
            {
                var menu = GetPopupMenu();

                // BuildScListViewMenu may return null, and then no menu is shown.
                menu?.Show(this);
            }
        }

        private void listView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listView.SelectedItems.Count == 0)
            {
                return;
            }

            // Matches by the row's text, which is the item's Name from the first column. Rows with
            // no matching node, or with a node that is not a folder, do nothing.
            var node = CurrentProjectItemFolder.FindNode(listView.SelectedItems[0].Text);

            if (node != null && node is VcFolderNode vcFolderNode)
            {
                Tree.SelectedNode = node;
                CurrentProjectItemFolder = vcFolderNode;
                RefreshIcons();
            }
        }

        private PopupMenuBase GetPopupMenu()
        {
            ProjectMenuBuilder pm = new ProjectMenuBuilder();

            return pm.BuildScListViewMenu();
        }

        private void BuildGrid()
        {
            // Clearing first keeps repeated calls from adding duplicate columns.
            listView.Columns.Clear();
            listView.Columns.Add(_Name, 200);
            listView.Columns.Add(_PendingChange, 100);
            listView.Columns.Add(_User, 100);
            listView.Columns.Add(_Latest, 80);
            listView.Columns.Add(_LastLogin, 150);
        }

        private void BuildToolbar()
        {
            var builder = new ProjectMenuBuilder();
            var barmanager = new BarManager();
            // The toolbar gets its BarManager before the builder adds command links through that
            // same manager.
            selmerelToolbar.BarManager = barmanager;

            builder.BuildSourceControlToolbar(selmerelToolbar.CommandLinks, barmanager);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // These localized strings replace the designer texts. navigationBarPanel1's text is
            // replaced again by RefreshGrid once a folder is shown.
            selmerelToolbar.Text = Localizable.Controls.SourceControlExplorer_selmerelToolbar_Text;
            labelSourceLocation.Text = Localizable.Controls.SourceControlExplorer_labelSourceLocation_Text;
            navigationBarPanel.Text = Localizable.Controls.SourceControlExplorer_navigationBarPanel_Text;
            vcTree.PathSeparator = Localizable.Controls.SourceControlExplorer_vcTree_PathSeparator;
            navigationBarPanel1.Text = Localizable.Controls.SourceControlExplorer_navigationBarPanel1_Text;
        }

        protected override void Dispose(bool disposing)
        {
            // components holds designer-created non-control resources; the child controls are
            // disposed by the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a top panel holding the toolbar and the source-location row, then a
        /// split container with the tree on the left and the list on the right. Both navigation
        /// panels share one renderer.
        /// </summary>
        private void InitializeComponent()
        {
            NewMetroLightBarRenderer newMetroLightBarRenderer1 = new NewMetroLightBarRenderer();
            MetroLightNavigationBarRenderer metroLightNavigationBarRenderer1 = new MetroLightNavigationBarRenderer();
            this.panelTop = new Panel();
            this.selmerelToolbar = new SelmerelToolbar();
            this.panelSourceLocation = new Panel();
            this.serverInfo = new Label();
            this.labelSourceLocation = new Label();
            this.splitContainer1 = new SplitContainer();
            this.navigationBarPanel = new SelmerelNavigationBarPanel();
            this.vcTree = new VcTree();
            this.navigationBarPanel1 = new SelmerelNavigationBarPanel();
            this.listView = new ListView();
            this.panelTop.SuspendLayout();
            this.panelSourceLocation.SuspendLayout();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize)(this.navigationBarPanel)).BeginInit();
            this.navigationBarPanel.SuspendLayout();
            ((ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
            this.navigationBarPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.selmerelToolbar);
            this.panelTop.Controls.Add(this.panelSourceLocation);
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Location = new Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new Size(940, 70);
            this.panelTop.TabIndex = 0;
            // 
            // selmerelToolbar
            // 
            this.selmerelToolbar.Dock = DockStyle.Top;
            this.selmerelToolbar.Location = new Point(0, 0);
            this.selmerelToolbar.Name = "selmerelToolbar";
            newMetroLightBarRenderer1.BarDefaultFont = new Font("Segoe UI", 9F);
            newMetroLightBarRenderer1.DecorationDarkColor = Color.FromArgb(213, 218, 223);
            newMetroLightBarRenderer1.DecorationLightColor = Color.FromArgb(244, 247, 249);
            newMetroLightBarRenderer1.DockableToolBarDockedPadding = new QuaneniaSoftware.Drawing.Padding(5);
            newMetroLightBarRenderer1.DockableToolBarFloatingPadding = new QuaneniaSoftware.Drawing.Padding(5);
            newMetroLightBarRenderer1.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.Drawing.Padding(5);
            newMetroLightBarRenderer1.DockAreaBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.MenuDefaultBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.MenuDefaultBorder = new SimpleBorder(SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkCheckedBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkCheckedBorder = new SimpleBorder(SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotBorder = new SimpleBorder(SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBorder = new SimpleBorder(SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.MenuDefaultImageColumnBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.MenuDefaultLabelLinkBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBorder = new SimpleBorder(SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotBorder = new SimpleBorder(SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBorder = new SimpleBorder(SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBorder = new SimpleBorder(SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingBackColor = Color.FromArgb(225, 234, 240);
            newMetroLightBarRenderer1.ToolBarDefaultFloatingBorder = new SimpleBorder((SimpleBorderStyle)3, Color.FromArgb(213, 218, 223));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultFloatingTitleBarFont = new Font("Segoe UI", 9F);
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonHotBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.ToolBarDefaultOptionsButtonPressedBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(206, 236, 250));
            newMetroLightBarRenderer1.ToolBarImageMargin = 5;
            this.selmerelToolbar.Renderer = newMetroLightBarRenderer1;
            this.selmerelToolbar.Size = new Size(940, 30);
            this.selmerelToolbar.TabIndex = 0;
            this.selmerelToolbar.Text = "toolBar";
            // 
            // panelSourceLocation
            // 
            this.panelSourceLocation.Controls.Add(this.serverInfo);
            this.panelSourceLocation.Controls.Add(this.labelSourceLocation);
            this.panelSourceLocation.Dock = DockStyle.Bottom;
            this.panelSourceLocation.Location = new Point(0, 44);
            this.panelSourceLocation.Name = "panelSourceLocation";
            this.panelSourceLocation.Size = new Size(940, 26);
            this.panelSourceLocation.TabIndex = 0;
            // 
            // serverInfo
            // 
            this.serverInfo.Location = new Point(109, 6);
            this.serverInfo.Name = "serverInfo";
            this.serverInfo.Size = new Size(693, 23);
            this.serverInfo.TabIndex = 1;
            // 
            // labelSourceLocation
            // 
            this.labelSourceLocation.AutoSize = true;
            this.labelSourceLocation.Location = new Point(4, 6);
            this.labelSourceLocation.Name = "labelSourceLocation";
            this.labelSourceLocation.Size = new Size(88, 13);
            this.labelSourceLocation.TabIndex = 0;
            this.labelSourceLocation.Text = "Source Location:";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 70);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.navigationBarPanel);
            this.splitContainer1.Panel2.Controls.Add(this.navigationBarPanel1);
            this.splitContainer1.Size = new Size(940, 592);
            this.splitContainer1.SplitterDistance = 313;
            this.splitContainer1.TabIndex = 1;
            // 
            // navigationBarPanel
            // 
            this.navigationBarPanel.BackColor = SystemColors.Window;
            this.navigationBarPanel.Controls.Add(this.vcTree);
            this.navigationBarPanel.Dock = DockStyle.Fill;
            this.navigationBarPanel.Location = new Point(0, 0);
            this.navigationBarPanel.Name = "navigationBarPanel";
            metroLightNavigationBarRenderer1.NavigationBarBorder = new SimpleBorder(SimpleBorderStyle.Solid, Color.FromArgb(213, 218, 223));
            metroLightNavigationBarRenderer1.NavigationBarHeaderBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarHeaderFont = new Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer1.NavigationBarHeaderPadding = 7;
            metroLightNavigationBarRenderer1.NavigationBarPanelBackgroundFill = new SolidColorBackgroundFill(Color.White);
            metroLightNavigationBarRenderer1.NavigationBarSplitterBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarSplitterDecorationBackBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarSplitterDecorationForeBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(225, 234, 240));
            metroLightNavigationBarRenderer1.NavigationBarSubHeaderBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            metroLightNavigationBarRenderer1.NavigationBarSubHeaderFont = new Font("Segoe UI", 9F);
            metroLightNavigationBarRenderer1.NavigationPaneDefaultBackgroundFill = new SolidColorBackgroundFill(Color.White);
            metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonBackgroundFill = new SolidColorBackgroundFill(Color.FromArgb(244, 247, 249));
            metroLightNavigationBarRenderer1.NavigationPaneDefaultButtonFont = new Font("Segoe UI", 9F);
            this.navigationBarPanel.Renderer = metroLightNavigationBarRenderer1;
            this.navigationBarPanel.Size = new Size(313, 592);
            this.navigationBarPanel.Style = (NavigationBarPanelStyle)2;
            this.navigationBarPanel.TabIndex = 8;
            this.navigationBarPanel.Text = "Folders";
            // 
            // vcTree
            // 
            this.vcTree.BorderStyle = BorderStyle.None;
            this.vcTree.Dock = DockStyle.Fill;
            this.vcTree.ForeColor = Color.Purple;
            this.vcTree.HidePopup = false;
            this.vcTree.HideSelection = false;
            this.vcTree.Location = new Point(0, 21);
            this.vcTree.MultiSelect = false;
            this.vcTree.Name = "vcTree";
            this.vcTree.PathSeparator = "/";
            this.vcTree.Project = null;
            this.vcTree.SelectionBackColor = SystemColors.Highlight;
            this.vcTree.ShowCheckBoxes = false;
            this.vcTree.ShowNodeToolTips = true;
            this.vcTree.Size = new Size(313, 571);
            this.vcTree.Sorted = true;
            this.vcTree.TabIndex = 0;
            // 
            // navigationBarPanel1
            // 
            this.navigationBarPanel1.BackColor = SystemColors.Window;
            this.navigationBarPanel1.Controls.Add(this.listView);
            this.navigationBarPanel1.Dock = DockStyle.Fill;
            this.navigationBarPanel1.Location = new Point(0, 0);
            this.navigationBarPanel1.Name = "navigationBarPanel1";
            this.navigationBarPanel1.Renderer = metroLightNavigationBarRenderer1;
            this.navigationBarPanel1.Size = new Size(623, 592);
            this.navigationBarPanel1.Style = (NavigationBarPanelStyle)2;
            this.navigationBarPanel1.TabIndex = 9;
            this.navigationBarPanel1.Text = "Local Path : ";
            // 
            // listView
            // 
            this.listView.Dock = DockStyle.Fill;
            this.listView.FullRowSelect = true;
            this.listView.HideSelection = false;
            this.listView.Location = new Point(0, 21);
            this.listView.MultiSelect = false;
            this.listView.Name = "listView";
            this.listView.Size = new Size(623, 571);
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = View.Details;
            // 
            // SourceControlExplorer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panelTop);
            this.Name = "SourceControlExplorer";
            this.Size = new Size(940, 662);
            this.panelTop.ResumeLayout(false);
            this.panelSourceLocation.ResumeLayout(false);
            this.panelSourceLocation.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize)(this.navigationBarPanel)).EndInit();
            this.navigationBarPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.navigationBarPanel1)).EndInit();
            this.navigationBarPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
