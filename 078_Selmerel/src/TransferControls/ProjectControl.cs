/*
 * Hosts the project tree in a dockable panel with a command toolbar, a search box and a thin
 * progress bar stacked above it. Toolbar commands are pointed at the tree so they act on it.
 * Typing in the search box starts the bar's marquee. After the search box's delayed text change,
 * the tree is filtered by the text, or restored to its normal state when the text is empty, and
 * the marquee then stops.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    public class ProjectControl : BaseDockableControlWithBanner
    {
        private IContainer components;
        private ProjectTree projectTree;
        private SelmerelToolbar toolBar;
        private SearchTextBox searchTextBox;
        private ProgressBar progressBar1;

        /// <summary>
        /// InitializeComponent has to run first, because SetupToolbar and the event hookups use the
        /// controls it creates.
        /// </summary>
        public ProjectControl()
        {
            InitializeComponent();
            Visible = true;
            SetupToolbar();
            searchTextBox.DelayedTextChanged += searchTextBox_DelayedTextChanged;
            searchTextBox.StartTyping += searchTextBox_StartTyping;
        }

        internal ProjectTree ProjectTree
        {
            get { return projectTree; }
        }

        private ProjectController Controller
        {
            get { return ProjectController.Instance; }
        }

        public Project Project
        {
            get { return ProjectController.Instance.Project; }
        }

        public void ClearSearch()
        {
            searchTextBox.Clear();
        }

        /// <summary>
        /// Fills the toolbar from ProjectMenuBuilder and then registers it with the IDE bar
        /// manager. Every toolbar-button command found among its command links gets the tree as its
        /// context control.
        /// </summary>
        private void SetupToolbar()
        {
            IdeManager bm = IdeManager.Instance;

            ProjectMenuBuilder builder = new ProjectMenuBuilder();
            builder.BuildExplorerToolbar(toolBar);
            toolBar.BarManager = bm.BarManager;

            foreach (var bcl in bm.GetDeepCommandLinkList(toolBar.CommandLinks))
            {
                // Links whose core is another type, or whose Command is null, are left unchanged.
                if (bcl.CommandCore is ToolBarButtonCommand && ((ToolBarButtonCommand)bcl.CommandCore).Command != null)
                {
                    ((ToolBarButtonCommand)bcl.CommandCore).Command.ContextControl = projectTree;
                }
            }

            bm.ToolBars.Add(toolBar);
        }

        /// <summary>
        /// A non-empty keyword filters the tree asynchronously. An empty one refreshes the existing
        /// tree state, and the code calls Invoke when it is off the UI thread.
        /// </summary>
        private async void searchTextBox_DelayedTextChanged(object sender, EventArgs e)
        {
            ProjectTree.FilterKeyword = searchTextBox.Text;

            if (!string.IsNullOrEmpty(ProjectTree.FilterKeyword))
            {
                await ProjectTree.FilterTreeAsync(ProjectTree.FilterKeyword);
            }
            else
            {
                if (this.InvokeRequired)
                {
                    this.Invoke((MethodInvoker)projectTree.RefreshExistingTreeState);
                }
                else
                {
                    projectTree.RefreshExistingTreeState();
                }

            }

            // Both branches end here, which stops the marquee that StartTyping began.
            progressBar1.Style = ProgressBarStyle.Continuous;
            progressBar1.MarqueeAnimationSpeed = 0;
        }

        private void searchTextBox_StartTyping(object sender, EventArgs e)
        {
            progressBar1.Style = ProgressBarStyle.Marquee;
            progressBar1.MarqueeAnimationSpeed = 10;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            toolBar.Text = Localizable.Controls.ProjectControl_toolBar_Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SetChildIndex call moves a control to index 0, so the final order is tree 0,
        /// progress bar 1, search box 2, toolbar 3. WinForms docks higher indexes first, so the
        /// toolbar sits on top, then the search box, then the 2-pixel bar, and the tree fills the
        /// rest.
        /// </summary>
        private void InitializeComponent()
        {
            QuaneniaSoftware.UIStudio.Bar.MetroLightBarRenderer metroLightBarRenderer1 = new QuaneniaSoftware.UIStudio.Bar.MetroLightBarRenderer();
            toolBar = new IDE.SelmerelToolbar();
            searchTextBox = new WindowsControls.SearchTextBox();
            projectTree = new ProjectTree();
            progressBar1 = new ProgressBar();
            SuspendLayout();
            //
            // toolBar
            // 
            toolBar.Dock = DockStyle.Top;
            toolBar.Location = new System.Drawing.Point(0, 0);
            toolBar.Name = "toolBar";
            metroLightBarRenderer1.BarDefaultFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightBarRenderer1.DecorationDarkColor = System.Drawing.Color.FromArgb(213, 218, 223);
            metroLightBarRenderer1.DecorationLightColor = System.Drawing.Color.FromArgb(244, 247, 249);
            metroLightBarRenderer1.DockableToolBarDockedPadding = new QuaneniaSoftware.Drawing.Padding(5);
            metroLightBarRenderer1.DockableToolBarFloatingPadding = new QuaneniaSoftware.Drawing.Padding(5);
            metroLightBarRenderer1.DockableToolBarFloatingTitleBarPadding = new QuaneniaSoftware.Drawing.Padding(5);
            metroLightBarRenderer1.DockAreaBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.MenuDefaultAddRemoveButtonsColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.MenuDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.MenuDefaultBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.MenuDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.MenuDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.MenuDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.MenuDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.MenuDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.MenuDefaultImageColumnBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.MenuDefaultLabelLinkBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkCheckedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkHotBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkHotPressedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultCommandLinkSelectedBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Solid, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.ToolBarDefaultFloatingBackColor = System.Drawing.Color.FromArgb(225, 234, 240);
            metroLightBarRenderer1.ToolBarDefaultFloatingBorder = new QuaneniaSoftware.Drawing.SimpleBorder(QuaneniaSoftware.Drawing.SimpleBorderStyle.Inset, System.Drawing.Color.FromArgb(213, 218, 223));
            metroLightBarRenderer1.ToolBarDefaultFloatingTitleBarBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultFloatingTitleBarFont = new System.Drawing.Font("Segoe UI", 9F);
            metroLightBarRenderer1.ToolBarDefaultOptionsButtonBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(244, 247, 249));
            metroLightBarRenderer1.ToolBarDefaultOptionsButtonHotBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.ToolBarDefaultOptionsButtonPressedBackgroundFill = new QuaneniaSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.Color.FromArgb(206, 236, 250));
            metroLightBarRenderer1.ToolBarImageMargin = 5;
            toolBar.Renderer = metroLightBarRenderer1;
            toolBar.Size = new System.Drawing.Size(244, 30);
            toolBar.TabIndex = 1;
            toolBar.Text = "toolBar1";
            // 
            // searchTextBox
            // 
            searchTextBox.ActiveFont = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            searchTextBox.BackColor = System.Drawing.SystemColors.InactiveBorder;
            searchTextBox.BorderStyle = BorderStyle.None;
            searchTextBox.Dock = DockStyle.Top;
            searchTextBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            searchTextBox.ForeColor = System.Drawing.SystemColors.GrayText;
            searchTextBox.InactiveFont = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            searchTextBox.IncreaseHeight = true;
            searchTextBox.Location = new System.Drawing.Point(0, 30);
            searchTextBox.MinimumSize = new System.Drawing.Size(153, 35);
            searchTextBox.MinimumWaitAfterLastKeystroke = 500;
            searchTextBox.Name = "searchTextBox";
            searchTextBox.Size = new System.Drawing.Size(244, 35);
            searchTextBox.TabIndex = 2;
            searchTextBox.TimerInterval = 200;
            // 
            // projectTree
            // 
            projectTree.AllowDrop = true;
            projectTree.BorderStyle = BorderStyle.None;
            projectTree.Dock = DockStyle.Fill;
            projectTree.FilterKeyword = null;
            projectTree.HideSelection = false;
            projectTree.Location = new System.Drawing.Point(0, 67);
            projectTree.MultiSelect = false;
            projectTree.Name = "projectTree";
            projectTree.PathSeparator = "/";
            projectTree.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            projectTree.ShowCheckBoxes = false;
            projectTree.ShowNodeToolTips = true;
            projectTree.Size = new System.Drawing.Size(244, 622);
            projectTree.Sorted = true;
            projectTree.TabIndex = 0;
            // 
            // progressBar1
            // 
            progressBar1.Dock = DockStyle.Top;
            progressBar1.Location = new System.Drawing.Point(0, 65);
            progressBar1.Margin = new Padding(2);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(244, 2);
            progressBar1.TabIndex = 3;
            // 
            // ProjectControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(projectTree);
            Controls.Add(progressBar1);
            Controls.Add(searchTextBox);
            Controls.Add(toolBar);
            Name = "ProjectControl";
            Size = new System.Drawing.Size(244, 689);
            Controls.SetChildIndex(toolBar, 0);
            Controls.SetChildIndex(searchTextBox, 0);
            Controls.SetChildIndex(progressBar1, 0);
            Controls.SetChildIndex(projectTree, 0);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
