/*
 * Shows a list of server path mappings in a read-only grid and lets the user edit one mapping at a
 * time in the controls below it. Picking a grid row loads an XML-serialized clone of that row's
 * mapping into CurrentMapping, so edits never touch the list until SaveMapping runs. SaveMapping
 * either replaces the mapping behind the row being edited or adds a new one, asking before it
 * overwrites an entry with the same client path and Linux flag. _CurrentMappingIndex ties the edit
 * area to a grid row, and _IsSelfRefresh stops grid selection events from loading rows while the
 * grid is being refilled.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public partial class ServerPathMappingControl : BaseUserControl
    {
        /// <summary>
        /// Called by ImportServerPathMappings after the new list is in place and the view has been
        /// rebuilt.
        /// </summary>
        public delegate void PathMappingImported(ServerPathMappingList serverPathMappings);
        public PathMappingImported OnPathMappingImported;

        #region Properties
        /// <summary>
        /// Setting this, even to null, clears and refills the edit controls and updates which
        /// controls and toolbar commands are enabled.
        /// </summary>
        public ServerPathMapping CurrentMapping
        {
            get
            {
                return _CurrentMapping;
            }
            set
            {
                _CurrentMapping = value;
                RefreshCurrentEditingControls();
            }
        }

        /// <summary>
        /// The getter creates an empty list on first read, so callers never get null. The setter
        /// resets the edit area and rebuilds the grid.
        /// </summary>
        public ServerPathMappingList CurrentInstance
        {
            get
            {
                return _CurrentInstance ?? (_CurrentInstance = new ServerPathMappingList());
            }
            set
            {
                _CurrentInstance = value;
                RefreshView();
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The edit controls are enabled only while a mapping is loaded, and the toolbar commands
        /// are re-evaluated to match.
        /// </summary>
        private void HandleEnableDisable()
        {
            bool flag = CurrentMapping != null;
            textBoxSmbPath.Enabled
                = windowsPathControl.Enabled
                = IsLinuxMappedPathCtrl.Enabled
                = flag;

            IdeManager.Instance.RefreshEnabledDisabled(toolBar.CommandLinks);
        }
        #endregion

        #region Actions
        /// <summary>
        /// The designer controls must exist before the toolbar and grid columns are added to them.
        /// </summary>
        public ServerPathMappingControl()
        {
            InitializeComponent();
            BuildToolBar();
            BuildGrid();
        }

        /// <summary>
        /// The list is shown first and then subscribers are told, so a handler sees the refreshed
        /// grid.
        /// </summary>
        public void ImportServerPathMappings(ServerPathMappingList serverPathMappings)
        {
            CurrentInstance = serverPathMappings;
            OnPathMappingImported?.Invoke(serverPathMappings);
        }

        private void BuildToolBar()
        {
            var toolbarUpdateService = new PathMappingControlToolbarBuilder(this);
            toolbarUpdateService.BuildToolbar(toolBar);
        }

        /// <summary>
        /// The index is reset to -1 after the mapping is cleared. PopulateGrid then selects the
        /// first row, and that selection can load row 1 into the edit area.
        /// </summary>
        public void RefreshView()
        {
            CurrentMapping = null;
            _CurrentMappingIndex = -1;
            PopulateGrid();
            IdeManager.Instance.RefreshEnabledDisabled(toolBar.CommandLinks);
        }

        /// <summary>
        /// The controls are cleared first, so a null mapping leaves them empty and disabled.
        /// </summary>
        private void RefreshCurrentEditingControls()
        {
            HandleEnableDisable();

            ClearControls();

            if (CurrentMapping == null)
            {
                return;
            }
            windowsPathControl.FilePath = new FilePath(CurrentMapping.ClientPath,true);
            textBoxSmbPath.Text = CurrentMapping.ServerPath;
            IsLinuxMappedPathCtrl.Checked = CurrentMapping.IsLinuxMappedPath;
        }

        private void ClearControls()
        {
            windowsPathControl.FilePath = new FilePath();
            textBoxSmbPath.Text = string.Empty;
            IsLinuxMappedPathCtrl.Checked = false;
        }

        /// <summary>
        /// Selection is cleared before the blank mapping is set. A deselection event that fires
        /// later would see a different index and load the deselected row over the new mapping.
        /// </summary>
        public void AddNewMapping()
        {
            dataGridViewPathMappings.ClearSelection();
            CurrentMapping = new ServerPathMapping();
            // Index 0 matches no grid row (rows start at 1), so SaveMapping treats this as an add.
            _CurrentMappingIndex = 0;
        }

        /// <summary>
        /// Removal matches on client path and Linux flag rather than on the object, because
        /// CurrentMapping is a clone of the list entry.
        /// </summary>
        public void DeleteMapping()
        {
            if (CurrentMapping == null)
            {
                return;
            }
            RemoveMappingFromCurrentInstance(CurrentMapping);
            RefreshView();
        }

        private void RemoveMappingFromCurrentInstance(ServerPathMapping serverPathMapping)
        {
            if (serverPathMapping == null)
            {
                return;
            }
            // A mapping's key is its Linux flag plus its trimmed client path. Two null client
            // paths compare equal. Only the first match is removed.
            var mapping = CurrentInstance.Where(x => x.IsLinuxMappedPath == serverPathMapping.IsLinuxMappedPath
                                                     && string.Compare(x?.ClientPath?.Trim(), serverPathMapping.ClientPath?.Trim()) == 0)
                                         .FirstOrDefault();
            if (mapping != null)
            {
                CurrentInstance.Remove(mapping);
            }
        }

        /// <summary>
        /// The control values are written into the working clone before validation, so a failed
        /// save keeps the user's input in the edit area.
        /// </summary>
        public void SaveMapping()
        {
            if (_CurrentMapping == null)
            {
                return;
            }
            _CurrentMapping.ServerPath = textBoxSmbPath.Text.Trim();
            _CurrentMapping.ClientPath = windowsPathControl.FilePath.Path;
            _CurrentMapping.IsLinuxMappedPath = IsLinuxMappedPathCtrl.Checked;

            // Throws when the client path is blank, which leaves the list and grid unchanged.
            VerifyCurrentMapping();
            // A positive index means an existing row is being edited. Zero or -1 means the mapping
            // is new.
            if (_CurrentMappingIndex > 0)
            {
                // The row is found by its Index cell value rather than by position, so the search
                // does not depend on row order.
                foreach (object obj in dataGridViewPathMappings.Rows)
                {
                    var row = obj as DataGridViewRow;
                    if (row != null &&
                        (int)row.Cells[0].Value == _CurrentMappingIndex)
                    {
                        var oldMapping = row.Tag as ServerPathMapping;
                        row.SetValues(new object[]
                                               {
                                                   _CurrentMappingIndex,
                                                   _CurrentMapping.ClientPath,
                                                   _CurrentMapping.ServerPath,
                                                   _CurrentMapping.IsLinuxMappedPath ? "Yes" : "No"
                                               });
                        row.Tag = _CurrentMapping;
                        // The old row mapping is removed before the edited one is added, so the
                        // list keeps one entry for this row. The match is made by reference to
                        // the instance held in the row.
                        CurrentInstance.Remove(oldMapping);
                        CurrentInstance.Add(CurrentMapping);
                        // A fresh clone is kept for further editing, so the instance now stored in
                        // the list and row is not changed by later edits.
                        _CurrentMapping = XmlConverter.CloneWithXmlSerialization(_CurrentMapping);
                        break;
                    }
                }
            }
            else
            {
                // For example, if an entry with client path "C:\data" and flag No already exists,
                // saving " C:\data " with No is a duplicate after trimming.
                var isDuplicateMapping = CurrentInstance.Exists(x => x.IsLinuxMappedPath == _CurrentMapping.IsLinuxMappedPath
                                                                    && string.Compare(x?.ClientPath?.Trim(), _CurrentMapping.ClientPath?.Trim()) == 0);

                string message = String.Format(Localizable.Messages.ServerPathMapping_ConfirmClientPathReplace_P0.Text,
                                               _CurrentMapping.ClientPath?.Trim());

                if (isDuplicateMapping &&
                        InfoBox.ShowYesNo(this,message) == DialogResult.No)
                {
                    return;
                }
                // When the user confirms, the old entry with the same key is removed before the
                // new one is added, so the key stays unique.
                RemoveMappingFromCurrentInstance(CurrentMapping);
                CurrentInstance.Add(CurrentMapping);
                // Removing an entry shifts the sequential numbering, so the whole grid is rebuilt.
                // Without a duplicate, one row is appended.
                if (isDuplicateMapping)
                {
                    PopulateGrid();
                }
                else
                {
                    // After the Add, Count equals the new entry's 1-based position. Three entries
                    // become four, so the new row gets index 4, matching what PopulateGrid would
                    // give it.
                    var newIndex = CurrentInstance.Count;
                    dataGridViewPathMappings.Rows.Add(newIndex,
                                                      _CurrentMapping.ClientPath,
                                                      _CurrentMapping.ServerPath,
                                                      _CurrentMapping.IsLinuxMappedPath ? "Yes" : "No");
                    dataGridViewPathMappings.Rows[dataGridViewPathMappings.RowCount - 1].Tag = _CurrentMapping;
                    dataGridViewPathMappings.Rows[dataGridViewPathMappings.RowCount - 1].Selected = true;
                }
            }
        }

        /// <summary>
        /// Only the client path is required; an empty server path is accepted.
        /// </summary>
        private void VerifyCurrentMapping()
        {
            if (string.IsNullOrWhiteSpace(_CurrentMapping.ClientPath))
            {
                throw new Exception(Localizable.Messages.ServerPathMapping_ClientPathNotProvided.Text);
            }
        }

        /// <summary>
        /// Replaces the designer's fixed texts with localized ones and appends a colon to the field
        /// labels.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBox1.Text = Localizable.Controls.ServerPathMappingControl_EditMapping_Text;
            groupBox2.Text = Localizable.Controls.ServerPathMappingControl_PathMappings_Text;
            IsLinuxMappedPathCtrl.Text = Localizable.Controls.ServerPathMappingControl_IsLinuxMapping_Text;
            labelSmbPath.Text = Localizable.Controls.ServerPathMappingControl_ServerPath_Text + ":";
            windowsPathControl.FilePathLabelText = Localizable.Controls.ServerPathMappingControl_FilePathLabelText_Text +":";
            windowsPathControl.Description = Localizable.Controls.ServerPathMappingControl_ClientPath_Text + ":";
        }


        private ServerPathMappingList _CurrentInstance;
        private ServerPathMapping _CurrentMapping;
        /// <summary>
        /// -1 means no mapping is loaded, 0 means a new unsaved mapping, and a positive value is
        /// the Index cell of the grid row being edited.
        /// </summary>
        private int _CurrentMappingIndex;
        /// <summary>
        /// True while PopulateGrid refills the grid, so the selection handlers ignore the rows it
        /// adds.
        /// </summary>
        private bool _IsSelfRefresh;

        /// <summary>
        /// Rows are numbered 1, 2, 3… in list order, and each row's Tag holds its list entry.
        /// InitMappingEdit and SaveMapping depend on both.
        /// </summary>
        private void PopulateGrid()
        {
            _IsSelfRefresh = true;
            dataGridViewPathMappings.Rows.Clear();
            var index = 1;
            foreach (var mapping in CurrentInstance)
            {
                dataGridViewPathMappings.Rows.Add(index, mapping.ClientPath, mapping.ServerPath, mapping.IsLinuxMappedPath ? "Yes" : "No");
                dataGridViewPathMappings.Rows[dataGridViewPathMappings.RowCount - 1].Tag = mapping;
                index++;
            }
            _IsSelfRefresh = false;
            // The flag is already reset here on purpose, so selecting the first row does load it
            // into the edit area.
            if (dataGridViewPathMappings.RowCount > 0)
            {
                dataGridViewPathMappings.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// The Index column must be first, because cell 0 is read as an int to find rows.
        /// </summary>
        private void BuildGrid()
        {
            dataGridViewPathMappings.RowHeadersVisible = true;
            dataGridViewPathMappings.MultiSelect = false;
            dataGridViewPathMappings.AllowUserToResizeRows = false;

            var indexColumn = new DataGridViewTextBoxColumn
                              {
                                  HeaderText = Localizable.Controls.ServerPathMappingControl_Index_Text,
                                  Name = "Index",
                                  ReadOnly = true,
                                  AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader
                              };
            dataGridViewPathMappings.Columns.Add(indexColumn);
            indexColumn.HeaderCell.SortGlyphDirection = SortOrder.Ascending;

            var clientPathColumn = new DataGridViewTextBoxColumn
                                       {
                                           HeaderText = Localizable.Controls.ServerPathMappingControl_ClientPath_Text,
                                           Name = "ClientPath",
                                           ReadOnly = true,
                                           AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
                                       };
            dataGridViewPathMappings.Columns.Add(clientPathColumn);
            var serverPathColumn = new DataGridViewTextBoxColumn
                                       {
                                           HeaderText = Localizable.Controls.ServerPathMappingControl_ServerPath_Text,
                                           Name = "ServerPath",
                                           ReadOnly = true,
                                           AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
                                       };
            dataGridViewPathMappings.Columns.Add(serverPathColumn);
            var IsLinuxPathColumn = new DataGridViewTextBoxColumn
                                      {
                                          HeaderText = Localizable.Controls.ServerPathMappingControl_IsLinuxPath_Text,
                                          Name= "IsLinuxPath",
                                          ReadOnly=true,
                                          AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader
                                      };
            dataGridViewPathMappings.Columns.Add(IsLinuxPathColumn);
            // Clicks and selection changes on rows or cells all go through InitMappingEdit, which
            // ignores repeats for the row already loaded.
            dataGridViewPathMappings.CellClick += DataGridViewPathMappings_CellClick;
            dataGridViewPathMappings.RowStateChanged += DataGridViewPathMappings_RowStateChanged;
            dataGridViewPathMappings.CellStateChanged += DataGridViewPathMappings_CellStateChanged;
            dataGridViewPathMappings.Sort(indexColumn, System.ComponentModel.ListSortDirection.Ascending);
        }

        /// <summary>
        /// The Selected state changes both when a cell is selected and when it is deselected.
        /// Header cells (row -1) and self-refreshes are skipped.
        /// </summary>
        private void DataGridViewPathMappings_CellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e)
        {
            if (e.StateChanged != DataGridViewElementStates.Selected || e.Cell.RowIndex < 0 || _IsSelfRefresh)
            {
                return;
            }
            InitMappingEdit(e.Cell.RowIndex);
        }

        private void DataGridViewPathMappings_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            if (e.StateChanged != DataGridViewElementStates.Selected || e.Row.Index < 0 || _IsSelfRefresh)
            {
                return;
            }
            InitMappingEdit(e.Row.Index);
        }

        private void DataGridViewPathMappings_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || _IsSelfRefresh)
            {
                return;
            }
            InitMappingEdit(e.RowIndex);
        }

        /// <summary>
        /// Rows whose Tag is not a mapping are ignored.
        /// </summary>
        private void InitMappingEdit(int gridRowIndex)
        {
            var mapping = dataGridViewPathMappings.Rows[gridRowIndex].Tag as ServerPathMapping;
            if (mapping != null)
            {
                var index = (int)dataGridViewPathMappings.Rows[gridRowIndex].Cells[0].Value;
                // Several events fire for one click. Without this check each of them would reload
                // the row and throw away unsaved edits.
                if (this._CurrentMappingIndex != index)
                {
                    _CurrentMappingIndex = index;
                    // A clone is loaded so that edits stay apart from the list entry and the row's
                    // Tag until SaveMapping runs.
                    CurrentMapping = XmlConverter.CloneWithXmlSerialization(mapping);
                }
            }
        }
        #endregion
    }
}
