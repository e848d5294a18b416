/*
 * Hosts a pending-changes view, which is a checkbox list plus a comment box, and a conflicts grid;
 * only one of them is visible at a time. The toolbar's commands call ShowConflicts, Checkin and
 * UndoPendingChanges, while the conflicts popup menu offers resolution commands. ShowConflicts
 * flips ShowingConflicts and reloads whichever view becomes visible from the VC provider for
 * CurrentPath. Checkin and UndoPendingChanges act on the checked list items, put report files
 * last, and always reload the list afterwards, which also empties the comment box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.Versioning;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Versioning;

namespace Selmerel.QueryEditor
{
    public partial class PendingChangesControl : BaseUserControl
    {
        /// <summary>
        /// Key under which the conflicts popup menu is stored in the IDE-wide bar manager, so all
        /// instances share a single menu.
        /// </summary>
        private const string _GridMenuName = "ConflictGridPopupMenu";

        /* Conflicts grid and its columns */
        protected SelmerelDataGridView gridViewConflicts;
        protected DataGridViewTextBoxColumn Type;
        protected DataGridViewTextBoxColumn Path;
        protected DataGridViewTextBoxColumn ConflictType;
        protected DataGridViewTextBoxColumn Description;
        protected DataGridViewTextBoxColumn NameCol;
        protected DataGridViewTextBoxColumn ColumnName;
        protected DataGridViewTextBoxColumn ColName;

        /// <summary>
        /// Set from the mouse event each time the conflicts popup menu is requested, before the
        /// menu is shown.
        /// </summary>
        internal System.Drawing.Point ClickLocation;

        public PendingChangesControl()
        {
            InitializeComponent();
            BuildGrids();
            BuildToolbar();
            gridViewConflicts.PopupMenuRequested += gridViewConflicts_PopupMenuRequested;

        }
        public string CurrentPath { get; set; }

        private IVcProvider Provider
        {
            // Read anew on each access and may be null; both refresh methods check for that before
            // querying.
            get { return ProjectController.Instance.VcProvider; }
        }

        public VcConflict CurrentlySelectedConflict
        {
            get
            {
                // Returns null when no row is selected, or when the first selected row's Tag is
                // not a VcConflict.
                if (this.gridViewConflicts.SelectedRows.Count == 0)
                    return null;
                return this.gridViewConflicts.SelectedRows[0].Tag as VcConflict;
            }
        }

        /// <summary>
        /// Toggled only by ShowConflicts here; it decides whether the conflicts grid or the
        /// pending-changes panel is visible.
        /// </summary>
        public bool ShowingConflicts { get; set; }

        #region [Initializers]

        /// <summary>
        /// Builds the conflicts grid hidden and adds it beside the designer controls.
        /// </summary>
        private void BuildGrids()
        {
            this.gridViewConflicts = new SelmerelDataGridView();
            this.ColName = new DataGridViewTextBoxColumn();
            this.Type = new DataGridViewTextBoxColumn();
            this.Path = new DataGridViewTextBoxColumn();
            this.ConflictType = new DataGridViewTextBoxColumn();
            this.Description = new DataGridViewTextBoxColumn();
            this.gridViewConflicts.AllowUserToAddRows = false;
            this.gridViewConflicts.AllowUserToDeleteRows = false;
            this.gridViewConflicts.AllowUserToResizeRows = false;
            this.gridViewConflicts.Dock = System.Windows.Forms.DockStyle.Fill;

            this.ColName.HeaderText = "Name";
            this.ColName.Name = "Name";
            this.Type.HeaderText = Localizable.Strings.Type;
            this.Type.Name = "Type";
            this.Path.HeaderText = Localizable.Strings.Path;
            this.Path.Name = "Path";
            this.ConflictType.HeaderText = Localizable.Strings.ConflictType;
            this.ConflictType.Name = "ConflictType";
            this.Description.HeaderText = Localizable.Strings.Description;
            this.Description.Name = "Description";

            this.gridViewConflicts.Columns.AddRange(new DataGridViewColumn[]
                {
                    ColName,
                    Type,
                    Path,
                    ConflictType,
                    Description
                });
            this.gridViewConflicts.Visible = false;
            this.Controls.Add(this.gridViewConflicts);

            // Each call moves a control to index 0, so the final order is grid, panel, toolbar.
            // WinForms docks from the highest index down, so the Top-docked toolbar takes its
            // strip first and the two Fill controls share the rest.
            this.Controls.SetChildIndex(this.selmerelToolbar, 0);
            this.Controls.SetChildIndex(this.panelViewAll, 0);
            this.Controls.SetChildIndex(this.gridViewConflicts, 0);

            // These columns line up with the three sub-item values (name, action, local path)
            // built in RefreshAllItems.
            this.listViewAllItems.Columns.Add("Name", 120);
            this.listViewAllItems.Columns.Add("Change", 50);
            this.listViewAllItems.Columns.Add("Folder", 300);
        }

        private void gridViewConflicts_PopupMenuRequested(object sender, MouseEventArgs e)
        {
            if (!IdeManager.Instance.BarManager.PopupMenus.Contains(_GridMenuName))
                BuildMenu();
            ClickLocation = e.Location;
            var menu = (PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[_GridMenuName];
            menu.Show(gridViewConflicts);
        }

        #endregion

        /// <summary>
        /// Rows are cleared before the early return, so a missing provider or an empty path leaves
        /// the grid empty rather than stale.
        /// </summary>
        public void RefreshGrid()
        {
            gridViewConflicts.Rows.Clear();

            /***Get Conflicts***/
            if (Provider == null || string.IsNullOrEmpty(CurrentPath)) return;

            var vcChanges = Provider.GetConflicts(new[] { CurrentPath }, true);
         

            /***Fill the Grid***/
            foreach (var conflict in vcChanges)
            {
                // Rows.Add() returns the new row's index; cells are addressed by column Name, so
                // their order in the code does not matter.
                var newRow = gridViewConflicts.Rows[gridViewConflicts.Rows.Add()];

                newRow.Cells[ColName.Name].Value = conflict.ItemLocalPath;
                newRow.Cells[Type.Name].Value = conflict.ItemType;
                // Shows the enum's description text instead of its raw name.
                newRow.Cells[this.ConflictType.Name].Value = EnumProcessor.GetDescription(typeof(Selmerel.Core.Versioning.ConflictType), conflict.ConflictType);
                newRow.Cells[Path.Name].Value = conflict.ItemServerPath;
                newRow.Cells[Description.Name].Value = conflict.Message;
                // CurrentlySelectedConflict reads this Tag back.
                newRow.Tag = conflict;
            }
        }

        public void RefreshAllItems()
        {
            listViewAllItems.Items.Clear();
            // Clearing the comment here also wipes it after every Checkin and UndoPendingChanges,
            // because both call this in finally.
            textBoxComments.Text = string.Empty;

            if (Provider == null || string.IsNullOrEmpty(CurrentPath)) return;

            var pendingChanges = Provider.GetPendingChanges(new[] { CurrentPath }, null, null);
            foreach (var change in pendingChanges)
            {
                // The pending change is stored in Tag; Checkin and UndoPendingChanges read its
                // ItemLocalPath from there.
                var lvi = new ListViewItem(new[] { change.Name, change.VcAction.ToString(), change.ItemLocalPath }) { Tag = change };
                listViewAllItems.Items.Add(lvi);
            }
        }

        /// <summary>
        /// Clones the grid's own popup links and then appends the five conflict-resolution
        /// commands; it runs once, when the named menu is not yet registered.
        /// </summary>
        private void BuildMenu()
        {
            var view = gridViewConflicts.GetPopupMenu();

            var menu = new PopupMenuBase(_GridMenuName, IdeManager.Instance);
            foreach (BarCommandLink commandLink in view.CommandLinks)
                menu.CommandLinks.Add(commandLink.Clone());

            var builder = new ToolBarBuilderBase();

            builder.AddPopupMenuLink(menu.CommandLinks, typeof(ProjectVcOverwriteLocalItem), true);
            builder.AddPopupMenuLink(menu.CommandLinks, typeof(ProjectVcKeepLocalItem));
            builder.AddPopupMenuLink(menu.CommandLinks, typeof(ProjectVcTakeServerItem));
            builder.AddPopupMenuLink(menu.CommandLinks, typeof(ProjectVcAutoMergeChanges));
            builder.AddPopupMenuLink(menu.CommandLinks, typeof(ProjectVcMergeChanges));

            IdeManager.Instance.BarManager.PopupMenus.Add(menu);
        }


        #region [Toolbar]
        private void BuildToolbar()
        {
            // This bar manager is local to this control and holds only the three toolbar commands.
            var barManager = new BarManager();

            selmerelToolbar.CommandLinks.Add(CreatePendingChangeCommand(typeof(PendingChangesCommandShowConflicts), beginAGroup: true, barManager: barManager));
            selmerelToolbar.CommandLinks.Add(CreatePendingChangeCommand(typeof(PendingChangesCommandCheckin), barManager: barManager));
            selmerelToolbar.CommandLinks.Add(CreatePendingChangeCommand(typeof(PendingChangesCommandUndoPendingChanges), barManager: barManager));

            this.selmerelToolbar.BarManager = barManager;
        }

        /// <summary>
        /// commandType must derive from PendingChangesCommandBase and have a parameterless
        /// constructor, otherwise the cast or CreateInstance throws. When barManager is null the
        /// command is not registered anywhere.
        /// </summary>
        private BarCommandLink CreatePendingChangeCommand(Type commandType, bool beginAGroup = false, BarManager barManager = null)
        {
            var barCommand = ToolBarBuilderBase.MakeLink((PendingChangesCommandBase)Activator.CreateInstance(commandType));
            barCommand.BeginAGroup = beginAGroup;
            barManager?.Commands.Add(barCommand.CommandCore);
            return barCommand;
        }




        internal void ShowConflicts()
        {
            // Example: when this starts false it becomes true, so the list panel hides, the grid
            // shows and RefreshGrid runs. The next call reverses this and reloads the list.
            ShowingConflicts = !ShowingConflicts;
            panelViewAll.Visible = !ShowingConflicts;
            this.gridViewConflicts.Visible = ShowingConflicts;
            if (ShowingConflicts)
                RefreshGrid();
            else
                RefreshAllItems();
        }

        /// <summary>
        /// Example: if a.rpt and b.sql are checked, the order becomes b.sql then a.rpt. Each path
        /// is checked in on its own with the same comment. Paths that are not found in the project
        /// are reported and skipped. A VcException ends the loop, so the remaining paths are not
        /// checked in.
        /// </summary>
        internal void Checkin()
        {
            try
            {
                var paths = new List<string>();
                var reportPaths = new List<string>();
                foreach (var item in listViewAllItems.CheckedItems)
                {
                    var element = ((VcPendingChange)((ListViewItem)item).Tag).ItemLocalPath;
                    // Report paths are held back and added after all other paths, so reports are
                    // checked in last.
                    if (element.GetFileType() == FileTypes.Report)
                        reportPaths.Add(element);
                    else
                        paths.Add(element);
                }

                paths.AddRange(reportPaths);

                // An empty result covers both nothing being checked and no items existing at all.
                if (paths.Count == 0)
                    InfoBox.ShowValidation(Localizable.Messages.ThereAreNoItemsToCheckIn.Text);
                else
                {
                    foreach (var path in paths)
                    {
                        var projectItem = ProjectController.Instance.Project.FindItem(path);
                        if (projectItem != null)
                            ProjectController.Instance.VcController.CheckIn(projectItem, textBoxComments.Text);
                        else
                            InfoBox.ShowValidation(string.Format(Localizable.Messages.ItemP0IsNotAPartOfTheCurrentProject_PleaseCheckItInUsingTheSourceControlExplorer.Text, path));
                    }
                }
            }
            catch (VcException ex)
            {
                Selmerel.WindowsControls.InfoBox.ShowError(ex);
            }
            finally
            {
                RefreshAllItems();
            }
        }

        /// <summary>
        /// Uses the same collection and report-last ordering as Checkin, but gathers the matched
        /// project items and undoes them in one call.
        /// </summary>
        internal void UndoPendingChanges()
        {
            try
            {
                var paths = new List<string>();
                var reportPaths = new List<string>();
                foreach (var item in listViewAllItems.CheckedItems)
                {
                    var element = ((VcPendingChange)((ListViewItem)item).Tag).ItemLocalPath;
                    // Same ordering as Checkin: reports go last.
                    if (element.GetFileType() == FileTypes.Report)
                        reportPaths.Add(element);
                    else
                        paths.Add(element);
                }

                paths.AddRange(reportPaths);

                if (paths.Count == 0)
                    InfoBox.ShowValidation(Localizable.Messages.ThereAreNoPendingChangesToUndo.Text);
                else
                {
                    var projectItems = new List<ProjectItem>();
                    foreach (var path in paths)
                    {
                        var projectItem = ProjectController.Instance.Project.FindItem(path);
                        if (projectItem != null)
                            projectItems.Add(projectItem);
                        else
                            InfoBox.ShowValidation(string.Format(Localizable.Messages.ItemP0IsNotAPartOfTheCurrentProject_PleaseUndoThisChangeUsingTheSourceControlExplorer.Text, path));
                    }
                    // Skipped when no checked path matched a project item, for example when every
                    // path was reported as missing.
                    if (projectItems.Count > 0)
                        ProjectController.Instance.VcController.UndoPendingChange(projectItems.ToArray());
                }
            }
            catch (VcException ex)
            {
                Selmerel.WindowsControls.InfoBox.ShowError(ex);
            }
            finally
            {
                RefreshAllItems();
            }
        }
        #endregion

        /// <summary>
        /// Replaces the designer's fixed texts for the toolbar and the comment label with localized
        /// ones.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.selmerelToolbar.Text = Localizable.Controls.PendingChangesControl_selmerelToolbar_Text;
            this.labelComments.Text = Localizable.Controls.PendingChangesControl_labelComments_Text;
        }
    }
}
