/*
 * Edits the fields of a layout owned by an IHasLayout item. A tree on the left shows the layout's
 * meta-object hierarchy, and a grid on the right shows one row per field of the layout picked in
 * the tree, with one column per FieldPropertyInfo from LayoutGridSupport. Setting ItemData builds
 * the toolbar, the layout, the grid columns and the view. Tree clicks go through ShowLayout, which
 * sets _SelectedLayout and calls FillGrid to write the rows. User edits flow back through
 * CellValueChanged, UpdateLayoutFields and UpdateField into the field, which is then re-verified,
 * after which the tree refreshes and MetaModified is raised. The shared _ModifedByRefresh flag
 * must be raised around every change the code itself makes to the grid, so the grid handlers do
 * not write those changes back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Cobol;
using ExpressionBoxColumn= Selmerel.WindowsControls.ExpressionBoxColumn;
using Localizable = Selmerel.Localization.Localizable;
using ObjectNode = Selmerel.WindowsControls.ObjectTree.ObjectNode;
using ElementNode = Selmerel.WindowsControls.ObjectTree.ElementNode;
using IdeManager = Selmerel.IDE.IdeManager;

namespace Selmerel.BaseControls.IDE
{
    public partial class LayoutEditorControl : BaseDataFlowItemEditorControl, ICleanable
    {
        public bool _AddDefaultValue;
        /// <summary>
        /// Backing field for ItemData; the setter only assigns it for non-null values.
        /// </summary>
        private IHasLayout _ItemData;
        /// <summary>
        /// While true, UpdateLayoutFields, dataGridView_RowsRemoved and
        /// dataGridView_CellValueChanged return at once, so rows added, moved or rewritten by code
        /// are not mistaken for user edits or deletions.
        /// </summary>
        protected bool _ModifedByRefresh;
        /// <summary>
        /// Layout whose fields the grid currently shows. ShowLayout sets it from the clicked tree
        /// node, and it stays null until a node has been shown. The move commands and
        /// UpdateLayoutFields check it before acting.
        /// </summary>
        private BaseLayout _SelectedLayout;
        /// <summary>
        /// When non-null, RefreshView reselects this node instead of choosing a default starting
        /// node.
        /// </summary>
        private TreeNode _SelectedNode;
        /// <summary>
        /// Full tree path of the node last shown in the grid. Clicking the same path again is
        /// ignored, and RefreshView and RefreshTree re-expand the tree down to it.
        /// </summary>
        private string _CurrentPath = string.Empty;
        private string _TreeHeading = string.Empty;
        /// <summary>
        /// Created from ItemData in its setter. Indexed by FieldPropertyTypes, it supplies the
        /// column infos that BuildGrid turns into columns, and it reads and writes field values as
        /// arrays in that same column order.
        /// </summary>
        private LayoutGridSupport EditorSupport;
        /// <summary>
        /// Root layout that tree paths are validated against; ShowLayout does nothing while it is
        /// null.
        /// </summary>
        private BaseLayout TopLayout;
        /// <summary>
        /// Cleared at the end of every CellValueChanged pass that is not suppressed.
        /// </summary>
        public bool _isCellEnter;
        private bool _isReadOnlyMode = false;
        /// <summary>
        /// The designer code uses this constant as the heading label's Name, so the control's name
        /// is the field name "labelTreeHeading".
        /// </summary>
        private const string TreeHeadingLabelName = nameof(LayoutEditorControl.labelTreeHeading);
        /// <summary>
        /// Raised after the grid or the tree has changed the layout, through RaiseMetaModified.
        /// </summary>
        public event EventHandler MetaModified;
        /// <summary>
        /// When false, VerifyFieldAndDisplayError returns without touching any row's error text.
        /// </summary>
        public bool ShowFieldErrors = true;
        /// <summary>
        /// Async callback for the layout generation commands. It may be null, and both invoking
        /// methods use null-conditional calls.
        /// </summary>
        public LayoutGenerateOptionSelected OnLayoutGenerateOptionSelected;

        public delegate Task LayoutGenerateOptionSelected(LayoutGenerateOption layoutGenerateOption);

        /// <summary>
        /// Lets ShowHidePanelTree marshal itself onto the control's UI thread through Invoke.
        /// </summary>
        private delegate void ShowHidePanelTreeDelegate();

        /// <summary>
        /// Passes straight through to the tree's own SkipSort setting.
        /// </summary>
        public bool SkipSort
        {
            get => metaObjectTree.SkipSort;
            set => metaObjectTree.SkipSort = value;
        }

        /// <summary>
        /// Copied onto the grid only inside FillGrid, so a change shows up at the next grid fill.
        /// IsReadOnlyMode also sets it.
        /// </summary>
        public bool AllowUserToAddRows { get; set; } = true;

        public LayoutEditorControl()
        {
            // The controls must exist before AddDelegates attaches handlers to them.
            InitializeComponent();
            AddDelegates();
        }

        /// <summary>
        /// Assigning a non-null item rebuilds the whole editor for it; assigning null is ignored
        /// and leaves the current item and grid in place.
        /// </summary>
        public IHasLayout ItemData
        {
            get => _ItemData;
            set
            {
                if (value != null)
                {
                    _ItemData = value;
                    
                    // EditorSupport must exist before BuildGrid, because BuildGrid enumerates its
                    // ColumnInfos to create the columns.
                    EditorSupport = new LayoutGridSupport(value);
                    // The toolbar is built only in editable mode, so IsReadOnlyMode (and
                    // IsOverrideInheritedParameterColumnPresent, which BuildToolBar reads) must be
                    // set before ItemData for them to take effect here.
                    if (!IsReadOnlyMode)
                        BuildToolBar();
                    // Runs before the grid and view are built, so that an empty layout that
                    // supports default building has its fields before the first FillGrid.
                    BuildLayout(LayoutBuildingModes.Default);
                    // BuildGrid clears and re-adds columns; the flag keeps grid events raised
                    // meanwhile from reaching the layout.
                    _ModifedByRefresh = true;
                    BuildGrid();
                    _ModifedByRefresh = false;
                    // TopLayout must be set before RefreshView, because ShowLayout returns early
                    // while it is null.
                    TopLayout = value.Layout;
                    RefreshView();
                    // Starts the periodic timer1_Tick, which refreshes the toolbar commands'
                    // enabled state.
                    Timer.Start();
                }
            }
        }

        /// <summary>
        /// Asks the item to build its layout. In Default mode, an item that lists Default among its
        /// modes is built only when its layout has no fields, so a layout with, say, 3 fields is
        /// left untouched. A LayoutBuilderException is shown to the user; other exceptions
        /// propagate to the caller.
        /// </summary>
        public void BuildLayout(LayoutBuildingModes mode)
        {
            // Items that do not implement ISupportsFieldEditor make this a no-op.
            var supported = ItemData as ISupportsFieldEditor;
            if (supported == null)
                return;

            try
            {
                // also check whether this layout supports building from data
                if (mode == LayoutBuildingModes.Default && supported.SupportedLayoutBuildingModes.HasFlag(LayoutBuildingModes.Default))
                {
                    if (ItemData.Layout.Fields.Count == 0)
                        supported.BuildLayout(DesignerContext, LayoutBuildingModes.Default);
                }
                else
                {
                    // Reached for every non-Default mode, and also for Default when the item does
                    // not list Default among its modes; in both cases the requested mode is passed
                    // on unchanged.
                    supported.BuildLayout(DesignerContext, mode);
                }
            }
            catch (LayoutBuilderException ex)
            {
                InfoBox.ShowError(ex);
            }
        }

        /// <summary>
        /// Set by BuildToolBar to the command links built for the current item.
        /// </summary>
        public IEnumerable<QuaneniaSoftware.UIStudio.Bar.BarCommandLink> Commands { get; set; }

        public bool TreeVisible
        {
            get => panelTree.Visible;
            set => panelTree.Visible = value;
        }

        /// <summary>
        /// True when the item implements ISupportsBuildingLayouts and reports any building mode
        /// other than None.
        /// </summary>
        public bool CanRefreshLayout
        {
            get
            {
                var supported = ItemData as ISupportsBuildingLayouts;
                if (supported == null)
                    return false;

                return supported.SupportedLayoutBuildingModes != LayoutBuildingModes.None;
            }
        }

        /// <summary>
        /// True only when the item's supported modes include the FromSpec flag.
        /// </summary>
        public bool CanBuildLayoutFromSpec
        {
            get
            {
                var supported = ItemData as ISupportsBuildingLayouts;
                if (supported == null)
                    return false;

                return supported.SupportedLayoutBuildingModes.HasFlag(LayoutBuildingModes.FromSpec);
            }
        }

        /// <summary>
        /// Setting it turns the tree's context menu off and blocks new grid rows. The grid picks up
        /// the row setting at the next FillGrid. HandleEnabling also locks the name and data type
        /// columns while it is true, and the ItemData setter skips the toolbar.
        /// </summary>
        public bool IsReadOnlyMode
        {
            get => _isReadOnlyMode;
            set
            {
                _isReadOnlyMode = value;
                metaObjectTree.ShowContextMenu = !value;
                AllowUserToAddRows = !value;
            }
        }

        public string GroupboxHeading
        {
            get => groupBoxLayoutEditor.Text;
            set => groupBoxLayoutEditor.Text = value;
        }

        public string TreeHeading
        {
            get => _TreeHeading;
            set
            {
                _TreeHeading = value;
                UpdateTreeHeading();
            }
        }

        /// <summary>
        /// Blank or whitespace headings hide the label. A real heading shows the label and moves
        /// the border from the tree onto the surrounding panel; the borders are changed only in
        /// that branch.
        /// </summary>
        void UpdateTreeHeading()
        {
            if (string.IsNullOrWhiteSpace(_TreeHeading))
            {
                this.labelTreeHeading.Visible = false;
                return;
            }

            this.labelTreeHeading.Visible = true;
            this.labelTreeHeading.Text = _TreeHeading;
            this.metaObjectTree.BorderStyle = BorderStyle.None;
            this.panelTree.BorderStyle = BorderStyle.Fixed3D;
        }

        public bool IsOverrideInheritedParameterColumnPresent { get; set; }

        public bool IsRestOpenApi { get; set; }

        public bool IsOutputLayout { get; set; }

        /// <summary>
        /// True when there is no current row or the row's Tag is not a RecordField, which includes
        /// a new row with no field yet.
        /// </summary>
        public bool IsNull()
        {
            return (dataGridView.CurrentRow?.Tag as RecordField) == null;
        }

        /// <summary>
        /// With no current row the result is false. Without the override column, any current row
        /// counts as inherited. With that column present, only a RecordField that is not a shared
        /// connection parameter is inherited, and a row without a RecordField gives false.
        /// </summary>
        public bool IsInherited()
        {
            bool isInherited = false;

            if (dataGridView.CurrentRow == null) 
                return false;

            if(!IsOverrideInheritedParameterColumnPresent)
                return true;

            var recordField = dataGridView.CurrentRow?.Tag as RecordField;
            if (recordField != null)
            {
                isInherited = !recordField.IsSharedConnectionParameter;
            }

            return isInherited;
        }

        /// <summary>
        /// Excludes the grid's placeholder row for new entries, which cannot be removed.
        /// </summary>
        public bool CanDeleteRow()
        {
            return (dataGridView.CurrentRow != null && !dataGridView.CurrentRow.IsNewRow);
        }

        /// <summary>
        /// Programmatic removal does not raise UserDeletingRow, so no confirmation is shown.
        /// RowsRemoved still fires with the flag clear and deletes the matching field from the
        /// layout.
        /// </summary>
        public void DeleteCurrentDataGridRow()
        {
            if (dataGridView.CurrentRow != null)
                dataGridView.Rows.Remove(dataGridView.CurrentRow);
        }

        public BaseLayout SelectedLayout => _SelectedLayout;

        public bool SetFieldLengthType { get; set; }

        /// <summary>
        /// Disables the tree, the grid and the whole control.
        /// </summary>
        public void SetDisabled()
        {
            metaObjectTree.Enabled = false;
            dataGridView.Enabled = false;
            Enabled = false;
        }

        public void ExpandEntireLayoutTree()
        {
            metaObjectTree.ExpandAll();
        }

        /// <summary>
        /// Fires the callback without awaiting the task it returns.
        /// </summary>
        public void GenerateLayoutViaSampleTextOptionSelected()
        {
            OnLayoutGenerateOptionSelected?.Invoke(LayoutGenerateOption.InputSampleText);
        }

        /// <summary>
        /// Each disabled property's description is looked up as a column name, which works because
        /// AddColumn names every column by its header. Descriptions with no matching column are
        /// skipped.
        /// </summary>
        public void DisableColumns()
        {
            if (ItemData is ISupportsDisablingColumns supportedItem)
            {
                foreach (var fieldValue in supportedItem.DisabledFieldProperties.Select(item => item.GetDescription()))
                {
                    if (dataGridView.Columns.Contains(fieldValue))
                        dataGridView.Columns[fieldValue].ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Awaits the callback only when one is set and it returns a task, then shows the tree
        /// panel again.
        /// </summary>
        public async Task GenerateLayoutViaRunRequestSelected()
        {
            var generateTask = OnLayoutGenerateOptionSelected?.Invoke(LayoutGenerateOption.RunRequest);
            if (generateTask != null)
                await generateTask;
            // ShowHidePanelTree checks InvokeRequired, so it also works if the await resumes on a
            // thread other than the UI thread.
            ShowHidePanelTree();
        }

        private void ShowHidePanelTree()
        {
            if (InvokeRequired)
            {
                Invoke(new ShowHidePanelTreeDelegate(ShowHidePanelTree));
                return;
            }

            // Hides the navigation panel and shows it again at once, which makes it lay out and
            // paint its contents anew.
            navigationBarPanelTree.Visible = false;
            navigationBarPanelTree.Visible = true;
        }

        /// <summary>
        /// Mirror of AddDelegates: it stops the timer and detaches each tree, grid and timer
        /// handler that AddDelegates attached, so the control no longer reacts to events from them.
        /// </summary>
        public void Clean()
        {
            Timer.Tick -= timer1_Tick;
            Timer.Stop();
            metaObjectTree.NodeMouseClick -= metaObjectTree_NodeMouseClick;
            metaObjectTree.MouseClick -= metaObjectTree_MouseClick;
            metaObjectTree.OnTreeUpdated -= metaObjectTree_OnTreeUpdated;
            dataGridView.CellValueChanged -= dataGridView_CellValueChanged;
            dataGridView.UserDeletingRow -= dataGridView_UserDeletingRow;
            dataGridView.RowsRemoved -= dataGridView_RowsRemoved;
            dataGridView.CellBeginEdit -= dataGridView_CellBeginEdit;
            dataGridView.CellEndEdit -= dataGridView_CellEndEdit;
            dataGridView.CellEnter -= dataGridView_CellEnter;
            dataGridView.CurrentCellDirtyStateChanged -= dataGridView_CurrentCellDirtyStateChanged;
            dataGridView.DataError -= dataGridView_DataError;
        }

        #region Events

        /// <summary>
        /// Asks an IRefreshesLayout item to rebuild its layout and then re-reads TopLayout from it.
        /// A TransferException is shown, and RefreshView still runs afterwards. Items without the
        /// interface make this a no-op.
        /// </summary>
        public void RefreshItemDataLayout()
        {
            var refreshSupport = ItemData as IRefreshesLayout;
            if (refreshSupport == null)
                return;

            try
            {
                refreshSupport.RefreshItemDataLayout(DesignerContext);
                TopLayout = ItemData.Layout;
            }
            catch(TransferException ex)
            {
                InfoBox.ShowError(ex);
            }

            RefreshView();
        }

        public bool ShowTreeVisibilityCommand { get; set; }

        /// <summary>
        /// Moves the selected field one place up, in the layout and in the grid. Callers must check
        /// CanMoveUp first: a row must be selected, it must not be row 0, and _SelectedLayout must
        /// be set. For example, field "B" at row 3 ends at index 2 and row 2 becomes selected.
        /// </summary>
        public void MoveFieldUp()
        {
            FieldPropertyInfo info = EditorSupport[FieldPropertyTypes.FieldMemberName];
            // The field is located by the text in the member name column, not by its row index.
            var fieldName = dataGridView.SelectedRows[0]
                .Cells[info.Header].FormattedValue;

            if (fieldName == null)
                return;

            // Field position and row position are found separately; they agree because FillGrid
            // writes rows in layout order.
            var fieldIndex = _SelectedLayout.Fields.IndexOf(fieldName.ToString());
            var rowIndex = dataGridView.SelectedRows[0].Index;

            BaseField @field = _SelectedLayout.Fields[fieldIndex];
            // A field already at index 0 keeps its position in the layout.
            if (fieldIndex > 0)
            {
                _SelectedLayout.Fields.RemoveAt(fieldIndex);
                _SelectedLayout.Fields.Insert(fieldIndex - 1, @field);
            }

            // Items whose dependent values change with field order get the whole grid rebuilt;
            // otherwise only the one row is moved.
            var supportedLayout = ItemData as ISupportsFieldEditor;
            if (supportedLayout != null && supportedLayout.RefreshDependent())
            {
                FillGrid();
            }
            else
            {
                var row = dataGridView.Rows[rowIndex];
                // The row is moved under the flag so RowsRemoved does not treat the removal as a
                // deletion of the field.
                _ModifedByRefresh = true;
                dataGridView.Rows.RemoveAt(rowIndex);
                dataGridView.Rows.Insert(rowIndex - 1, row);
                _ModifedByRefresh = false;
            }

            dataGridView.ClearSelection();
            var selRow = dataGridView.Rows[rowIndex - 1];
            selRow.Selected = true;

            // Scrolls so the moved row is the first one shown whenever it has gone out of view.
            if (!selRow.Displayed)
                dataGridView.FirstDisplayedScrollingRowIndex = rowIndex - 1;
        }

        /// <summary>
        /// Mirror of MoveFieldUp, moving the selected field one place down. CanMoveDown should be
        /// checked first; it blocks the last field.
        /// </summary>
        public void MoveFieldDown()
        {
            FieldPropertyInfo info = EditorSupport[FieldPropertyTypes.FieldMemberName];
            var fieldName = dataGridView.SelectedRows[0]
                .Cells[info.Header].FormattedValue;

            if (fieldName == null)
                return;

            var fieldIndex = _SelectedLayout.Fields.IndexOf(fieldName.ToString());
            var rowIndex = dataGridView.SelectedRows[0].Index;

            BaseField @field = _SelectedLayout.Fields[fieldIndex];
            if (fieldIndex < _SelectedLayout.Fields.Count)
            {
                _SelectedLayout.Fields.RemoveAt(fieldIndex);
                // Math.Min keeps the insert index within the list after the removal. With 5
                // fields, moving index 3 removes it (count 4) and inserts it at min(4, 4) = 4.
                _SelectedLayout.Fields.Insert(Math.Min(_SelectedLayout.Fields.Count, fieldIndex + 1), @field);
            }

            var supportedLayout = ItemData as ISupportsFieldEditor;
            if (supportedLayout != null && supportedLayout.RefreshDependent())
            {
                FillGrid();
            }
            else
            {
                _ModifedByRefresh = true;
                var row = dataGridView.Rows[rowIndex];
                dataGridView.Rows.RemoveAt(rowIndex);
                dataGridView.Rows.Insert(rowIndex + 1, row);
                _ModifedByRefresh = false;
            }

            dataGridView.ClearSelection();
            var selRow = dataGridView.Rows[rowIndex + 1];
            selRow.Selected = true;

            if (!selRow.Displayed)
            {
                // Scrolls the view down by one row, and only when that row index exists.
                var displayedIndex = dataGridView.FirstDisplayedScrollingRowIndex + 1;
                if (displayedIndex < dataGridView.RowCount)
                    dataGridView.FirstDisplayedScrollingRowIndex = displayedIndex;
            }
        }

        /// <summary>
        /// Also false while a cell is being edited, and when the item asks for edit commands to be
        /// disabled.
        /// </summary>
        public bool CanMoveUp()
        {
            if (_SelectedLayout == null ||
                dataGridView.SelectedRows.Count == 0 ||
                dataGridView.SelectedRows[0].IsNewRow ||
                dataGridView.SelectedRows[0].Index == 0 ||
                dataGridView.IsCurrentCellInEditMode) return false;

            if (ItemData is ISupportsDisablingColumns supportedItem && supportedItem.DisableEditCommands) return false;

            return true;
        }

        public bool CanMoveDown()
        {
            // Index >= Fields.Count - 1 blocks the last field: with 4 fields, row 3 cannot move
            // down.
            if (_SelectedLayout == null ||
                dataGridView.SelectedRows.Count == 0 ||
                dataGridView.SelectedRows[0].IsNewRow ||
                dataGridView.SelectedRows[0].Index >= _SelectedLayout.Fields.Count - 1) return false;

            if (ItemData is ISupportsDisablingColumns supportedItem && supportedItem.DisableEditCommands) return false;

            return true;
        }
        
        private void RaiseMetaModified()
        {
            MetaModified?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Declares the item's root meta object in a fresh interpreter so the tree can resolve
        /// names, then shows a node. A saved _SelectedNode is reselected; otherwise the first root
        /// node is shown, or for a root with no elements one of its related nodes.
        /// </summary>
        protected override void RefreshView()
        {
            NetInterpreter interpreter = new NetInterpreter(false);
            interpreter.Declare(ItemData.Name, ItemData.Layout.Meta, true);
            metaObjectTree.NetContext = interpreter.Context;

            if (_SelectedNode != null)
            {
                metaObjectTree.SelectedNode = _SelectedNode;
                RefreshGridLayout(metaObjectTree.SelectedNode);
            }
            else
            {
                // Assumes the tree has at least one node and that the first one is an ObjectNode.
                TreeNode node = metaObjectTree.Nodes[0];
                var metaObject = (node as ObjectNode).Meta;

                // A null Elements list makes the comparison false, so such a root is shown itself.
                if (metaObject != null && metaObject.Elements?.Count == 0)
                {
                    node.Expand();
                    if (metaObject.Referenced.Count > 0)
                        node = metaObjectTree.FindNode(new ObjectPath(metaObject,
                            metaObject.Referenced[0].ToString()));

                    // Checked after Referenced, so a first child wins over a first referenced
                    // object. A root with referenced "R" and children "C1" and "C2" shows "C1".
                    if (metaObject.Children.Count > 0)
                        node = metaObjectTree.FindNode(new ObjectPath(metaObject,
                            metaObject.Children[0].ToString()));
                }

                RefreshGridLayout(node);
            }

            // Re-expands the tree down to the last shown path, if there is one.
            if (!string.IsNullOrEmpty(_CurrentPath))
            {
                metaObjectTree.ExpandUptoNode(_CurrentPath);
            }
        }

        /// <summary>
        /// Picks the command set from the first matching case, so the order matters:
        /// IHasSourceFieldPaths items win over every other case, and RestOpenApiLayoutInfo is
        /// reached only when the override column flag is false.
        /// </summary>
        private void BuildToolBar()
        {
            var builder = new MetaObjectTreeToolbarBuilder(metaObjectTree);
            builder.MetaObjectBuilderControl = this;

            if (ItemData is IHasSourceFieldPaths srcItemData)
            {
                Commands = builder.BuildCommands(!srcItemData.UsesSourceFieldPaths, false, true);
            }
            else if (ItemData is ISupportsFieldEditor fieldEditor && fieldEditor.SupportedLayoutBuildingModes == LayoutBuildingModes.None)
            {
                Commands = builder.BuildCommands(false, false, true);
            }
            else if (IsOverrideInheritedParameterColumnPresent)
            {
                Commands = builder.BuildCommands(true, true, true);
            }
            else if (ItemData is RestOpenApiLayoutInfo)
            {
                Commands = builder.BuildCommandsForGenerateLayout(IsOutputLayout);
            }
            else
            {
                Commands = builder.BuildCommands(true, false, true);
            }

            // Places the chosen commands into the toolbar control before it repaints.
            builder.BuildToolbar(toolbar);
            toolbar.Refresh();
        }

        /// <summary>
        /// Each handler attached here is detached again in Clean.
        /// </summary>
        private void AddDelegates()
        {
            metaObjectTree.NodeMouseClick += metaObjectTree_NodeMouseClick;
            metaObjectTree.MouseClick += metaObjectTree_MouseClick;
            metaObjectTree.OnTreeUpdated += metaObjectTree_OnTreeUpdated;

            dataGridView.CellValueChanged += dataGridView_CellValueChanged;
            dataGridView.UserDeletingRow += dataGridView_UserDeletingRow;
            dataGridView.RowsRemoved += dataGridView_RowsRemoved;
            dataGridView.CellBeginEdit += dataGridView_CellBeginEdit;
            dataGridView.CellEndEdit += dataGridView_CellEndEdit;
            dataGridView.CellEnter += dataGridView_CellEnter;
            dataGridView.CurrentCellDirtyStateChanged += dataGridView_CurrentCellDirtyStateChanged;
            dataGridView.DataError += dataGridView_DataError;

            Timer.Tick += timer1_Tick;
        }

        /// <summary>
        /// Shared connection parameters cannot be deleted: a warning is shown and the deletion
        /// cancelled. Other RecordField rows ask for confirmation, and "No" cancels. Rows whose Tag
        /// is not a RecordField are deleted without a prompt. An accepted deletion reaches
        /// dataGridView_RowsRemoved.
        /// </summary>
        private void dataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            FieldPropertyTypes.FieldType.GetDescription();
            var recordField = e.Row.Tag as RecordField;
            if (recordField != null && recordField.IsSharedConnectionParameter)
            {
                InfoBox.ShowWarning(ParentForm, Localizable.Messages.ApiInheritedParameterDeleteWarning.Text);
                e.Cancel = true;
            }
            else
            {
                if (recordField != null)
                {
                    DialogResult dialogResult =
                        InfoBox.ShowYesNo(Localizable.Messages.ApiParameterDeleteConfirmation.Text);

                    if (dialogResult == DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Handling this event suppresses the grid's default error dialog, so cell values the grid
        /// cannot accept are ignored without a message.
        /// </summary>
        void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// Runs on every timer tick while the timer runs, and updates which toolbar commands are
        /// enabled.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(toolbar.CommandLinks);
        }

        /// <summary>
        /// Pushes one row's cells into its field. A row whose Tag is not yet a BaseField gets a new
        /// String field named uniquely from its member name cell. Returns at once while the flag is
        /// raised or when no layout is shown.
        /// </summary>
        protected virtual void UpdateLayoutFields(DataGridViewRow row)
        {
            if (_ModifedByRefresh || _SelectedLayout == null)
                return;

            BaseField @field = row.Tag as BaseField;
            FieldPropertyInfo headerInfo = EditorSupport[FieldPropertyTypes.FieldMemberName];

            if (@field == null)
            {
                @field = _SelectedLayout.CreateField();
                @field.Name = _SelectedLayout.GetUniqueName(row.Cells[headerInfo.FieldMemberName].FormattedValue
                    .ToString());
                @field.Header = @field.Name;
                @field.DataType = DataType.String;

                // The exact type is compared, so subclasses of ReportLayoutField do not get the
                // Specified length type.
                if (SetFieldLengthType && @field.GetType() == typeof(ReportLayoutField))
                {
                    ((ReportLayoutField) @field).LengthType = FieldLengthType.Specified;
                }

                // Cell values are written into the new field before it joins the layout.
                UpdateField(row, @field);
                if (!string.IsNullOrEmpty(@field.Name))
                {
                    // If adding throws a CPException, the error is shown and the row stays
                    // untagged, so the next edit of that row tries to create the field again.
                    try
                    {
                        _SelectedLayout.Fields.Add(@field);
                    }
                    catch (CPException ex)
                    {
                        InfoBox.ShowError(ex);
                        return;
                    }

                    // Tagging links the row to its field, so later edits update this field instead
                    // of creating another.
                    row.Tag = @field;
                }
            }
            else
            {
                UpdateField(row, @field);
            }

            // should not be the first row as there would be no field above
            if (ItemData is ISupportsFieldEditor supportedItem && row.Index > 0)
            {
                // The Header cell is rewritten from the field under the flag, so this write does
                // not re-enter CellValueChanged.
                _ModifedByRefresh = true;
                if (supportedItem.SupportedFieldProperties.AreAnyEqual(FieldPropertyTypes.Header))
                {
                    var desc = FieldPropertyTypes.Header.GetDescription();
                    row.Cells[desc].Value = @field.Header;
                }
                _ModifedByRefresh = false;

                // Commits a pending combo box edit before the dependent combo lists are refilled.
                if (dataGridView.CurrentCell is DataGridViewComboBoxCell)
                    dataGridView.EndEdit();

                if ((ItemData as ISupportsFieldEditor).RefreshDependent())
                    FillCombos(@field, row);
            }

            // Refreshes the tree and raises MetaModified for both new and existing fields, unless
            // adding the field failed above.
            RefreshTree();
            RaiseMetaModified();
        }

        /// <summary>
        /// When a tagged row's cell name differs from its field's name, the field gets a unique
        /// name based on the cell text and the cell shows that name. Untagged rows and matching
        /// names are left alone. Writing the cell raises CellValueChanged again, but on that pass
        /// the names agree, so this returns at once.
        /// </summary>
        private void HandleDuplicateName(DataGridViewRow row, BaseField field)
        {
            FieldPropertyInfo headerInfo = EditorSupport[FieldPropertyTypes.FieldMemberName];
            var rowField = (BaseField)row.Tag;
            var cell = row.Cells[headerInfo.FieldMemberName];

            if (rowField == null || field.Name == null || cell.FormattedValue == null || cell.FormattedValue.ToString() == field.Name) return;

            field.Name = _SelectedLayout.GetUniqueName(cell.FormattedValue.ToString());
            cell.Value = field.Name;
        }

        /// <summary>
        /// Snapshots the field with an XML clone, writes the row's values into it, then re-verifies
        /// every field in the layout.
        /// </summary>
        private void UpdateField(DataGridViewRow row, BaseField field)
        {
            HandleDuplicateName(row, field);

            BaseField clone = XmlConverter.CloneObject(field);

            try
            {
                EditorSupport.SetValues(field, GetValues(row, field?.Header));

                // Fields[i] is paired with Rows[i], which relies on the grid rows being in layout
                // order.
                for (var i = 0; i < _SelectedLayout.Fields.Count; i++)
                {
                    var baseField = _SelectedLayout.Fields[i];

                    VerifyFieldAndDisplayError(dataGridView.Rows[i], baseField);
                }
            }
            catch (Exception ex)
            {
                // On any exception the clone replaces the changed field in the same slot, the
                // error is shown, and RefreshView reloads the grid from the restored layout.
                for (var i = 0; i < _SelectedLayout.Fields.Count; i++)
                {
                    if (ReferenceEquals(_SelectedLayout.Fields[i], field))
                    {
                        _SelectedLayout.Fields.RemoveAt(i);
                        // Insert does not set the field's Layout, so the clone takes the original's.
                        clone.Layout = field.Layout;
                        _SelectedLayout.Fields.Insert(i, clone);
                        break;
                    }
                }
                InfoBox.ShowError(ex);
                RefreshView();
            }
        }

        /// <summary>
        /// Reloads the tree and re-expands it down to the last shown path.
        /// </summary>
        private void RefreshTree()
        {
            metaObjectTree.RefreshTree();
            if (!string.IsNullOrEmpty(_CurrentPath))
            {
                metaObjectTree.ExpandUptoNode(_CurrentPath);
            }
        }

        /// <summary>
        /// Verifies one field and puts any messages into the row's error text, which the grid shows
        /// as an error mark in the row header. Two errors "A" and "B" give "\r\nA\r\nB"; no errors
        /// clears the text.
        /// </summary>
        protected void VerifyFieldAndDisplayError(DataGridViewRow row, BaseField field)
        {
            if (!ShowFieldErrors)
                return;

            LayoutVerificationContext verificationContext = new LayoutVerificationContext(ItemData.Layout);
            // The interpreter stays null when there is no designer context.
            verificationContext.Interpreter = DesignerContext?.Action.CreateInterpreter(DesignerContext);
            // Items of other types leave ItemData in the context null.
            verificationContext.ItemData = ItemData as DataflowItemDataWithLayout;

            field.Verify(verificationContext, row.Index, ContextType.ChecksLayout | ContextType.ReturnsDetailError);

            if (verificationContext.Errors.Count > 0)
            {
                var errors = string.Empty;
                foreach (var error in verificationContext.Errors)
                    errors += "\r\n" + error.Message;

                row.ErrorText = errors;
            }
            else
                row.ErrorText = null;
        }

        /// <summary>
        /// Ignores which rows were removed. Each layout field whose name no longer appears in any
        /// row's member name cell is deleted: fields A, B and C against rows A and C delete B.
        /// Skipped under the flag and for negative row indexes.
        /// </summary>
        private void dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            FieldPropertyInfo info = EditorSupport[FieldPropertyTypes.FieldMemberName];
            if (_ModifedByRefresh || e.RowIndex < 0) return;

            // get fields to delete
            var fieldToBeDeleted = new List<BaseField>();
            foreach (BaseField field in _SelectedLayout.Fields)
            {
                var found = false;
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    var cell = row.Cells[info.Header];
                    if (cell.FormattedValue != null && !string.IsNullOrEmpty(cell.FormattedValue.ToString()) &&
                        field.Name == cell.FormattedValue.ToString())
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    fieldToBeDeleted.Add(field);
                }
            }

            foreach (BaseField field in fieldToBeDeleted)
            {
                _SelectedLayout.Fields.Remove(field.Name);
            }

            RefreshTree();
            RaiseMetaModified();
        }

        /// <summary>
        /// Mirrors an edited member name into the Header column where the item supports headers,
        /// then writes the row into its field. For shared connection parameters the override
        /// checkbox locks or unlocks the row. When the override column exists, the field type cell
        /// is always locked and gets "No" if empty.
        /// </summary>
        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_ModifedByRefresh || e.RowIndex < 0)
                return;

            var fieldMemberNameDesc = FieldPropertyTypes.FieldMemberName.GetDescription();

            // Compares cell references to find out whether the edited cell is in the member name
            // column.
            if (dataGridView.Rows[e.RowIndex].Cells[fieldMemberNameDesc] == dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex])
            {
                var row = dataGridView.Rows[e.RowIndex];

                if (ItemData is ISupportsFieldEditor supportedItem)
                {
                    if (supportedItem.SupportedFieldProperties.AreAnyEqual(FieldPropertyTypes.Header))
                    {
                        var desc = FieldPropertyTypes.Header.GetDescription();
                        _ModifedByRefresh = true;
                        // Done under the flag so writing the Header cell does not start a second
                        // pass of this handler.
                        row.Cells[desc].Value = row.Cells[FieldPropertyTypes.FieldMemberName.GetDescription()].Value;
                        _ModifedByRefresh = false;
                    }
                }
            }

            UpdateLayoutFields(dataGridView.Rows[e.RowIndex]);

            var fieldTypeDesc = FieldPropertyTypes.FieldType.GetDescription();
            if (e.ColumnIndex > -1
                && EditorSupport.ColumnInfos[e.ColumnIndex].FieldPropertyType == FieldPropertyTypes.OverrideInheritedParameter)
            {
                var recordField = dataGridView.Rows[e.RowIndex]?.Tag as RecordField;
                if (recordField != null && recordField.IsSharedConnectionParameter)
                {
                    // Toggle Read Only Mode
                    var overrideInheritedParameterHeading = FieldPropertyTypes.OverrideInheritedParameter.GetDescription();
                    var parameterLocationHeader = FieldPropertyTypes.RestParameterLocation.GetDescription();
                    var fieldNamePropDesc = FieldPropertyTypes.FieldMemberName.GetDescription();

                    var overrideProperty = dataGridView.Rows[e.RowIndex].Cells[overrideInheritedParameterHeading]
                        ?.Value?.ToString();
                    var overrideInheritedParameter = false;
                    if (!string.IsNullOrEmpty(overrideProperty))
                    {
                        // A value that does not parse leaves overrideInheritedParameter false,
                        // which locks the row's cells.
                        bool.TryParse(overrideProperty, out overrideInheritedParameter);
                    }

                    // A checked override such as "True" unlocks every cell; unchecked locks them.
                    // The next lines then re-open the override cell itself and keep location, name
                    // and type greyed.
                    ToogleCellReadOnly(dataGridView.Rows[e.RowIndex], !overrideInheritedParameter);
                    dataGridView.Rows[e.RowIndex].Cells[overrideInheritedParameterHeading].ReadOnly =
                        false;
                    dataGridView.Rows[e.RowIndex].Cells[overrideInheritedParameterHeading].Style
                        .BackColor =
                        dataGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor;

                    dataGridView.Rows[e.RowIndex].Cells[parameterLocationHeader].ReadOnly = true;
                    dataGridView.Rows[e.RowIndex].Cells[parameterLocationHeader].Style.BackColor =
                        Color.FromKnownColor(KnownColor.LightGray);

                    dataGridView.Rows[e.RowIndex].Cells[fieldNamePropDesc].ReadOnly = true;
                    dataGridView.Rows[e.RowIndex].Cells[fieldNamePropDesc].Style.BackColor = Color.FromKnownColor(KnownColor.LightGray);

                    dataGridView.Rows[e.RowIndex].Cells[fieldTypeDesc].Style.BackColor =
                        Color.FromKnownColor(KnownColor.LightGray);
                }
            }

            if (IsOverrideInheritedParameterColumnPresent)
            {
                if (dataGridView.Rows[e.RowIndex].Cells[fieldTypeDesc].Value == null)
                {
                    dataGridView.Rows[e.RowIndex].Cells[fieldTypeDesc].Value = "No";
                }

                dataGridView.Rows[e.RowIndex].Cells[fieldTypeDesc].ReadOnly = true;
            }

            _isCellEnter = false;
        }

        /// <summary>
        /// Restores the background set by CellBeginEdit. A data type change clears the
        /// DbLayoutField's database type and refills the DbDataType, Format and ScdFieldType combos
        /// of that row. Database type and length edits are copied into DbLayoutField directly, and
        /// a SurvivorValue of "Expression" unlocks the SurvivorExpression cell.
        /// </summary>
        private void dataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == -1 || e.RowIndex == -1)
                return;

            dataGridView.CurrentCell.Style.BackColor = dataGridView.CurrentRow.DefaultCellStyle.BackColor;

            if (EditorSupport.ColumnInfos[e.ColumnIndex].FieldPropertyType == FieldPropertyTypes.DataType)
            {
                foreach (DataGridViewColumn col in dataGridView.Columns)
                {
                    var info = col.Tag as FieldPropertyInfo;
                    var field = dataGridView.Rows[e.RowIndex].Tag as BaseField;

                    if (info.FieldPropertyType == FieldPropertyTypes.DbDataType)
                    {
                        if (field is DbLayoutField)
                        {
                            ((DbLayoutField)field).DbDataTypeName = string.Empty;
                        }
                        FillDependentCombos(field, info, dataGridView[col.Index, e.RowIndex]);
                    }

                    if (info.FieldPropertyType == FieldPropertyTypes.Format ||
                        info.FieldPropertyType == FieldPropertyTypes.ScdFieldType)
                    {
                        FillDependentCombos(field, info, dataGridView[col.Index, e.RowIndex]);
                    }
                }
            }

            var currentField = dataGridView.Rows[e.RowIndex].Tag as BaseField;
            var dfield = currentField as DbLayoutField;
            if (dfield != null)
            {
                if (EditorSupport.ColumnInfos[e.ColumnIndex].FieldPropertyType == FieldPropertyTypes.DbDataType)
                {
                    dfield.DbDataTypeName = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value?.ToString();
                }
                else if (EditorSupport.ColumnInfos[e.ColumnIndex].FieldPropertyType == FieldPropertyTypes.Length)
                {
                    string length = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value?.ToString();
                    // Only an all-digit text replaces the length; "12a" or an empty cell keeps the
                    // current value.
                    dfield.Length = string.IsNullOrEmpty(length) || !length.All(char.IsDigit) ? dfield.Length : Convert.ToInt64(length);
                }
            }

            if (EditorSupport.ColumnInfos[e.ColumnIndex].FieldPropertyType == FieldPropertyTypes.SurvivorValue)
            {
                var survivorValueDesc = FieldPropertyTypes.SurvivorValue.GetDescription();
                var survivorExpressionDesc = FieldPropertyTypes.SurvivorExpression.GetDescription();

                if ((string) dataGridView.Rows[e.RowIndex].Cells[survivorValueDesc].Value ==
                    FieldPropertyTypes.Expression.GetDescription())
                {
                    dataGridView.Rows[e.RowIndex].Cells[survivorExpressionDesc].ReadOnly = false;
                }
            }
        }

        /// <summary>
        /// Applies per-column enabling rules on entry. An empty combo cell that has items opens in
        /// edit mode with its list dropped down, and expression cells enter edit mode at once.
        /// </summary>
        private void dataGridView_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != -1 && e.RowIndex != -1)
            {
                DataGridViewColumn col = dataGridView.Columns[e.ColumnIndex];
                var info = col.Tag as FieldPropertyInfo;
                var field = dataGridView.Rows[e.RowIndex].Tag as BaseField;

                HandleEnabling(field, info, col);
            }

            if (dataGridView.CurrentCell is DataGridViewComboBoxCell
                && dataGridView.CurrentCell.Value == null
                && (((DataGridViewComboBoxCell)dataGridView.CurrentCell).Items.Count > 0)
                && dataGridView.EditingControl is ComboBox)
            {
                dataGridView.BeginEdit(true);
                ((ComboBox)dataGridView.EditingControl).DroppedDown = true;
            }

            if (dataGridView.Columns[e.ColumnIndex] is ExpressionBoxColumn)
            {
                dataGridView.BeginEdit(true);
                if (dataGridView.EditingControl != null && dataGridView.EditingControl is ExpressionBox)
                {
                    dataGridView.CurrentCell = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
                }
            }
        }

        /// <summary>
        /// Highlights the cell being edited and refreshes its combo list for the row's current
        /// field before the editor opens.
        /// </summary>
        private void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (e.ColumnIndex != -1 && e.RowIndex != -1)
            {
                dataGridView.CurrentCell.Style.BackColor = Color.FromKnownColor(KnownColor.LemonChiffon);

                var info = dataGridView.Columns[e.ColumnIndex].Tag as FieldPropertyInfo;
                var field = dataGridView.Rows[e.RowIndex].Tag as BaseField;

                FillDependentCombos(field, info, dataGridView[e.ColumnIndex, e.RowIndex]);
            }
        }

        /// <summary>
        /// Commits checkbox and combo edits at once, so CellValueChanged fires without the user
        /// leaving the cell. With the override column present, a checked checkbox in a row that is
        /// not a shared connection parameter is cleared and locked. For switch-case items,
        /// DefaultCase stays exclusive to the current row.
        /// </summary>
        private void dataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            var shouldResetInheritedValue = false;
            if (dataGridView.CurrentCell is DataGridViewCheckBoxCell &&
                IsOverrideInheritedParameterColumnPresent)
            {
                var recField = dataGridView.CurrentRow.Tag as RecordField;
                shouldResetInheritedValue = dataGridView.CurrentCell.Value != null &&
                                            (recField == null
                                             || !recField.IsSharedConnectionParameter);
            }

            if (shouldResetInheritedValue)
            {
                dataGridView.CurrentCell.Value = null;
                dataGridView.CurrentCell.ReadOnly = true;
                dataGridView.EndEdit();
            }

            if (dataGridView.CurrentCell is DataGridViewCheckBoxCell ||
                dataGridView.CurrentCell is DataGridViewComboBoxCell)
            {
                dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }

            if (ItemData is DataflowItemDataSwitchCase 
                && dataGridView.CurrentCell.OwningColumn.HeaderText == FieldPropertyTypes.DefaultCase.GetDescription())
            {
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    // Every row is cleared first, then only the current row is set, so at most one
                    // row keeps DefaultCase checked.
                    row.Cells[FieldPropertyTypes.DefaultCase.GetDescription()].Value = false;
                }

                dataGridView.CurrentRow.Cells[FieldPropertyTypes.DefaultCase.GetDescription()].Value = true;
            }
        }

        /// <summary>
        /// Walks the row's cells with index i, pairing each cell with ColumnInfos[i] and values[i];
        /// this relies on BuildGrid having created columns in ColumnInfos order. Combo cells take
        /// the list item whose text matches the value case-insensitively, so "string" selects
        /// "String". If nothing matches, the cell keeps its value.
        /// </summary>
        private void FillCombos(BaseField field, DataGridViewRow row, object[] values = null)
        {
            var i = 0;
            foreach (DataGridViewCell cell in row.Cells)
            {
                FillDependentCombos(field, EditorSupport.ColumnInfos[i], cell);

                if (values != null)
                {
                    if (cell is DataGridViewComboBoxCell)
                    {
                        foreach (var info in (cell as DataGridViewComboBoxCell).Items)
                        {
                            if (values[i] != null && info.ToString().ToUpper() == values[i].ToString().ToUpper())
                            {
                                cell.Value = info;
                                break;
                            }
                        }
                    }
                    else
                        cell.Value = values[i];
                }

                ++i;
            }
        }

        /// <summary>
        /// Refreshes the item list of a combo cell that depends on the field. Non-combo cells and
        /// rows without a field are skipped, as is a selected combo that already has a filled data
        /// source. Property types without a case below are left untouched.
        /// </summary>
        private void FillDependentCombos(BaseField field, FieldPropertyInfo columnInfo, DataGridViewCell cell)
        {
            if (field == null)
                return;

            var combo = cell as DataGridViewComboBoxCell;

            if (combo == null)
                return;

            if (combo.DataSource != null && combo.Items.Count > 0 && combo.Selected)
                return;

            switch (columnInfo.FieldPropertyType)
            {
                case FieldPropertyTypes.DbDataType:
                    // The first database type is always selected here, and an empty DbDataTypeName
                    // is filled from it. FillCombos runs its value matching after this call, so a
                    // stored value can replace that selection.
                    combo.DataSource = (object[]) EditorSupport.GetDbTypes(field);

                    if (combo.DataSource != null && combo.Items.Count > 0)
                    {
                        combo.Value = combo.Items[0];
                        DbLayoutField dbField = field as DbLayoutField;

                        if (dbField != null && string.IsNullOrEmpty(dbField.DbDataTypeName))
                        {
                            dbField.DbDataTypeName = combo.Items[0].ToString();
                        }
                    }
                    else
                    {
                        combo.Value = null;
                    }

                    break;
                case FieldPropertyTypes.Format:
                    combo.DataSource = (object[]) EditorSupport.GetFormats(field);
                    break;
                case FieldPropertyTypes.ScdFieldType:
                    // Requires the item's layout to be a DbLayout whenever an ScdFieldType column
                    // exists. Applicable types come from the field's data type and are sorted by
                    // description.
                    List<string> scdTypes = ScdFieldTypeHelper.GetApplicableFieldTypes(field.DataType, !((DbLayout)ItemData.Layout).AllowsScd3AndScd6FieldRoles).Select(item => item.GetDescription()).ToList();
                    scdTypes.Sort();
                    combo.DataSource = scdTypes;
                    break;
                case FieldPropertyTypes.AggregateType:
                    var items = new List<object>();

                    // Every aggregate type except Verbatim is offered.
                    foreach (var item in (object[]) EditorSupport.GetAggregateTypes(field))
                    {
                        if (!item.ToString().Equals(AggregateMapFunctionType.Verbatim.GetDescription()))
                            items.Add(item);
                    }

                    combo.DataSource = items.ToArray();
                    break;
            }
        }

        /// <summary>
        /// Format cells lock when the row has no field. Destinations allow formats for six data
        /// types and sources only for Date. The HasOverrideParameter column is always read-only,
        /// and name and data type columns lock in read-only mode.
        /// </summary>
        private void HandleEnabling(BaseField field, FieldPropertyInfo columnInfo, DataGridViewColumn col)
        {
            DataGridViewRow row;
            switch (columnInfo.FieldPropertyType)
            {
                case FieldPropertyTypes.Format:
                    row = dataGridView.CurrentRow;

                    if (row == null) return;

                    if (field == null)
                    {
                        row.Cells[col.Name].ReadOnly = true;
                    }
                    else
                    {
                        if (((ISupportsFieldEditor) ItemData).IsDestination)
                        {
                            row.Cells[col.Name].ReadOnly = (field.DataType != DataType.Boolean &&
                                                            field.DataType != DataType.Decimal &&
                                                            field.DataType != DataType.Integer &&
                                                            field.DataType != DataType.Date &&
                                                            field.DataType != DataType.Real &&
                                                            field.DataType != DataType.String);
                        }
                        else
                        {
                            row.Cells[col.Name].ReadOnly = !(field.DataType == DataType.Date);
                        }
                    }

                    break;
                case FieldPropertyTypes.HasOverrideParameter:
                    col.ReadOnly = true;
                    break;
                case FieldPropertyTypes.FieldMemberName:
                case FieldPropertyTypes.DataType:
                    // This locks the whole column, and nothing in this method unlocks it again.
                    if (IsReadOnlyMode)
                        col.ReadOnly = true;

                    break;
            }
        }
        #endregion

        #region tree

        /// <summary>
        /// Clicking the node already shown is ignored, so unsaved grid state is not reloaded.
        /// </summary>
        private void metaObjectTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (_CurrentPath == e.Node.FullPath)
                return;

            RefreshGridLayout(e.Node);
        }

        private void metaObjectTree_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void RefreshGridLayout(TreeNode node)
        {
            ShowLayout(node);
        }

        /// <summary>
        /// Hides the node properties box and its splitter by default, and shows them with a
        /// property grid only for layouts that have node-level values.
        /// </summary>
        private void ShowNodeLevelProperties()
        {
            groupBoxNodeProperties.Visible = false;
            splitter1.Visible = false;

            var supportesNodeLevelValues = _SelectedLayout as IHasNodeLevelValues;

            if (supportesNodeLevelValues != null && supportesNodeLevelValues.HasNodeLevelValues)
            {
                groupBoxNodeProperties.Visible = true;
                splitter1.Visible = true;
                propertyGridNodeLevelProperties.SelectedObject = supportesNodeLevelValues.NodeSpecificValues;
            }
        }

        /// <summary>
        /// An ObjectNode shows its own layout. An ElementNode shows its parent object's layout but
        /// records the element's own path in _CurrentPath. Other node types, and element nodes
        /// without an ObjectNode parent, change nothing.
        /// </summary>
        private void ShowLayout(TreeNode node)
        {
            if (TopLayout == null)
                return;

            if (node is ObjectNode)
            {
                var path = new ObjectPath(((ObjectNode) node).FullPath);
                // The path is validated against TopLayout before its Meta is read and cast to
                // BaseLayout.
                path.Validate(TopLayout);

                _SelectedLayout = (BaseLayout) path.Meta;
                _CurrentPath = node.FullPath;
                dataGridView.Enabled = true;

                // The grid heading names the node only while the tree is visible.
                if (TreeVisible)
                    groupBoxLayoutEditor.Text = string.Format(Localizable.Strings.EditingElementsForP0, node.FullPath);

                FillGrid();
                ShowNodeLevelProperties();
            }
            else if (node is ElementNode)
            {
                var parentNode = node.Parent as ObjectNode;

                if (parentNode != null)
                {
                    var path = new ObjectPath(parentNode.FullPath);
                    path.Validate(TopLayout);

                    _SelectedLayout = (BaseLayout) path.Meta;
                    _CurrentPath = node.FullPath;
                    dataGridView.Enabled = true;

                    if (TreeVisible)
                        groupBoxLayoutEditor.Text =
                            string.Format(Localizable.Strings.EditingElementsForP0, node.FullPath);

                    FillGrid();
                    ShowNodeLevelProperties();
                }
            }
        }

        /// <summary>
        /// Copies the row's cell values in column order, the same order in which
        /// EditorSupport.GetValues supplied them to FillGrid.
        /// </summary>
        private object[] GetValues(DataGridViewRow row, string name)
        {
            var values = new object[row.Cells.Count];

            for (var i = 0; i < row.Cells.Count; i++)
                values[i] = row.Cells[i].Value;

            return values;
        }

        /// <summary>
        /// Counts rows, except the last, whose member name equals name exactly; the result is true
        /// from two matches on. Names A, B and A followed by the new row give 2, so true.
        /// </summary>
        private bool duplicateExists(string name)
        {
            var count = 0;

            var index = dataGridView.Columns[FieldPropertyTypes.FieldMemberName.GetDescription()].Index;

            // RowCount - 1 leaves out the last row, which is the placeholder row when adding rows
            // is allowed.
            for (var i = 0; i < dataGridView.RowCount - 1; i++)
            {
                if (dataGridView.Rows[i].Cells[index].Value != null)
                {
                    if (dataGridView.Rows[i].Cells[index].Value.ToString().Equals(name))
                        count++;
                }
            }

            return (count > 1);
        }

        /// <summary>
        /// Rebuilds every column from EditorSupport.ColumnInfos, choosing the editor type by
        /// property type. The loop index becomes each column's display index, which keeps columns
        /// in ColumnInfos order.
        /// </summary>
        protected virtual void BuildGrid()
        {
            dataGridView.Columns.Clear();

            var i = 0;
            foreach (var info in EditorSupport.ColumnInfos)
            {
                DataGridViewColumn column;

                switch (info.FieldPropertyType)
                {
                    case FieldPropertyTypes.DataType:
                        column = BuildDataTypeColumn();
                        break;
                    case FieldPropertyTypes.DbDataType:
                        column = BuildDbTypeColumn();
                        break;
                    case FieldPropertyTypes.SurvivorExpression:
                    case FieldPropertyTypes.SyncSurvivorExpression:
                    case FieldPropertyTypes.Expression:
                        column = BuildExpressionColumn();
                        break;
                    case FieldPropertyTypes.FactFieldType:
                        column = BuildFactFieldColumn();
                        break;
                    case FieldPropertyTypes.ScdFieldType:
                        column = BuildScdFieldColumn();
                        break;
                    case FieldPropertyTypes.Format:
                        column = BuildFormatColumn();
                        break;
                    case FieldPropertyTypes.SourceFieldPath:
                        column = BuildSourceFieldPathColumn();
                        break;
                    case FieldPropertyTypes.Alignment:
                        column = BuildAlignmentColumn();
                        break;
                    case FieldPropertyTypes.AggregateType:
                        column = BuildAggregateColumn();
                        break;
                    case FieldPropertyTypes.Regression:
                        column = BuildRegressionColumn();
                        break;
                    case FieldPropertyTypes.SurvivorValue:
                        column = BuildComboColumn(typeof(SurvivedValueType));
                        break;
                    case FieldPropertyTypes.MergeSurvivorValue:
                        column = BuildMergeSurvivorValueColumn();
                        break;
                    case FieldPropertyTypes.SyncSurvivorValue:
                        column = BuildSyncSurvivorValueColumn();
                        break;
                    case FieldPropertyTypes.CobolUsage:
                        column = BuildCObolUsageColumn();
                        break;
                    case FieldPropertyTypes.RestParameterLocation:
                        column = BuildRestParameterLocationColumn();
                        break;
                    case FieldPropertyTypes.FieldType:
                        column = BuildTextColumn();
                        // The field type column can never be edited by the user.
                        column.ReadOnly = true;
                        break;
					case FieldPropertyTypes.OverrideInheritedParameter:
                        column = BuildBooleanColumn();
                        break;
                    default:
                        column = BuildDefaultColumn(info);
                        break;
                }

                AddColumn(info, column, i);
                ++i;
            }

            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // Forwards the grid's popup menu requests to this control's PopupMenuRequested event.
            dataGridView.PopupMenuRequested += dataGridView_PopupMenuRequested;
            dataGridView.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
        }


        private DataGridViewColumn BuildSourceFieldPathColumn()
        {
          // Only built for items that implement IHasSourceFieldPaths; any other item would fail
          // this cast.
          var items =  ((IHasSourceFieldPaths)ItemData).SourceFieldPaths;
            
            return new DataGridViewComboBoxColumn() {DataSource = items, AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells};
        }

        /// <summary>
        /// Offers the descriptions of the given enum type as the combo box items.
        /// </summary>
        private DataGridViewColumn BuildComboColumn(Type type)
        {

            return new DataGridViewComboBoxColumn()
                       {DataSource = type.GetDescriptions(), AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells};
        }

        private DataGridViewColumn BuildSyncSurvivorValueColumn()
        {
            return new DataGridViewComboBoxColumn() { DataSource = typeof(SyncSurvivedValueType).GetDescriptions(), AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells };
        }

        private DataGridViewColumn BuildFactFieldColumn()
        {
            return new DataGridViewComboBoxColumn()
                       {DataSource = typeof (FactFieldType).GetDescriptions(), AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells};
        }

        private DataGridViewColumn BuildScdFieldColumn()
        {
            return new DataGridViewComboBoxColumn()
            {
                DataSource = typeof(ScdFieldType).GetDescriptions(),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            };
        }

        private DataGridViewColumn BuildMergeSurvivorValueColumn()
        {
            return new DataGridViewComboBoxColumn()
            {
                DataSource = typeof(MergeSurvivedValueType).GetDescriptions(),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            };
        }

        private DataGridViewColumn BuildRegressionColumn()
        {
            // Lists enum names rather than descriptions.
            return new DataGridViewComboBoxColumn
            {
                DataSource = typeof(FieldRegresionComparisonType).GetNames(),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            };
        }

        private DataGridViewColumn BuildAggregateColumn()
        {
            // Has no column-wide list; FillDependentCombos fills each cell from the field's own
            // aggregate types.
            return new DataGridViewComboBoxColumn
            {
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            };
        }

        private DataGridViewColumn BuildCObolUsageColumn()
        {
            return new DataGridViewComboBoxColumn()
            {
                DataSource = typeof(CobolUsage).GetNames(),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
            };
        }

        private DataGridViewColumn BuildDbTypeColumn()
        {
            // Has no column-wide list; each cell gets its database types from FillDependentCombos.
            return new DataGridViewComboBoxColumn {DataSource = null, AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells};
        }

        private DataGridViewColumn BuildAlignmentColumn()
        {
            return new DataGridViewComboBoxColumn
                       {DataSource = typeof (Alignment).GetDescriptions(), AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells};
        }

        private DataGridViewColumn BuildFormatColumn()
        {
            // The column offers every format; FillDependentCombos narrows each cell to the formats
            // valid for its field.
            return new DataGridViewComboBoxColumn {DataSource = (object[]) EditorSupport.GetAllFormats(), AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells};
        }

        private DataGridViewColumn BuildExpressionColumn()
        {
            // Requires ItemData to be a DataflowItemDataWithLayout. One interpreter is created per
            // grid build and shared by all cells in the column.
            return new ExpressionBoxColumn(((DataflowItemDataWithLayout) ItemData).CreateInterpreter(DesignerContext))
                       {AutoSizeMode = DataGridViewAutoSizeColumnMode.None, MinimumWidth = 200,
                           DefaultCellStyle = { WrapMode = DataGridViewTriState.False }};
        }

        private DataGridViewColumn BuildFunctionColumn()
        {
            return new DataGridViewComboBoxColumn();
        }

        private DataGridViewColumn BuildDataTypeColumn()
        {
            // Offers the DataType names after GetNamesWithFilter has applied the database data
            // types as its filter, sortable by clicking the header.
            return new DataGridViewComboBoxColumn
            {
                DataSource = typeof(DataType).GetNamesWithFilter(DataTypeExtensionMethods.GetDbDataTypes()),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                SortMode = DataGridViewColumnSortMode.Automatic
            };
        }

        private DataGridViewColumn BuildDefaultColumn(FieldPropertyInfo info)
        {
            // Boolean properties get a checkbox column; every other type gets a text column.
            return info.DataType != DataType.Boolean
                ? BuildTextColumn()
                : BuildBooleanColumn();
        }

        private DataGridViewColumn BuildTextColumn()
        {
            return new DataGridViewTextBoxColumn
                       {
                           AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells
                       };
        }

        /// <summary>
        /// Name and header text both come from info.Header, which is why other code can reach cells
        /// by property description. The Tag carries the info for the cell handlers. Setting
        /// AllCells here overrides the size mode chosen by the column builders.
        /// </summary>
        private void AddColumn(FieldPropertyInfo info, DataGridViewColumn column, int sequence)
        {
            // Every column is given string as its value type.
            DataGridViewColumn gridCol = SetColumnFormattingEx(column, info.Header, typeof (string), sequence);
            gridCol.Tag = info;
            gridCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridView.Columns.Add(gridCol);
        }

        private DataGridViewColumn BuildBooleanColumn()
        {
            return new DataGridViewCheckBoxColumn
                       {
                           AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader
                       };
        }

        private DataGridViewColumn BuildRestParameterLocationColumn()
        {
            // ReadOnly is the default filter. Shared REST connections use Undefined instead, and
            // REST outputs use Placeholder.
            RestParameterLocationType paramFilter = RestParameterLocationType.ReadOnly;

            if (ItemData is DataflowItemDataSharedRestApiConnection)
            {
                paramFilter = RestParameterLocationType.Undefined;
            }

            if (ItemData is DataflowItemDataRestOutput)
            {
                paramFilter = RestParameterLocationType.Placeholder;
            }

            return new DataGridViewComboBoxColumn() 
            { 
                DataSource = typeof(RestParameterLocationType).GetNamesWithFilter(paramFilter),     
                AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells,
                SortMode = DataGridViewColumnSortMode.Automatic
            };
        }

        public event MouseEventHandler PopupMenuRequested;
        /// <summary>
        /// Re-raises the grid's request with the grid as sender.
        /// </summary>
        void dataGridView_PopupMenuRequested(object sender, MouseEventArgs e)
        {
            PopupMenuRequested?.Invoke(sender, e);
        }

        /// <summary>
        /// Sets the value type, header text, name and display order on the column and returns it.
        /// </summary>
        protected DataGridViewColumn SetColumnFormattingEx(DataGridViewColumn column, string name, Type type, int index)
        {
            column.ValueType = type;
            column.HeaderText = name;
            column.Name = name;
            column.DisplayIndex = index;
            
            return column;
        }

        /// <summary>
        /// Only RecordFields are affected. A field that is not a shared parameter has its override
        /// forced to false and the override cell locked and greyed. A shared parameter keeps the
        /// override cell editable and locks the other cells unless the override is set. The field
        /// type cell is always locked.
        /// </summary>
        void HandleOverrideInheritParameterColumn(BaseField baseField, DataGridViewRow row)
        {
            var recordField = baseField as RecordField;
            if (recordField != null)
            {
                // overrideInheritedParameter cell style
                var overrideInheritedParameterDesc = FieldPropertyTypes.OverrideInheritedParameter.GetDescription();
                var fieldTypeDesc = FieldPropertyTypes.FieldType.GetDescription();

                ToggleCellReadOnly(row, overrideInheritedParameterDesc, !recordField.IsSharedConnectionParameter);
                if (!recordField.IsSharedConnectionParameter)
                {
                    // set OverrideInheritedParameter to false, ReadOnly
                    EditorSupport[FieldPropertyTypes.OverrideInheritedParameter].SetValue(baseField, false);
                    row.Cells[overrideInheritedParameterDesc].ReadOnly = true;
                }
                else
                {
                    ToogleCellReadOnly(row, !recordField.OverrideInheritedParameter);

                    row.Cells[overrideInheritedParameterDesc].Style.BackColor = row.DefaultCellStyle.BackColor;
                    row.Cells[overrideInheritedParameterDesc].ReadOnly = false;
                }

                row.Cells[fieldTypeDesc].ReadOnly = true;
            }
        }

        /// <summary>
        /// Locks the name cell of path parameters and unlocks it for all other parameter locations.
        /// </summary>
        void HandleUrlParameters(BaseField baseField, DataGridViewRow row)
        {
            var recordField = baseField as RecordField;
            if (recordField == null)
                return;

            var fieldNamePropDesc = FieldPropertyTypes.FieldMemberName.GetDescription();
            ToggleCellReadOnly(row, fieldNamePropDesc, recordField.ParameterType == RestParameterLocationType.Path);
        }

        /// <summary>
        /// Applies the lock or unlock to the cell of every column in ColumnInfos.
        /// </summary>
        void ToogleCellReadOnly(DataGridViewRow row, bool setReadOnly)
        {
            EditorSupport.ColumnInfos.ForEach(header => ToggleCellReadOnly(row, header.Header, setReadOnly));
        }
        void ToggleCellReadOnly(DataGridViewRow row, string header, bool setReadOnly)
        {
            // Locked cells are painted LightGray; unlocked cells return to the row's default
            // background.
            var backgroundColor = setReadOnly
                ? Color.FromKnownColor(KnownColor.LightGray)
                : row.DefaultCellStyle.BackColor;

            row.Cells[header].ReadOnly = setReadOnly;
            row.Cells[header].Style.BackColor = backgroundColor;
        }
        /// <summary>
        /// Rebuilds all rows from _SelectedLayout under the flag, which must not be null here. Each
        /// field becomes one row, followed by combo filling and value matching, tagging,
        /// verification and the optional REST handling. The first row ends up selected, and
        /// AllowUserToAddRows is applied.
        /// </summary>
        protected virtual void FillGrid()
        {
            _ModifedByRefresh = true;
            BaseLayout layout = _SelectedLayout;

            dataGridView.SuspendLayout();
            if (dataGridView.Rows.Count > 0)
            {
                dataGridView.Rows.Clear();
            }

            foreach (BaseField field in layout.Fields)
            {
                object[] values = EditorSupport.GetValues(field);
                // Rows.Add returns the index of the new row.
                var row = dataGridView.Rows.Add(values);
                FillCombos(field, dataGridView.Rows[row], values);
                // The Tag links the row to its field, which UpdateLayoutFields, deletion and the
                // move commands rely on.
                dataGridView.Rows[row].Tag = field;
                VerifyFieldAndDisplayError(dataGridView.Rows[row], field);

                if (IsOverrideInheritedParameterColumnPresent)
                {
                    HandleOverrideInheritParameterColumn(field, dataGridView.Rows[row]);
                }
                if (IsRestOpenApi)
                {
                    HandleUrlParameters(field, dataGridView.Rows[row]);
                }
            }

            dataGridView.DisplayRowNumbers = true;

            if (dataGridView.Rows.Count > 0)
            {
                // Row 0 is deselected and then selected again, so it ends up as the selected row.
                dataGridView.Rows[0].Selected = false;
                dataGridView.Rows[0].Selected = true;
            }

            dataGridView.AllowUserToAddRows = AllowUserToAddRows;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.ResumeLayout();
            _ModifedByRefresh = false;
        }

        /// <summary>
        /// Raises MetaModified for any tree change, then reloads the grid for the changed object's
        /// parent when that parent has a node in the tree.
        /// </summary>
        private void metaObjectTree_OnTreeUpdated(object sender, IMetaObject metaObject)
        {
            RaiseMetaModified();

            if (metaObject.Parent != null)
            {
                TreeNode parentNode = metaObjectTree.FindNode(new ObjectPath(metaObject.Parent));
                if (parentNode != null)
                {
                    RefreshGridLayout(parentNode);
                }
            }
        }

        #endregion

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            navigationBarPanelTree.Text = Localizable.Controls.LayoutEditorControl_navigationBarPanelTree_Text;
            toolbar.Text = Localizable.Controls.LayoutEditorControl_toolbar_Text;
            groupBoxNodeProperties.Text = Localizable.Controls.LayoutEditorControl_groupBoxNodeProperties_Text;
            // Tree node FullPath values, which ShowLayout turns into ObjectPaths and keeps in
            // _CurrentPath, are built with this separator.
            metaObjectTree.PathSeparator = Localizable.Controls.LayoutEditorControl_metaObjectTree_PathSeparator;
        }
    }
}
