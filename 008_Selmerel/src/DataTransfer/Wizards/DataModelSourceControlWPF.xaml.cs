/*
 * Edits the input side of a key detection workflow item: the data model file to read and the name
 * of the database connection to use. Both values live in the item's profiler context, which is
 * found from Action. RefreshView copies them into the path box and the connection combo, refilling
 * the combo from the document's connections, and the change handlers write user edits back. Each
 * user change of the model path also reloads the model document. CanMoveNext blocks the wizard
 * while the context has no data model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.DataTransfer.Wizards
{
    public partial class DataModelSourceControlWPF : BaseDataFlowItemEditorControlWPF
    {
        private DataModelOperationsContextBase _CurrentInstance;

        /// <summary>
        /// Gets the profiler context of a primary- or foreign-key item from Action and caches it
        /// once non-null. For any other Action it yields null, which RefreshView treats as nothing
        /// to show.
        /// </summary>
        DataModelOperationsContextBase CurrentInstance
        {
            get
            {
                if (_CurrentInstance != null)
                    return _CurrentInstance;

                if (Action is WorkflowItemDataDetectPrimaryKeys primaryKeysItem)
                    _CurrentInstance = primaryKeysItem.ProfilerContext;
                if (Action is WorkflowItemDataDetectForeignKeys foreignKeysItem)
                    _CurrentInstance = foreignKeysItem.ProfilerContext;

                return _CurrentInstance;
            }
        }

        /// <summary>
        /// Holds the document last read by LoadDataModel; it is replaced only when a non-empty path
        /// is loaded.
        /// </summary>
        private DataModelDocument _dataModel;

        public DataModelSourceControlWPF()
        {
            InitializeComponent();
            dataModelPathTextBoxControl.AllowFileEdit = true;
            dataModelPathTextBoxControl.AllowSkinning = true;
            dataModelPathTextBoxControl.ApplyControlFormatting = false;
            dataModelPathTextBoxControl.CatalogContextRequired = false;
            dataModelPathTextBoxControl.Description = "Data Model: ";
            dataModelPathTextBoxControl.FileContextProvider = null;
            dataModelPathTextBoxControl.DirectoryDefaultTag = "GeneralDirectory";
            dataModelPathTextBoxControl.FilePathLabelText = "Path:";
            dataModelPathTextBoxControl.FileTypes = [FileType.Mdl];
            dataModelPathTextBoxControl.FileUsage = FileUsage.File;
            dataModelPathTextBoxControl.IsDirectory = false;
            dataModelPathTextBoxControl.PriorityFileType = FileType.Mdl;
            dataModelPathTextBoxControl.SuspendFocusBasedNotification = false;
            dataModelPathTextBoxControl.FilePathChanged += DataModelPathTextBoxControlOnFilePathChanged;
            connectionNameComboBox.SelectionChanged += ComboBoxSharedConnectionsOnSelectedIndexChanged;
            Unloaded += DataModelSourceControlWPF_Unloaded;
            Loaded += DataModelSourceControlWPF_Loaded;
        }

        /// <summary>
        /// Detaching and then attaching registers each handler once, whether Loaded follows the
        /// constructor or a later Unloaded.
        /// </summary>
        private void DataModelSourceControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            dataModelPathTextBoxControl.FilePathChanged -= DataModelPathTextBoxControlOnFilePathChanged;
            connectionNameComboBox.SelectionChanged -= ComboBoxSharedConnectionsOnSelectedIndexChanged;
            dataModelPathTextBoxControl.FilePathChanged += DataModelPathTextBoxControlOnFilePathChanged;
            connectionNameComboBox.SelectionChanged += ComboBoxSharedConnectionsOnSelectedIndexChanged;
        }

        private void DataModelSourceControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            dataModelPathTextBoxControl.FilePathChanged -= DataModelPathTextBoxControlOnFilePathChanged;
            connectionNameComboBox.SelectionChanged -= ComboBoxSharedConnectionsOnSelectedIndexChanged;
        }

        public bool CanMoveNext
        {
            get
            {
                // Tests the context's DataModel rather than the path text, and names the current
                // path in the message when the model is missing.
                if (CurrentInstance.DataModel == null)
                {
                    InfoBoxWPF.ShowMessage(string.Format(Localization.Localizable.Messages.DataModelFileP0DoesNotExist.Text, $"{CurrentInstance.DataModelFilePath}"));
                    return false;
                }
                return true;
            }
        }

        protected override void RefreshView()
        {
            // Nothing is shown until a profiler context can be found.
            if (CurrentInstance == null)
                return;

            // The flag also covers clearing and refilling the combo, where SelectionChanged can be
            // raised with no selected item. Because of it, the handler returns before calling
            // ToString on a missing selection.
            _ModifiedByRefresh = true;
            dataModelPathTextBoxControl.FilePath = CurrentInstance.DataModelFilePath;
            LoadDataModel();
            // The combo is filled before the stored connection name is selected, so the name can
            // match one of the new items.
            FillDbConnectionCombo();
            connectionNameComboBox.SelectedItem = CurrentInstance.DatabaseConnectionName;
            _ModifiedByRefresh = false;
        }

        private void DataModelPathTextBoxControlOnFilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The new path is stored before loading because LoadDataModel reads the path from the
            // context.
            CurrentInstance.DataModelFilePath = dataModelPathTextBoxControl.FilePath;
            LoadDataModel();
        }

        private void ComboBoxSharedConnectionsOnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.DatabaseConnectionName = connectionNameComboBox.SelectedItem.ToString();
        }

        /// <summary>
        /// Lists the keys of the document's DbConnections as plain combo items. Without a designer
        /// context it returns before clearing, so earlier items stay. A TransferException raised
        /// here is shown in a message box instead of propagating.
        /// </summary>
        private void FillDbConnectionCombo()
        {
            try
            {
                if (DesignerContext == null)
                    return;

                connectionNameComboBox.Items.Clear();

                foreach (var key in DesignerContext.DocumentContext.DbConnections.Keys)
                    connectionNameComboBox.Items.Add(key);
            }
            catch (TransferException ex)
            {
                InfoBoxWPF.ShowMessage(this, ex.Message);
            }
        }

        /// <summary>
        /// Returns with _dataModel unchanged when the path is empty. The archive and document
        /// context both come from the designer context and are passed as null when there is none.
        /// The as cast leaves _dataModel null if Load returns another kind of document.
        /// </summary>
        private void LoadDataModel()
        {
            if (string.IsNullOrEmpty(CurrentInstance.DataModelFilePath.Path))
                return;

            _dataModel = DataModelDocument.Load(CurrentInstance.DataModelFilePath.Path, DesignerContext?.DocumentContext.Archive, DesignerContext?.DocumentContext) as DataModelDocument;
        }
    }
}
