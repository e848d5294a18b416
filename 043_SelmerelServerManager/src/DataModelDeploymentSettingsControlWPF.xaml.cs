/*
 * A WPF panel that edits one VirtualDataModelInfo deployment in place: its name, archive path,
 * selected virtual data model, cache database and pause-caching flag. Assigning CurrentDeployment
 * refills every control while _refresh is set, so the change handlers do not write those values
 * back; user edits go straight into the deployment object. Assigning Deployments starts a
 * background task that fills ItemCache with the model names found in each deployment's archive.
 * The combo box drop-down then reads from that cache instead of reopening the archive. Event
 * handlers are attached in OnLoaded and detached in OnUnloaded.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Selmerel.UserInterface.Factory;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using FilePath = Selmerel.Core.FilePath;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for DataModelDeploymentSettingsControlWPF.xaml
    /// </summary>
    public partial class DataModelDeploymentSettingsControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// Set for the whole of RefreshDeployment; every change handler returns at once while it is
        /// true, so values pushed into controls by code are not copied back into the deployment.
        /// </summary>
        private bool _refresh;

        /// <summary>
        /// Maps an archive or project path to its model names. It is concurrent because LoadCache()
        /// fills it on a thread-pool task while the UI thread reads it.
        /// </summary>
        private ConcurrentDictionary<string, List<string>> ItemCache { get; } = new();

        /// <summary>
        /// The control starts disabled and stays so until a non-null CurrentDeployment is assigned.
        /// </summary>
        public DataModelDeploymentSettingsControlWPF()
        {
            InitializeComponent();
            IsEnabled = false;
            ButtonDbInfo.Visibility = Visibility.Hidden;
            ButtonDbInfo.Visibility = Visibility.Hidden;
            LabelDbInfoDescription.Visibility = Visibility.Hidden;

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Detaches the same four handlers that OnLoaded attaches, so a control that is loaded
        /// again does not end up subscribed twice.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            TextBoxName.TextChanged -= TextBoxName_TextChanged;
            filePathArchive.FilePathChanged -= FilePathArchive_FilePathChanged;
            ComboBoxVirtualDataModel.KeyDown -= VirtualModelCombo_KeyPress;
            ButtonDbInfo.Click -= ButtonDbInfo_Click;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            TextBoxName.TextChanged += TextBoxName_TextChanged;
            filePathArchive.FilePathChanged += FilePathArchive_FilePathChanged;
            // Restricts the path picker to archive files.
            filePathArchive.FileTypes = [FileType.Archive];
            ComboBoxVirtualDataModel.KeyDown += VirtualModelCombo_KeyPress;
            ButtonDbInfo.Click += ButtonDbInfo_Click;
        }

        private VirtualDataModelInfo _currentDeployment;
        /// <summary>
        /// Any assignment, including null, rebuilds the controls through RefreshDeployment.
        /// Handlers later change the assigned object itself.
        /// </summary>
        public VirtualDataModelInfo CurrentDeployment
        {
            get => _currentDeployment;
            set
            {
                _currentDeployment = value;
                RefreshDeployment();
            }
        }

        private VirtualDataModelInfo[] _deployments;
        /// <summary>
        /// The setter returns immediately; LoadCache() runs on a thread-pool task that is not
        /// awaited, so the cache fills some time afterwards.
        /// </summary>
        public VirtualDataModelInfo[] Deployments
        {
            get => _deployments;
            set 
            { 
                _deployments = value; 
                Task.Factory.StartNew(LoadCache); 
            }
        }

        /// <summary>
        /// Reloads one path on the calling thread. A null result (empty path or missing file)
        /// leaves any existing entry alone; otherwise TryRemove then TryAdd replaces the old list.
        /// </summary>
        private void LoadCache(string projectPath)
        {
            var list = GetModelListForProjectOrArchive(projectPath);
            if (list == null) return;

            ItemCache.TryRemove(projectPath, out _);
            ItemCache.TryAdd(projectPath, list);
        }

        /// <summary>
        /// Skips null deployments, null archive paths, blank UNC paths and paths whose list comes
        /// back null, caching every remaining archive under its UNC path.
        /// </summary>
        private void LoadCache()
        {
            if (Deployments == null) return;

            foreach (var deployment in Deployments)
            {
                if (string.IsNullOrWhiteSpace(deployment?.ArchiveFilePath?.UncPath)) continue;

                var list = GetModelListForProjectOrArchive(deployment.ArchiveFilePath.UncPath);
                if (list == null) continue;

                ItemCache.TryRemove(deployment.ArchiveFilePath.UncPath, out _);
                ItemCache.TryAdd(deployment.ArchiveFilePath.UncPath, list);
            }
        }

        /// <summary>
        /// Picks a reader by extension: a project yields its .vmdl items, an archive its Vmdl and
        /// VirtualDataModelFolder entries. It returns null for an empty or missing path and
        /// otherwise a list, which is empty for any other extension.
        /// </summary>
        private List<string> GetModelListForProjectOrArchive(string projectPath)
        {
            if (string.IsNullOrEmpty(projectPath)) return null;
            if (!Selmerel.Core.FilePath.FileExists(projectPath)) return null;
            var list = new List<string>();
            try
            {
                var ext = Path.GetExtension(projectPath);
                if (ext == FileType.Project.GetExtention().ToLower())
                {
                    var project = Project.Load(projectPath);
                    var modelItems = project.GetPathItems();
                    foreach (var projectItem in modelItems)
                    {
                        if (Path.GetExtension(projectItem.Key).ToLower() == FileType.Vmdl.GetExtention().ToLower())
                        {
                            // Paths are stored with backslashes; for example, a relative path
                            // "Models/Sales.vmdl" is stored as "Models\Sales.vmdl".
                            list.Add(project.GetRelativePath(projectItem.Key).Replace('/', '\\'));
                        }
                    }
                }
                else if (ext.ToLower() == FileType.Archive.GetExtention().ToLower())
                {
                    // Opened read-only; the using declaration disposes the archive even if
                    // enumeration throws.
                    using var archive = LorlaviaArchive.Create(projectPath, isReadonly: true);
                    foreach (var kvp in archive.GetDisplayItemList([FileType.Vmdl, FileType.VirtualDataModelFolder]))
                    {
                        list.Add(kvp.Key);
                    }
                    archive.Close();
                }
            }
            catch (Exception exception)
            {
                // The error is shown in a message box and whatever entries were collected before
                // it are still returned.
                InfoBoxWPF.ShowError(exception);
            }
            return list;
        }

        /// <summary>
        /// Uses the same null rules as the direct reader. A cache hit returns the stored list
        /// instance itself; a miss reads the file directly without adding the result to the cache.
        /// The wait cursor is cleared in finally on every exit path.
        /// </summary>
        private List<string> GetModelListForProjectOrArchiveFromCache(string projectPath)
        {
            try
            {
                if (string.IsNullOrEmpty(projectPath)) return null;
                if (!Selmerel.Core.FilePath.FileExists(projectPath)) return null;
                Cursor = Cursors.Wait;
                if (ItemCache.TryGetValue(projectPath, out var list)) return list;

                return GetModelListForProjectOrArchive(projectPath);
            }
            finally
            {
                Cursor = null;
            }
        }
        public void VirtualModelCombo_KeyPress(object sender, KeyEventArgs keyEventArgs)
        {
        }

        /// <summary>
        /// Opens the connection dialog seeded with the deployment's CacheDbInfo and limited to
        /// database providers. The result is written back and the label updated only when
        /// ShowDialog returns true; cancelling leaves the deployment unchanged.
        /// </summary>
        private void ButtonDbInfo_Click(object sender, RoutedEventArgs e)
        {
            var dbInfoForm = new FormConnectionCollWPF
            {
                MruTag = global::Selmerel.BaseControls.Common.DefaultManager.ConnectionMru,
                AskForDatabaseName = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                DataProviderTypeFilter = new List<DataProviderType> { DataProviderType.Database }
            };

            var dataSource = new Selmerel.Persistence.DataSource(_currentDeployment.CacheDbInfo);
            dbInfoForm.CurrentInstance = dataSource;
            dbInfoForm.ShowSchema = true;

            if (dbInfoForm.ShowDialog() == true)
            {
                _currentDeployment.CacheDbInfo = dbInfoForm.CurrentInstance.DatabaseInfo;

                LabelDbInfoDescription.Content = _currentDeployment.CacheDbInfo.ToString();
            }
        }

        private void TextBoxName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (_refresh) return;
            // Every text change, keystroke by keystroke, is written to the deployment.
            _currentDeployment.Name = TextBoxName.Text;
        }

        private void FilePathConfig_FilePathChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
        }

        /// <summary>
        /// A new archive makes the old model choice meaningless, so the name is cleared and the
        /// combo box emptied. The new path's model list is then cached on the UI thread.
        /// </summary>
        private void FilePathArchive_FilePathChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
            _currentDeployment.ArchiveFilePath = filePathArchive.FilePath;
            _currentDeployment.VirtualDataModelName = null;
            ComboBoxVirtualDataModel.Items.Clear();
            ComboBoxVirtualDataModel.SelectedIndex = -1;
            LoadCache(_currentDeployment.ArchiveFilePath.UncPath);
        }

        /// <summary>
        /// Matches on file name alone, so the key "Models/Sales.vmdl" matches a document path
        /// ending in "Sales.vmdl"; the first match wins, and with no match the name is left
        /// unchanged.
        /// </summary>
        private void AssignVmdlNameToDeployment(string archivePath, string documentPath)
        {
            using (var archive = LorlaviaArchive.Create(archivePath, isReadonly: true))
            {
                foreach (var displayItem in archive.GetDisplayItemList([FileType.Vmdl]))
                {
                    if (Path.GetFileName(displayItem.Key) == Path.GetFileName(documentPath))
                    {
                        _currentDeployment.VirtualDataModelName = displayItem.Key;
                        break;
                    }
                }
                archive.Close();
            }
        }

        private void comboBoxVirtualDataModel_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_refresh) return;
            // Clearing Items raises this handler with no selection; the null check keeps that from
            // wiping the stored name.
            if (ComboBoxVirtualDataModel.SelectedItem != null)
                _currentDeployment.VirtualDataModelName = ComboBoxVirtualDataModel.SelectedItem.ToString();
        }

        private void checkBoxPauseCaching_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (_refresh) return;
            // IsChecked is a nullable bool; an indeterminate state is stored as false.
            _currentDeployment.PauseCaching = CheckBoxPauseCaching.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// The combo box gets only the deployment's current model name so the selection can be
        /// shown without opening the archive; the full list is loaded when the drop-down opens.
        /// </summary>
        private void RefreshDeployment()
        {
            _refresh = true;
            ClearControls();
            if (_currentDeployment != null)
            {
                IsEnabled = true;

                TextBoxName.Text = _currentDeployment.Name;
                filePathArchive.FilePath = _currentDeployment.ArchiveFilePath;
                LabelDbInfoDescription.Content = _currentDeployment.CacheDbInfo?.ToString();
                CheckBoxPauseCaching.IsChecked = _currentDeployment.PauseCaching;
                ComboBoxVirtualDataModel.Items.Clear();

                if (!string.IsNullOrWhiteSpace(_currentDeployment.VirtualDataModelName))
                {
                    ComboBoxVirtualDataModel.Items.Add(_currentDeployment.VirtualDataModelName);
                }

                // This also runs when the name is blank; with no items, the selection simply stays
                // empty.
                ComboBoxVirtualDataModel.SelectedItem = _currentDeployment.VirtualDataModelName;
            }
            else
            {
                IsEnabled = false;
                ClearControls();
            }
            _refresh = false;
        }

        /// <summary>
        /// Resets every edit control. Its callers in this class set _refresh first, so these resets
        /// are not written to a deployment.
        /// </summary>
        private void ClearControls()
        {
            TextBoxName.Clear();
            ComboBoxVirtualDataModel.Items.Clear();
            ComboBoxVirtualDataModel.SelectedItem = null;
            LabelDbInfoDescription.Content = string.Empty;
            CheckBoxPauseCaching.IsChecked = false;
            filePathArchive.FilePath = null;
        }

        /// <summary>
        /// Rebuilds the drop-down list from the cache, falling back to reading the file. Any
        /// exception, such as one raised when CurrentDeployment or its archive path is null, is
        /// shown in a message box.
        /// </summary>
        private void FillVmdlNames()
        {
            try
            {
                ComboBoxVirtualDataModel.Items.Clear();
                var list = GetModelListForProjectOrArchiveFromCache(CurrentDeployment.ArchiveFilePath.UncPath);
                list?.ToArray().ForEach(item => ComboBoxVirtualDataModel.Items.Add(item));
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// Returns the supported-provider filter with DataProviderType.File removed.
        /// </summary>
        private List<DataProviderType> GetProviderList()
        {
            var list = Common.GetFilterForSupportedProviders();

            if (list.Contains(DataProviderType.File)) list.Remove(DataProviderType.File);

            return list;
        }

        /// <summary>
        /// The list is refilled on every opening, so it reflects the cache or file at that moment.
        /// </summary>
        private void comboBoxVirtualDataModel_DropDown(object sender, EventArgs e)
        {
            FillVmdlNames();
        }
    }
}
