/*
 * Lets the user pick one of the project's shared virtual-machine sources, leaving out those whose
 * provider type is AmazonServerless, and exposes the connection info of the pick. On Loaded it
 * hooks the combo box's selection handler and fills the list from the current project archive.
 * Each pick looks up its relative path in the name-to-path dictionary kept in the combo box's Tag
 * and stores it in _connection. Instance resolves that path through the archive on each read, and
 * Unloaded removes the handler.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for FormSelectSageMakerInstance.xaml
    /// </summary>
    public partial class FormSelectSageMakerInstance : OKCancelDialogFormWPF
    {
        public FormSelectSageMakerInstance()
        {
            InitializeComponent();
            Loaded += FormSelectSageMakerInstance_Loaded;
            Unloaded += FormSelectSageMakerInstance_Unloaded;
        }

        public VMConnectInfo Instance => GetInstance(_connection);

        /// <summary>
        /// Returns null when nothing has been picked yet or when no archive is open.
        /// </summary>
        private VMConnectInfo GetInstance(string connection)
        {
            if (string.IsNullOrWhiteSpace(connection))
            {
                return null;
            }

            var archive = Archive;

            return archive?.GetVMConnectInfo(connection);
        }

        private IArchive Archive => ProjectController.Instance.GetArchive();

        /// <summary>
        /// Relative path of the picked item; it stays empty until a selection is made.
        /// </summary>
        private string _connection = string.Empty;

        private void FormSelectSageMakerInstance_Loaded(object sender, RoutedEventArgs e)
        {
            AddDelegates();
            AddInstances();
        }

        private void AddInstances()
        {
            sageMakerInstanceComboBox.Items.Clear();

            var pathMapping = GetPathMappings();

            // The combo box shows file names without extensions (or the full relative path when two
            // share a name), and the Tag keeps the mapping back to the full relative paths.
            sageMakerInstanceComboBox.ItemsSource = pathMapping.Keys.ToList();
            sageMakerInstanceComboBox.Tag = pathMapping;
        }

        /// <summary>
        /// Extracts the name and corresponding archive paths of SageMaker Virtual Machines
        /// </summary>
        private IDictionary<string, string> GetPathMappings()
        {
            // Names come from the file name without its extension. Paths that share that name are
            // listed under their full relative path instead.
            var paths = GetInstances(Archive).ToList();
            // For example, the paths a/x.vm, b/x.vm and c/y.vm give the keys a/x.vm, b/x.vm and y,
            // each mapped to its own path.
            return paths.ToDictionary(path => paths.Count(other => Path.GetFileNameWithoutExtension(other) == Path.GetFileNameWithoutExtension(path)) > 1 ? path : Path.GetFileNameWithoutExtension(path), path => path);
        }

        private IEnumerable<string> GetInstances(IArchive archive)
        {
            if (archive == null)
            {
                return Enumerable.Empty<string>();
            }

            // Each path is resolved once, and any path with no connect info or with a serverless
            // provider is dropped.
            return GetSharedVMPaths((SharedItemsManager)archive.SharedItemsProvider)
                    .Select(path => new { path, connection = archive.GetVMConnectInfo(path) })
                    .Where(x => x.connection != null && x.connection.ProviderType != VMProviderType.AmazonServerless)
                    .Select(x => x.path);
        }

        private IEnumerable<string> GetSharedVMPaths(SharedItemsManager provider)
        {
            // Only items that are shown in the source browser and whose source type is VM are
            // considered.
            return provider.AtlItems.Where(item => item.ShowInSourceBrowser && item.SourceType == SourceType.VM)
                                    .Select(item => item.RelativeFilePath);
        }

        private void FormSelectSageMakerInstance_Unloaded(object sender, RoutedEventArgs e)
        {
            RemoveDelegates();
        }

        private void AddDelegates()
        {
            sageMakerInstanceComboBox.SelectionChanged += SagemakerInstanceComboBox_SelectionChanged;
        }

        private void RemoveDelegates()
        {
            sageMakerInstanceComboBox.SelectionChanged -= SagemakerInstanceComboBox_SelectionChanged;
        }

        private void SagemakerInstanceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItem = sageMakerInstanceComboBox.SelectedItem as string;

            // Both checks guard against a cleared selection and a Tag not yet filled. The
            // dictionary built by GetPathMappings satisfies the type test.
            if ((selectedItem != null) && (sageMakerInstanceComboBox.Tag is Dictionary<string, string> mapping))
            {
                _connection = mapping[selectedItem];
            }
        }
    }
}
