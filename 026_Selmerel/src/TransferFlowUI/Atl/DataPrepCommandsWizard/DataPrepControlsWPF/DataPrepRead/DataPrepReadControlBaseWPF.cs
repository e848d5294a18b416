/*
 * Hosts the shared "Read" panel that data-prep read editors build on: a collapsible "Read" group
 * box with a dataset-name row (label, text box, error indicator) at its bottom, plus hooks that
 * subclasses override. A subclass supplies the command through GetUpdatedReadCommand and the
 * metadata through BuildMeta. This base stamps the dataset name onto that command and keeps Meta
 * current by rebuilding it whenever the subclass raises OnReadSourceChanged while RequiresMeta is
 * true. Dataset-name edits are validated against CommandInfo.NamedDatasets only while the control
 * is loaded. The static helpers turn a saved flow or unstructured-data file into a ReportLayout
 * ready for preview.
 */
using Selmerel.IDE;
using Selmerel.RulesEngine;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Parsers.Atl;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using WpfControls = System.Windows.Controls;
using System.Collections.Generic;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using System;
using Selmerel.DataModel;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepRead;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead
{
    public class DataPrepReadControlBaseWPF : BaseDataFlowItemEditorControlWPF, IDataPrepReadControl
    {
        public AtlCommandInfo CommandInfo { get; set; } = new AtlCommandInfo(new AtlNullCommand());
        public bool RequiresAdditionalFileOptions { get; set; } = true;
        string _datasetName = string.Empty;
        public virtual bool IsPanelValid { get; set; }

        IMetaObject _Meta;
        public IMetaObject Meta
        {
            get => _Meta;
            protected set
            {
                // A null assignment is replaced by an empty MetaObject, so listeners and readers
                // never see null.
                _Meta = value ?? new MetaObject();
                ReadMetaUpdated?.Invoke(this, Meta ?? new MetaObject());
            }
        }

        private bool _RequiresMeta;
        public bool RequiresMeta
        {
            get => _RequiresMeta;
            set
            {
                // The event wiring depends on this flag, so it is updated on every assignment,
                // even when the value does not change.
                _RequiresMeta = value;
                UpdateMetaHandlers();
            }
        }

        public string DatasetName
        {
            get => DatasetNameTextBox.Text;
            set
            {
                // The early return compares with the last value set through this property, not
                // with the box's current text. Setting "Sales" twice writes the box only once, and
                // text the user typed does not update the cached value.
                if (value == null || _datasetName == value)
                    return;

                _datasetName = value;
                // While the control is loaded, writing the box raises TextChanged, which runs
                // ValidateDataset.
                DatasetNameTextBox.Text = value;
            }
        }


        /// <summary>
        /// With the base GetUpdatedReadCommand this is null, because BuildCurrentReadCommand then
        /// returns an AtlNullCommand.
        /// </summary>
        public AtlRead CurrentReadCommand => BuildCurrentReadCommand() as AtlRead;

        protected event EventHandler ReadSourceChanged;
        public event EventHandler<IMetaObject> ReadMetaUpdated;
        
        public EventHandler<ReportLayout> ReportModelSharedActionWasSelected { get; set; }

        /// <summary>
        /// Binds Meta with ReadSourceChanged event or sets an empty MetaObject
        /// according to the value of RequiresMeta
        /// </summary>
        void UpdateMetaHandlers()
        {
            // Removing UpdateMeta before adding it keeps it subscribed exactly once, however often
            // RequiresMeta is set to true. BuildMeta then runs at once rather than waiting for the
            // next source change.
            if (RequiresMeta)
            {
                ReadSourceChanged -= UpdateMeta;
                ReadSourceChanged += UpdateMeta;
                BuildMeta();
            }
            else
            {
                ReadSourceChanged -= UpdateMeta;
                // Assigning Meta raises ReadMetaUpdated, so listeners are told the metadata was
                // emptied.
                Meta = new AtlMetaObject();
            }
        }

        protected void OnReadSourceChanged()
        {
            ReadSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The handler is attached only while the control is loaded. Text set before loading,
            // for example by BuildReadControl, is therefore not validated.
            DatasetNameTextBox.TextChanged += DatasetNameTextBoxOnTextChanged;
        }

        void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            DatasetNameTextBox.TextChanged -= DatasetNameTextBoxOnTextChanged;
        }

        void DatasetNameTextBoxOnTextChanged(object sender, WpfControls.TextChangedEventArgs e)
        {
            ValidateDataset();
        }

        WpfControls.Label DatasetNameLabel { get; set; }

        static IArchive Archive => JaldaLinContext.Client.ProjectController.GetArchive();

        /// <summary>
        /// Gives the access to AtlSharedItemsProvider
        /// </summary>
        protected static IAtlSharedItemsProvider SharedItemsProvider => Archive.AtlSharedItemsProvider;

        /// <summary>
        /// Gets the report layout of a file
        /// </summary>
        /// <param name="filePath">Path of the file</param>
        /// <param name="fileType">Type of the file</param>
        /// <returns>The report layout, or null if none can be obtained</returns>
        protected static ReportLayout GetReportLayout(string filePath, FileType fileType)
        {
            // A missing file gives null before any project context is requested.
            if (!filePath.FileExists())
            {
                return null;
            }

            var projectContext = JaldaLinContext.ProjectController.GetProjectContext();
            if (fileType == FileType.UnstructuredData)
            {
                var udDoc = UdDocument.Load(filePath, projectContext);
                return udDoc.ReportLayout;
            }

            try
            {
                var fileActions = FlowDocument.Load(filePath, fileType, projectContext);
                // Only the first action of the loaded document is used to find a layout.
                var fileAction = fileActions?.Actions.First();

                return GetLayoutFromDataflowItemData(fileAction);
            }
            catch (FlowDocumentNotLoadableException) { }

            return null;
        }
        #region Declarations

        internal Selmerel.WindowsControls.CollapsibleGroupBoxDataPrepWPF ReadGroupBox { get; private set; }

        TextBox DatasetNameTextBox { get; set; }

        internal DataPrepErrorProvider ErrorProvider { get; set; }

        internal Panel Container { get; set; }
        /// <summary>
        /// Elements added here sit in the outer dock panel, below the docked Read group box.
        /// </summary>
        internal UIElementCollection Controls => Container.Children;

        Panel Panel { get; set; }

        Grid grid { get; set; }

        internal Panel DatasetPanel { get; private set; }

        object _mainContent;
        internal object MainContent
        {
            get { return _mainContent; }
            set
            {
                _mainContent = value;
                // Each assignment appends another child, and the element set before stays in the
                // panel.
                Container.Children.Add((UIElement)MainContent);
            }
        }

        object _readGroupBoxContent;
        internal object ReadGroupBoxContent
        {
            get { return _readGroupBoxContent; }
            set
            {
                _readGroupBoxContent = value;
                // The element is appended to the group box's inner panel after the dataset row, so
                // by default it fills the space above that row.
                Panel.Children.Add((UIElement)_readGroupBoxContent);
            }
        }
        #endregion
        public DataPrepReadControlBaseWPF()
        {
            CustomInitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void CustomInitializeComponent()
        {
            Container = new System.Windows.Controls.DockPanel();

            Panel = new System.Windows.Controls.DockPanel()
            {
                Margin = new System.Windows.Thickness(5)
            };
            DatasetPanel = new System.Windows.Controls.DockPanel();

            grid = new Grid();

            ReadGroupBox = new CollapsibleGroupBoxDataPrepWPF()
            {
                Content = Panel,
                Header = "Read",
                Height = double.NaN,
                Margin = new System.Windows.Thickness(10),
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
            }; 

            grid.ColumnDefinitions.Add(
                new ColumnDefinition()
                {
                    Width = new System.Windows.GridLength(100)
                });

            grid.ColumnDefinitions.Add(
                new ColumnDefinition()
                {
                    Width = new System.Windows.GridLength(
                        1,
                        System.Windows.GridUnitType.Star)
                });

            grid.ColumnDefinitions.Add(
                new ColumnDefinition()
                {
                    Width = new System.Windows.GridLength(30)
                });

            DatasetNameLabel = new WpfControls.Label
            {
                Content = "Dataset Name:"
            };
            Grid.SetColumn(DatasetNameLabel, 0);
            grid.Children.Add(DatasetNameLabel);

            DatasetNameTextBox = new TextBox();
            Grid.SetColumn(DatasetNameTextBox, 1);
            grid.Children.Add(DatasetNameTextBox);

            ErrorProvider = new DataPrepErrorProvider();
            Grid.SetColumn(ErrorProvider, 2);
            grid.Children.Add(ErrorProvider);

            DatasetPanel.Children.Add(grid);
            DatasetPanel.Margin = new System.Windows.Thickness(5);

            Panel.Children.Add(DatasetPanel);
            DockPanel.SetDock(DatasetPanel, System.Windows.Controls.Dock.Bottom);

            Container.Children.Add(ReadGroupBox);
            DockPanel.SetDock(ReadGroupBox, System.Windows.Controls.Dock.Top);
            
            Content = Container;
        }

        private void UpdateMeta(object sender, EventArgs e)
        {
            try
            {
                // Any exception from BuildMeta is swallowed here, so a failing metadata build
                // never escapes the ReadSourceChanged event.
                BuildMeta();
            }
            catch (Exception)
            {
            }
        }

        public string DatasetLabel
        {
            // Returns an empty string when the label holds non-string content.
            get { return DatasetNameLabel.Content as string ?? string.Empty; }
            set { DatasetNameLabel.Content = value; }
        }

        /// <summary>
        /// Builds the current read command based on the UI.
        /// </summary>
        AtlCommand BuildCurrentReadCommand()
        {
            // Subclasses return a fresh AtlRead from this hook. A null result becomes an
            // AtlNullCommand, so callers always receive a command.
            var readCommand = GetUpdatedReadCommand();
            if (readCommand == null)
            {
                return new AtlNullCommand();
            }

            var isDatasetNameEmpty = string.IsNullOrEmpty(DatasetName) || string.IsNullOrWhiteSpace(DatasetName);

            // A blank or whitespace-only name leaves the read without a destination. For example,
            // "  " gives null and "Orders" gives an identifier for Orders.
            readCommand.DestinationDataset = isDatasetNameEmpty ? null : new AeIdentifier(DatasetName);
            return readCommand;
        }

        /// <summary>
        /// Returns a read command with all of the updates from the UI.
        /// </summary>
        public virtual AtlRead GetUpdatedReadCommand()
        {
            return null;
        }

        public virtual void BuildReadControl(AtlCommandInfo updatedCommandInfo)
        {
            var readCommand = updatedCommandInfo.Command as AtlRead;

            // A command that is not an AtlRead, or that has no destination, sets the box to null,
            // which WPF shows as empty text.
            DatasetNameTextBox.Text = readCommand?.DestinationDataset?.Token;
        }

        public virtual void BuildMeta() { }

        /// <summary>
        /// Removes dataset if it equals the destination of current Read command
        /// </summary>
        /// <param name="destination">Dataset name</param>
        protected void RemoveIfNamedDatasetsContainFirstDataset(string destination)
        {
            bool CheckCommandInfoIsFirstCommand()
            {
                // Only an active data-prep document window can hold the command list to compare
                // against.
                if (!(IdeManager.Instance.SelectedDocument is DocumentWindowDataprepWPF openProject))
                    return false;

                var openAtlController = openProject?.AtlCommandEditorController;

                if (openAtlController is null || !openAtlController.UICommandList.Any())
                    return false;

                // Commands are matched by their string forms, not by reference.
                return openAtlController.UICommandList[0].Command.ToString() == CommandInfo.Command.ToString();
            }

            if (destination == null || !CheckCommandInfoIsFirstCommand())
                return;

            // When the destination appears anywhere in the named datasets, the entry at index 0 is
            // removed.
            if (CommandInfo.NamedDatasets.Contains(destination))
                CommandInfo.NamedDatasets.RemoveAt(0);
        }

        public string GetUniqueDatasetName(string datasetName)
        {
            return DataPrepNameHelpers.GetUniqueDatasetName(datasetName, CommandInfo.NamedDatasets);
        }

        public bool ValidateDataset()
        {
            // The format check runs first. Uniqueness is checked only for names that pass it, and
            // each check reports through ErrorProvider.
            if (!DataPrepValidations.ValidateDatasetName(DatasetName, ErrorProvider))
                return false;

            if (!DataPrepValidations.IsDatasetNameUnique(DatasetName, CommandInfo.NamedDatasets, ErrorProvider))
                return false;

            return true;
        }

        public void ClearDatasetError()
        {
            DataPrepValidations.ClearError(ErrorProvider);
        }

        protected void AdjustDatasetPanelAlignmentandParent(UIElement newParent, int column, int columnSpan, int rowNumber, System.Windows.Thickness margin)
        {
            // A null parent leaves the panel where it is.
            if (newParent == null)
                return;

            (DatasetPanel.Parent as DockPanel)?.Children.Remove(DatasetPanel);

            Grid.SetColumn(DatasetPanel, column);
            Grid.SetColumnSpan(DatasetPanel, columnSpan);
            Grid.SetRow(DatasetPanel, rowNumber);

            (newParent as Grid)?.Children.Add(DatasetPanel);

            DatasetPanel.Margin = margin;
        }

        /// <summary>
        /// Get a ReportLayout from a Dataflow item. Supported item layouts include web service destinations,
        /// tree outputs (xml properties), Unstructured Data, and Tree mining outputs.
        /// </summary>
        /// <param name="itemAction">A flow document item to check for possible layout metadata in it.</param>
        /// <returns>A Report Layout containing the mapped metadata if the item action has a metadata layout attached to it.
        /// Null if it does not.</returns>
        internal static ReportLayout GetLayoutFromDataflowItemData(FlowDocumentItemAction itemAction)
        {
            // The checks run in order and the first matching item-data type wins. Any other type
            // gives null.
            if (itemAction?.ItemData is DataflowItemDataRestOpenApi restOpenApiDestinationAction)
            {
                return GetLayoutFromDataflowItemDataRestOpenApi(restOpenApiDestinationAction);
            }

            if (itemAction?.ItemData is DataflowItemDataWithLayout dataflowItemWithLayout)
            {
                return GetLayoutFromDataflowItemData(dataflowItemWithLayout);
            }

            return (itemAction?.ItemData as DataflowItemDataUd)?.Layout as ReportLayout;
        }

        internal static ReportLayout GetLayoutFromDataflowItemDataRestOpenApi(DataflowItemDataRestOpenApi itemdata)
        {
            var converter = new LayoutConverter();

            // The result is a one-table layout named "Api Response" that wraps a single referenced
            // mining layout.
            var layout = new ReportLayout
            {
                Name = "Api Response",
                RegionType = RegionType.Table,
            };
            // The referenced entry taken from the outbound metadata is converted into a
            // report-mining layout.
            var metadata = converter.CreateReportMiningLayout(itemdata.OutboundMeta.GetReferencedAt(1));
            layout.Referenced.Add(metadata);

            SetupLayoutForPreview(layout);
            return layout;
        }

        internal static ReportLayout GetLayoutFromDataflowItemData(DataflowItemDataWithLayout itemData)
        {
            // Only tree-shaped outbound metadata can be converted; anything else gives null.
            if (!itemData.OutboundMeta.IsTree())
                return null;

            // we transform it to give us a Report Layout with one parent only
            var outboundLayout = new LayoutConverter().CreateReportMiningLayout(itemData.OutboundMeta);

            SetupLayoutForPreview(outboundLayout);
            return outboundLayout;
        }

        internal static void SetupLayoutForPreview(ReportLayout layout)
        {
            // The field setup is applied to the layout's own fields and to every field of its
            // direct children and referenced objects.
            foreach (var field in layout.Fields)
            {
                SetupFieldLayoutForPreview(field);
            }

            foreach (IMetaObject obj in layout.Children)
            {
                obj.GetAllFields().ForEach(SetupFieldLayoutForPreview);
            }

            foreach (IMetaObject obj in layout.Referenced)
            {
                obj.GetAllFields().ForEach(SetupFieldLayoutForPreview);
            }
        }

        internal static void SetupFieldLayoutForPreview(object element)
        {
            if (element is ReportLayoutField field)
            {
                // Elements that are not report-layout fields are left unchanged. Every
                // report-layout field is given length 1.
                field.Length = 1;
            }
        }
    }
}
