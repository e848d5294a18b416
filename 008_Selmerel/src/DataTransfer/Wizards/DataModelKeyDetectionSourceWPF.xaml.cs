/*
 * Edits the source step of a primary- or foreign-key detection workflow item. The item and
 * designer context are passed down to the embedded dataModelSource control, and this control
 * itself handles only the output data model path. RefreshView copies the profiler context's output
 * path into the path box. User edits to that box flow back through FilePathChanged, and
 * _ModifiedByRefresh stops a refresh from being written back as an edit. CanMoveNext checks both
 * the input and output paths before the wizard may proceed.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;

namespace Selmerel.DataTransfer.Wizards
{
    public partial class DataModelKeyDetectionSourceWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Sets up the output box to pick a single file of type Mdl rather than a directory, and
        /// hooks its change event. Loaded and Unloaded then keep that subscription paired with the
        /// control's presence in the visual tree.
        /// </summary>
        public DataModelKeyDetectionSourceWPF()
        {
            InitializeComponent();
            outputModelPathTextBoxControl.AllowFileEdit = true;
            outputModelPathTextBoxControl.AllowSkinning = true;
            outputModelPathTextBoxControl.ApplyControlFormatting = false;
            outputModelPathTextBoxControl.CatalogContextRequired = false;
            outputModelPathTextBoxControl.Description = "Data Model: ";
            outputModelPathTextBoxControl.FileContextProvider = null;
            outputModelPathTextBoxControl.DirectoryDefaultTag = "GeneralDirectory";
            outputModelPathTextBoxControl.FilePathLabelText = "Path:                         ";
            outputModelPathTextBoxControl.FileTypes = [FileType.Mdl];
            outputModelPathTextBoxControl.FileUsage = FileUsage.File;
            outputModelPathTextBoxControl.IsDirectory = false;
            outputModelPathTextBoxControl.OverrideLocalRestriction = false;
            outputModelPathTextBoxControl.PriorityFileType = FileType.Mdl;
            outputModelPathTextBoxControl.SuspendFocusBasedNotification = false;
            outputModelPathTextBoxControl.FilePathChanged += OutputModelPathTextBoxControlOnFilePathChanged;
            Unloaded += DataModelKeyDetectionSourceWPF_Unloaded;
            Loaded += DataModelKeyDetectionSourceWPF_Loaded;
        }

        public override IFlowItemData Action
        {
            get => base.Action;
            set
            {
                // Setting the item also hands it to dataModelSource, so both controls work on the
                // same workflow item.
                base.Action = value;
                dataModelSource.Action = value;
            }
        }

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                dataModelSource.DesignerContext = value;
            }
        }

        /// <summary>
        /// Shows a message and returns false on the first empty UNC path it finds, checking the
        /// input model path before the output path. Only when both are non-empty may the wizard
        /// move on.
        /// </summary>
        public bool CanMoveNext
        {
            get
            {
                if (string.IsNullOrEmpty(CurrentInstance.DataModelFilePath.UncPath))
                {
                    InfoBoxWPF.ShowMessage(string.Format(Localization.Localizable.Messages.DataModelFileP0DoesNotExist.Text, $"{CurrentInstance.DataModelFilePath}"));
                    return false;
                }

                if (string.IsNullOrEmpty(CurrentInstance.OutputDataModelFilePath.UncPath))
                {
                    InfoBoxWPF.ShowMessage(string.Format(Localization.Localizable.Messages.DestinationFilePathMustBeProvided.Text));
                    return false;
                }

                return true;
            }
        }

        private void DataModelKeyDetectionSourceWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding leaves exactly one subscription, because the constructor
            // already subscribed and Loaded can run again after each Unloaded.
            outputModelPathTextBoxControl.FilePathChanged -= OutputModelPathTextBoxControlOnFilePathChanged;
            outputModelPathTextBoxControl.FilePathChanged += OutputModelPathTextBoxControlOnFilePathChanged;
        }

        private void DataModelKeyDetectionSourceWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            outputModelPathTextBoxControl.FilePathChanged -= OutputModelPathTextBoxControlOnFilePathChanged;
        }

        private DataModelProfilerContextBase _CurrentInstance;

        /// <summary>
        /// Gets the profiler context from Action: a primary-key item and a foreign-key item each
        /// supply their ProfilerContext. For any other Action the result is null and the lookup is
        /// retried on the next call. Once non-null, the value is kept even if Action is later
        /// replaced.
        /// </summary>
        private DataModelProfilerContextBase CurrentInstance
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

        protected override void RefreshView()
        {
            base.RefreshView();
            // The flag makes the FilePathChanged handler ignore the change raised by the next
            // assignment, so a refresh never writes the displayed path back into the context.
            _ModifiedByRefresh = true;
            outputModelPathTextBoxControl.FilePath = CurrentInstance.OutputDataModelFilePath;
            _ModifiedByRefresh = false;
        }

        void OutputModelPathTextBoxControlOnFilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.OutputDataModelFilePath = outputModelPathTextBoxControl.FilePath;
        }
    }
}
