/*
 * Wraps a file-path-and-cloud-connector picker for choosing the Excel or delimited file that a
 * data-prep command reads. The constructor configures the picker and subscribes to its path
 * changes. It then seeds CurrentFilePath from the argument and strips the control down to its main
 * container. On each path change from the picker, the handler stores the unquoted path, raises
 * OnReadSourceChanged and passes the change on through FilePathChanged.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;
using Selmerel.Transfer;
using FileType = Selmerel.Core.FileType;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepRead.ReadFromFileControls
{
    public partial class ReadFromFileCloudConnectionControlWPF
    {        
        /// <summary>
        /// This public delegate field is raised with the picker's own sender and event args after
        /// each path change.
        /// </summary>
        public EventHandler<EventArgs> FilePathChanged;

        private string CurrentFilePath { get; set; }

        public ReadFromFileCloudConnectionControlWPF(string currentFilePath)
        {
            InitializeComponent();
            Initialize();
            CustomInitialization(currentFilePath);
        }
        
        private void Initialize()
        {
            FilePathAndCloudConnector.AllowFileEdit = true;
            FilePathAndCloudConnector.AllowSkinning = true;
            FilePathAndCloudConnector.ApplyControlFormatting = false;
            FilePathAndCloudConnector.FileContext = null;
            FilePathAndCloudConnector.FileUsage = FileUsage.Read;
            FilePathAndCloudConnector.IsDirectory = false;
            FilePathAndCloudConnector.OverrideLocalRestriction = false;
            FilePathAndCloudConnector.SuspendFocusBasedNotification = false;
        }

        private void CustomInitialization(string currentFilePath)
        {
            SetEventsToControl();
            SetFileTextBoxProperties();
            InitializeCurrentFilePath(currentFilePath);
            RemoveControls();
        }

        #region Event Handing Methods

        private void SetEventsToControl()
        {
            FilePathAndCloudConnector.FilePathChanged += AndCloudConnectorOnFilePathTextChanged;
        }

        private void AndCloudConnectorOnFilePathTextChanged(object sender, EventArgs eventArgs)
        {
            // The stored path is refreshed first, so ValidateFilePath, which reads
            // CurrentFilePath, checks the new value.
            SetCurrentFilePath();
            OnReadSourceChanged();
            if (FilePathChanged == null)
                return;
            FilePathChanged.Invoke(sender, eventArgs);
            ValidateFilePath();
        }

        #endregion
        
        #region File Text Box Helpers

        private void SetFileTextBoxProperties()
        {
            // This runs after Initialize, so these settings win: AllowFileEdit ends up false, and
            // FileTypes limits the picker to the list from GetSupportedFileTypes.
            FilePathAndCloudConnector.AllowFileEdit = false;
            FilePathAndCloudConnector.FileUsage = FileUsage.Read;
            FilePathAndCloudConnector.FileTypes = GetSupportedFileTypes();
        }

        private void InitializeCurrentFilePath(string currentFilePath)
        {
            // A null argument leaves CurrentFilePath at its default of null. Any non-null string,
            // including an empty one, is stored.
            if (currentFilePath == null)
                return;
            CurrentFilePath = currentFilePath;
        }

        private void SetCurrentFilePath()
        {
            var filePath = FilePathAndCloudConnector.FilePath.Path;
            // Removes one pair of surrounding double quotes: a path given as "C:\data\sales.csv"
            // in quotes is stored as C:\data\sales.csv. A path quoted on one side only is kept as
            // it is.
            if (filePath.StartsWith("\"") && filePath.EndsWith("\""))
                filePath = filePath.Substring(1, filePath.Length - 2);
            CurrentFilePath = filePath;
        }

        private FileType[] GetSupportedFileTypes()
        {
            // Excel types come first, then the delimited types, each in the order of its group's
            // list.
            var fileTypes = FileTypeGroups.ExcelFiles.FileTypeList.Concat(FileTypeGroups.DelimitedFiles.FileTypeList);
            return fileTypes.ToArray();
        }
        #endregion

        public void SetDesignerContext(DesignerContext designerContext)
        {
            FilePathAndCloudConnector.DesignerContext = designerContext;
        }

        private void RemoveControls()
        {
            // Clearing and re-adding leaves MainContentContainer as the only entry in Controls.
            Controls.Clear();
            Controls.Add(MainContentContainer);
        }
        
        #region Validations

        public bool ValidateFilePath()
        {
            // With no project controller the context is null, and that null is passed to the
            // validation as it is.
            var fileContext = JaldaLinContext.ProjectController?.GetProjectContext();
            return DataPrepValidations.ValidateFilePath(CurrentFilePath, FileErrorProvider, fileContext);
        }

        #endregion
    }
}
