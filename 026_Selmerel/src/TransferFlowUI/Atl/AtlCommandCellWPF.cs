/*
 * Base WPF cell for one read-style command in the data-prep editor. It accepts dragged data
 * sources and turns the drop into an AtlRead through a drop processor. The subclass then builds
 * its Command from that read, and the cell hands the command to the active document's decorator as
 * a transaction. All editor context (controller, decorator, preview manager) is looked up on each
 * access from the IDE's selected document, so it is null whenever that document is not a data-prep
 * window. Highlight colours follow drag enter/leave and theme changes, and UpdatingCell greys out
 * the icon and disables the cell when no read command exists yet or a node flag is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using QuaneniaSoftware.Windows.Themes;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.Atl;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.IDE;
using Selmerel.Parsers.Atl;
using Selmerel.QueryEditor;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using Selmerel.TransferFlowUI.Atl.Toolbar;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl
{
    public abstract partial class AtlCommandCellWPF : BaseUserControlWPF
    {
        #region Property

        /// <summary>
        /// Re-evaluated on every access, so it follows whichever document is selected now; null
        /// when that document is of another type, which makes every member derived from it null
        /// too.
        /// </summary>
        private DocumentWindowDataprepWPF? DocumentWindowDataprepWPF => 
            IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

        /// <summary>
        /// Starts as a null-object command so Command is never null before the subclass sets it in
        /// InitializeCommand.
        /// </summary>
        protected AtlCommand Command { get; set; } = new AtlNullCommand();
        protected AtlCommandEditorController? Controller => DocumentWindowDataprepWPF?.AtlCommandEditorController;
        /// <summary>
        /// Set by the owner and read only by this class and subclasses; when true, UpdatingCell
        /// disables the cell whatever the controller reports, as IsReportMiner does.
        /// </summary>
        public bool IsObjectOrElementNode { protected get; set; }
        public bool IsReportMiner { protected get; set; }
        /// <summary>
        /// Copied onto every dropped read command before it is handed on.
        /// </summary>
        protected bool IsEmbedded { get; set; } = true;

        private AtlCommandControlBaseDecorator? ControlBaseDecorator => 
            DocumentWindowDataprepWPF?.ControlBaseDecorator;

        protected virtual bool SupportsAutPreview => true;

        /// <summary>
        /// Raised first on every drop, before the drag data is converted, so listeners also see
        /// drops that later yield no read command.
        /// </summary>
        public EventHandler<DragEventArgs>? SourceDroppedOnCell;

        private string? _Image;

        /// <summary>
        /// Write-only: the name goes straight into the label and is not stored.
        /// </summary>
        protected string CommandName
        {
            set => CommandNameLabel.Content = value;
        }

        /// <summary>
        /// Icon key passed to IconManager; the getter yields an empty string until one is set, and
        /// each set reloads the picture.
        /// </summary>
        protected string CommandImage
        {
            get => _Image ?? string.Empty;
            set
            {
                _Image = value;
                UpdatePictureBox();
            }
        }

        #endregion

        #region Constructor and Initialization

        protected AtlCommandCellWPF()
        {
            // Creates the named controls first, because InitializeCellProperties and the event
            // wiring use them.
            InitializeComponent();
            CustomInitialization();
        }

        private void CustomInitialization()
        {
            InitializeCellProperties();
            SetEventsToControls();
        }

        protected abstract void InitializeCellProperties();

        protected abstract void InitializeCommand(AtlRead command, DataPrepUICommandInfo commandInfo);

        private void SetEventsToControls()
        {
            AllowDrop = true;
            Drop += OnDragDrop;
            DragEnter += OnDragEnter;
            DragLeave += OnDragLeave;
            // Subscribes to the theme manager's static event so a theme switch restores the
            // default colours.
            ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
        }

        #endregion

        #region Drag and Drop

        private void OnDragDrop(object sender, DragEventArgs eventArgs)
        {
            SourceDroppedOnCell?.Invoke(this, eventArgs);

            var readSourceCommand = GetReadCommand(eventArgs, sender);

            // A drop that produces anything other than an AtlRead ends here, after
            // SourceDroppedOnCell has already fired.
            if (readSourceCommand is not AtlRead readCommand)
            {
                return;
            }
            readCommand.IsEmbedded = IsEmbedded;

            // Table reads take their destination dataset name from the last backslash-separated
            // segment of the connection token, e.g. a token Server\Db\Orders gives Orders; a token
            // without a backslash is used whole.
            if (readCommand is AtlReadFromTable readFromTableCommand)
            {
                var tokenPath = readFromTableCommand.Connection.Token.Split(@"\");
                var destinationDataset = tokenPath[^1];
                readCommand.DestinationDataset = new AeIdentifier(destinationDataset);

                HandleDroppedCommand(readFromTableCommand);
                return;
            }

            HandleDroppedCommand(readCommand);
        }

        private void OnDragEnter(object sender, DragEventArgs eventArgs)
        {
            ChangeCellControlsColours();
        }

        private void OnDragLeave(object sender, EventArgs eventArgs)
        {
            ResetColourToDefault();
        }

        private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
        {
            ResetColourToDefault();
        }

        /// <summary>
        /// Returns an AtlNullCommand when the drag carries no data, and a read-from-source with an
        /// empty identifier when no processor is found.
        /// </summary>
        private static AtlCommand GetReadCommand(DragEventArgs eventArgs, object sender)
        {
            var data = AtlDragDropHelperWPF.GetData(eventArgs);
            if (data == null)
            {
                return new AtlNullCommand();
            }

            var processor = AtlDragDropHelperWPF.GetProcessor(data);

            // Table drops onto a lookup cell are flagged as lookups before processing.
            if (processor is DatabaseTableDropProcessor tableDropProcessor && sender is AtlLookupCommandCellWPF)
            {
                tableDropProcessor.IsLookup = true;
            }

            // Dockable-window activation is switched off only around Process and switched back on
            // afterwards; HandleDroppedCommand then activates the windows it wants explicitly.
            DockWindows.ShouldActivateDockableWindow = false;
            var readCommand = processor?.Process() ?? 
                new AtlReadFromSource(new AeIdentifier(), null);

            DockWindows.ShouldActivateDockableWindow = true;

            return readCommand;
        }

        private void HandleDroppedCommand(AtlRead readCommand)
        {
            // The subclass must build Command here before the decorator reads it; with no
            // controller a null command info is passed instead.
            InitializeCommand(readCommand, Controller?.Current ?? DataPrepUICommandInfo.GetNullCommandInfo());
            // Registers the new command with the document's decorator and commits it as a
            // transaction; skipped when the selected document is not a data-prep window.
            ControlBaseDecorator?.SetCommand(Command).DepositTransaction();

            // WPF raises no DragLeave after a drop, so the highlight set in OnDragEnter is cleared
            // here.
            ResetColourToDefault();

            // The properties window is activated with focus, the agent window without it.
            DockWindows.Activate("DataPrepProperties", focus: true);
            DockWindows.Activate("SelmerelDeployedAgent", focus: false);
        }

        #endregion
        #region Image and Color Handling

        /// <summary>
        /// Wraps the image in a FormatConvertedBitmap with 32-bit float grayscale pixels; the cast
        /// requires a BitmapSource and throws InvalidCastException for any other ImageSource.
        /// </summary>
        public static ImageSource? ConvertToGrayscale(ImageSource originalImage)
        {
            FormatConvertedBitmap grayscaleImage = new();
            grayscaleImage.BeginInit();
            grayscaleImage.Source = (BitmapSource)originalImage;
            grayscaleImage.DestinationFormat = PixelFormats.Gray32Float;
            grayscaleImage.EndInit();

            return grayscaleImage;
        }

        private void UpdatePictureBox()
        {
            CommandPictureBox.Source = IconManager.GetImage(CommandImage);
        }

        #endregion
        #region Visual Helper Methods

        private void DisableImage()
        {
            CommandPictureBox.Source = ConvertToGrayscale(IconManager.GetImage(CommandImage));
        }

        private void EnableImage()
        {
            CommandPictureBox.Source = IconManager.GetImage(CommandImage);
        }

        private void ResetColourToDefault()
        {
            AtlCommandCellPanel.Background = CellColoursWPF.DefaultColour;
            CommandNameLabel.Foreground = CellColoursWPF.NormalTextColour;
        }

        private void ChangeCellControlsColours()
        {
            AtlCommandCellPanel.Background = CellColoursWPF.BackgroundColour;
            CommandNameLabel.Foreground = CellColoursWPF.SelectedTextColour;
        }

        /// <summary>
        /// Leaves the cell as it is when there is no controller; otherwise enables it only when the
        /// controller reports a read command and neither node flag is set.
        /// </summary>
        public virtual void UpdatingCell()
        {
            if (Controller == null)
            {
                return;
            }

            if (!Controller.HasReadCommand(false) || IsObjectOrElementNode || IsReportMiner)
            {
                DisableCell();
                return;
            }

            EnableCell();
        }

        protected void DisableCell()
        {
            DisableImage();
            IsEnabled = false;
        }

        protected void EnableCell()
        {
            EnableImage();
            IsEnabled = true;
        }

        #endregion
        #region Preview and File Operations

        private void RunPreview()
        {
            // Subclasses that override SupportsAutPreview to false never trigger a preview.
            if (!SupportsAutPreview)
            {
                return;
            }

            // RunPreviewIfNoErrorExists is called only when both the document and its preview
            // manager exist.
            DocumentWindowDataprepWPF?.PreviewManager?.RunPreviewIfNoErrorExists();
        }

        /// <summary>
        /// Builds the name from the file name without extension, or, when txName is given, from the
        /// current dataset name, txName and file name joined by underscores, then passes it with
        /// the named datasets to GetUniqueDatasetName. E.g. orders.csv with txName tx1 and dataset
        /// Main gives Main_tx1_orders; with no current dataset the prefix is empty, giving
        /// _tx1_orders.
        /// </summary>
        protected static AeIdentifier GetDestinationDataset(string filePath, DataPrepUICommandInfo commandInfo, string txName = "")
        {
            var datasets = new AtlDatasetInfoList();
            // A null NamedDatasets list leaves the uniqueness check with an empty dataset list.
            if (commandInfo.NamedDatasets != null)
            {
                datasets.AddRange(commandInfo.NamedDatasets);
            }

            var fileName = FilePath.GetFileNameWithoutExtension(filePath);

            var destinationDatasetName = ComputeDatasetName();

            return new AeIdentifier(destinationDatasetName);

            string ComputeDatasetName()
            {
                return DatasetNameHelpers.GetUniqueDatasetName(
                    string.IsNullOrEmpty(txName) ? fileName : $"{commandInfo.Dataset?.Name}_{txName}_{fileName}", datasets);
            }
        }

        /// <summary>
        /// Source reads yield the shared action token, file reads the file path expression, and any
        /// other read type an empty string.
        /// </summary>
        protected static string GetReadSourcePath(AtlRead readCommand)
        {
            return readCommand switch
            {
                AtlReadFromSource readFromSourceCommand => readFromSourceCommand.SharedAction.Token,
                AtlReadFromFile fileCommand => fileCommand.FileInfo.FilePathExpression,
                _ => string.Empty
            };
        }

        #endregion
    }
}
