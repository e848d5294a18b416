/*
 * Edits a list of client-to-server path mappings, with a grid above an edit panel. The grid shows
 * the entries of CurrentInstance. Selecting a row loads that row into CurrentMapping, which fills
 * the editing controls, and SaveMapping writes the controls back and updates the list. Two
 * mappings count as the same when their Linux flag matches and their trimmed client paths compare
 * equal ordinally; removal and the duplicate prompt both use this key. The toolbar commands come
 * from PathMappingControlToolbarBuilder and are re-evaluated after each refresh and each change of
 * CurrentMapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.Localization;
using Binding = System.Windows.Data.Binding;
using Button = System.Windows.Controls.Button;
using Control = System.Windows.Controls.Control;
using Label = System.Windows.Controls.Label;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for ServerPathMappingControlWpf.xaml
    /// </summary>
    public partial class ServerPathMappingControlWpf : BaseUserControlWPF
    {
        /// <summary>
        /// The list being edited; assigning it through CurrentInstance rebuilds the grid.
        /// </summary>
        private ServerPathMappingList _currentInstance;
        /// <summary>
        /// Backing field of the mapping shown in the edit panel; null disables the editing
        /// controls.
        /// </summary>
        private ServerPathMapping _currentMapping;
        /// <summary>
        /// Index of the grid row being edited; -1 after a refresh and for a new mapping, so
        /// SaveMapping treats both of these as an add.
        /// </summary>
        private int _currentMappingIndex;
        /// <summary>
        /// True while PopulateGrid clears and refills the grid, so the selection changes that
        /// causes are not taken as user selection.
        /// </summary>
        private bool _isSelfRefresh;

        public delegate void PathMappingImported(ServerPathMappingList serverPathMappings);
        /// <summary>
        /// Public delegate field, invoked after an import has replaced and redisplayed the list.
        /// </summary>
        public PathMappingImported OnPathMappingImported;

        public ServerPathMappingList CurrentInstance
        {
            get => _currentInstance;
            set
            {
                _currentInstance = value;
                // Every assignment, even of the same list, rebuilds the grid and drops the mapping
                // being edited.
                RefreshView();
            }
        }

        public ServerPathMapping CurrentMapping
        {
            get => _currentMapping;
            set
            {
                _currentMapping = value;
                RefreshCurrentEditingControls();
            }
        }

        public ServerPathMappingControlWpf()
        {
            // Init wpf controls
            InitializeComponent();
            // The toolbar is built once, after InitializeComponent has created the ToolBar element
            // it fills.
            BuildToolBar();
        }

        public void ImportServerPathMappings(ServerPathMappingList serverPathMappings)
        {
            CurrentInstance = serverPathMappings;
            // Listeners run after the grid already shows the imported list.
            OnPathMappingImported?.Invoke(serverPathMappings);
        }

        private void BuildToolBar()
        {
            var builder = new PathMappingControlToolbarBuilder(this);
            builder.BuildToolbar(ToolBar);
        }

        protected override void RefreshView()
        {
            CurrentMapping = null;
            _currentMappingIndex = -1;
            // PopulateGrid selects row 0 after this reset, so with a non-empty list the first
            // mapping is loaded for editing at once; with an empty list CurrentMapping stays null.
            PopulateGrid();
            IdeManager.Instance.RefreshEnabledDisabled(ToolBar.CommandLinks);
        }

        private void RefreshCurrentEditingControls()
        {
            // Enable state follows CurrentMapping before anything is filled in, so a null mapping
            // ends with empty, disabled controls.
            HandleEnableDisable();
            ClearControls();
            if (CurrentMapping == null) return;

            WindowsPathControl.FilePath = new FilePath(CurrentMapping.ClientPath, true);
            TextBoxServerPath.Text = CurrentMapping.ServerPath;
            IsLinuxMappedPathCtrl.IsChecked = CurrentMapping.IsLinuxMappedPath;
        }

        private void ClearControls()
        {
            WindowsPathControl.FilePath = new FilePath();
            TextBoxServerPath.Text = string.Empty;
            IsLinuxMappedPathCtrl.IsChecked = false;
        }

        public void AddNewMapping()
        {
            // Clearing the selection raises SelectionChanged with -1, which InitMappingEdit
            // ignores, so the new empty mapping set next is not overwritten.
            DataGridViewPathMappings.SelectedIndex = -1;
            CurrentMapping = new ServerPathMapping();
            // Index -1 sends SaveMapping to the add branch with its duplicate prompt.
            _currentMappingIndex = -1;
        }

        public void DeleteMapping()
        {
            if (CurrentMapping == null) return;

            // Removal matches by key, not by reference, so the first list entry equal to the
            // edited mapping is removed.
            RemoveMappingFromCurrentInstance(CurrentMapping);

            RefreshView();
        }

        private void RemoveMappingFromCurrentInstance(ServerPathMapping serverPathMapping)
        {
            if (serverPathMapping == null) return;

            var duplicateMapping = CurrentInstance.FirstOrDefault(x =>
                x.IsLinuxMappedPath == serverPathMapping.IsLinuxMappedPath &&
                string.CompareOrdinal(x?.ClientPath?.Trim(), serverPathMapping.ClientPath?.Trim()) == 0);
            if (duplicateMapping != null) CurrentInstance.Remove(duplicateMapping);
        }

        public void SaveMapping()
        {
            if (_currentMapping == null) return;

            // Values are written into _currentMapping before validation; VerifyCurrentMapping
            // throws on a blank client path before the list is touched.
            _currentMapping.ServerPath = TextBoxServerPath.Text.Trim();
            _currentMapping.ClientPath = WindowsPathControl.FilePath.Path;
            _currentMapping.IsLinuxMappedPath = IsLinuxMappedPathCtrl.IsChecked.GetValueOrDefault();

            VerifyCurrentMapping();

            // Any selected row, including row 0, is replaced; only -1 lands in the add branch.
            if (_currentMappingIndex >= 0)
            {
                //replace modified mapping
                for (var i = 0; i < DataGridViewPathMappings.Items.Count; i++)
                {
                    var item = DataGridViewPathMappings.Items[i] as ServerPathMapping;
                    if (item == null) continue;

                    if (i == _currentMappingIndex)
                    {
                        // The loop only locates the grid row at _currentMappingIndex. The old
                        // entry is removed by key and the edited mapping is appended, so it moves
                        // to the end: saving row 0 of A, B, C gives B, C, A', and the refreshed
                        // grid then selects B.
                        RemoveMappingFromCurrentInstance(item);
                        CurrentInstance.Add(_currentMapping);
                        break;
                    }
                }
            }
            else
            {
                // For example, a mapping whose trimmed client path and Linux flag equal those of
                // an existing entry is found as a duplicate, and the user is asked before it is
                // replaced.
                var duplicateFound = CurrentInstance.Exists(x =>
                    x.IsLinuxMappedPath == _currentMapping.IsLinuxMappedPath &&
                    string.CompareOrdinal(x?.ClientPath?.Trim(), _currentMapping.ClientPath?.Trim()) == 0);

                var message = string.Format(Localizable.Messages.ServerPathMapping_ConfirmClientPathReplace_P0.Text, _currentMapping.ClientPath?.Trim());

                // Answering No returns before any change, leaving the list and the grid as they
                // were.
                if (duplicateFound
                    && MessageBoxWPF.Show(message, "Confirmation", System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.No)
                    return;

                //add new mapping
                RemoveMappingFromCurrentInstance(_currentMapping);

                // Because the matching entry was removed first, a duplicate is replaced rather
                // than added a second time.
                CurrentInstance.Add(_currentMapping);

                //refresh grid 
                if (duplicateFound)
                {
                    PopulateGrid();
                }
                else
                {
                    DataGridViewPathMappings.Items.Add(_currentMapping);
                    DataGridViewPathMappings.SelectedItem = _currentMapping;
                }
            }

            // The grid is refilled in every case, so the direct add above only matters until this
            // line. The index is reset first, so the row selected there is loaded as a fresh copy.
            _currentMappingIndex = -1;
            PopulateGrid();
        }

        private void HandleEnableDisable()
        {
            var enables = _currentMapping != null;
            TextBoxServerPath.IsEnabled = enables;
            WindowsPathControl.IsEnabled = enables;
            IsLinuxMappedPathCtrl.IsEnabled = enables;
            IdeManager.Instance.RefreshEnabledDisabled(ToolBar.CommandLinks);
        }

        private void VerifyCurrentMapping()
        {
            // A blank or whitespace client path throws with a localized message, and the exception
            // propagates out of SaveMapping.
            if (string.IsNullOrWhiteSpace(_currentMapping.ClientPath))
                throw new Exception(Localizable.Messages.ServerPathMapping_ClientPathNotProvided.Text);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            GroupBox1.Header = Localizable.Controls.ServerPathMappingControl_EditMapping_Text;
            GroupBox2.Header = Localizable.Controls.ServerPathMappingControl_PathMappings_Text;
            IsLinuxMappedPathCtrl.Content = Localizable.Controls.ServerPathMappingControl_IsLinuxMapping_Text;
            // The field labels get a trailing colon appended to the localized text.
            LabelServerPath.Content = Localizable.Controls.ServerPathMappingControl_ServerPath_Text + ":";

            WindowsPathControl.FilePathLabelText = Localizable.Controls.ServerPathMappingControl_FilePathLabelText_Text + ":";
            WindowsPathControl.Description = Localizable.Controls.ServerPathMappingControl_ClientPath_Text + ":";
        }

        private void PopulateGrid()
        {
            _isSelfRefresh = true;
            DataGridViewPathMappings.Items.Clear();
            foreach (var pathMapping in CurrentInstance)
                DataGridViewPathMappings.Items.Add(pathMapping);
            _isSelfRefresh = false;

            if(DataGridViewPathMappings.Items.Count > 0)
                DataGridViewPathMappings.SelectedIndex = 0;
        }

        private void DataGridViewPathMappings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isSelfRefresh) return;
            InitMappingEdit(DataGridViewPathMappings.SelectedIndex);
        }

        private void InitMappingEdit(int gridRowIndex)
        {
            // -1 arrives when the selection is cleared, as in AddNewMapping or while the grid is
            // emptied.
            if (gridRowIndex < 0) return;

            var mapping = DataGridViewPathMappings.Items[gridRowIndex] as ServerPathMapping;
            if (mapping == null) return;

            // Reselecting the row already being edited keeps the unsaved values in the controls
            // instead of reloading them.
            if (_currentMappingIndex == gridRowIndex) return;

            _currentMappingIndex = gridRowIndex;

            // Edits stay in the controls and reach the object returned by
            // CloneWithXmlSerialization only in SaveMapping, which then swaps it into the list by
            // key.
            CurrentMapping = XmlConverter.CloneWithXmlSerialization(mapping, false);
        }

        private void dataGridViewPathMappings_OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based numbers, so row index 0 is labeled 1.
            e.Row.Header = (e.Row.GetIndex() + 1).ToString();
        }
    }
}
