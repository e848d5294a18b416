/*
 * Hosts one read-command editor inside the ReadControl panel and relays its state outward.
 * BuildControl runs UpdateReadControl, which empties the panel, creates a child editor chosen by
 * the command's runtime type, gives it the command info, designer context and item data for
 * validation, wires its events, and adds it sized to the panel. CurrentCommandInstance and
 * isPanelValid both defer to that child, so they reflect the command only after BuildControl has
 * run.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.ReadFromFileControlsWPF;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public partial class DataPrepReadCommandControl : DataPrepBaseControlWPF
    {
        public DataPrepReadCommandControl()
        {
            InitializeComponent();
        }

        public event EventHandler<bool> DataLoadSuccessful;
        public override bool SupportsDestinationDataset { get; } = true;
        public bool ShowLookUpSources { get; set; } = false;
        public bool RequiresAdditionalFileOptions { get; set; } = true;

        public DataPrepReadControlBaseWPF CurrentReadControl { get; set; }
        /// <summary>
        /// Null until an editor has been created, and also null when the command type has no
        /// matching editor.
        /// </summary>
        public override AtlCommand CurrentCommandInstance { get => CurrentReadControl?.CurrentReadCommand; }
        protected override Type EditorControlType => typeof(DataPrepReadControlBaseWPF);

        public override void BuildControl(AtlCommandInfo commandInfo)
        {
            UpdateReadControl(commandInfo);
        }

        /// <summary>
        /// Re-raises the table editor's connection result with this control as sender, so outer
        /// listeners need not know which child editor is active.
        /// </summary>
        private void ReadFromTableControl_DataLoadStatus(object sender, bool dataLoadStatus)
        {
            DataLoadSuccessful?.Invoke(this, dataLoadStatus);
        }

        private void SetLookUpEvents()
        {
            // Only the table editor reports connection success; for the other editors
            // DataLoadSuccessful is never raised.
            if (CurrentReadControl is ReadFromTableControlWPF readFromTableControl)
            {
                readFromTableControl.WasSuccessfulConnectionEstablished += ReadFromTableControl_DataLoadStatus;
            }
        }
        
        /// <summary>
        /// Keeps at most one browser container, always as the last child of the shared-action
        /// editor's controls. Removing before adding means a new selection replaces the previous
        /// pane instead of stacking, and a null layout just clears it.
        /// </summary>
        private void ReportModelSharedActionWasSelected(object sender, ReportLayout layout)
        {
            if (CurrentReadControl is not DataPrepReadFromSharedActionControlWPF) return;
            
            var panelControls = CurrentReadControl.Controls;

            // remove layout and data pane if any
            if (panelControls[^1] is DataPrepReadFromSharedActionBrowserContainerWPF)
            {
                panelControls.RemoveAt(panelControls.Count - 1);
            }

            // return if layout is null
            if (layout is null) return;

            // add layout and data pane
            panelControls.Add(new DataPrepReadFromSharedActionBrowserContainerWPF(CurrentReadControl, layout));
        }

        private void AddControl()
        {
            if (CurrentReadControl == null)
            {
                return;
            }

            CurrentReadControl.Visibility = Visibility.Visible;
            // One-way bindings to ReadControl's rendered size make the child resize with the panel
            // rather than keeping its own measured size.
            var widthBinding = new System.Windows.Data.Binding("ActualWidth") { Source = ReadControl, Mode = System.Windows.Data.BindingMode.OneWay };
            CurrentReadControl.SetBinding(WidthProperty, widthBinding);

            var heightBinding = new System.Windows.Data.Binding("ActualHeight") { Source = ReadControl, Mode = System.Windows.Data.BindingMode.OneWay };
            CurrentReadControl.SetBinding(HeightProperty, heightBinding);

            ReadControl.Children.Add(CurrentReadControl);
        }

        private void UpdateCurrentReadControl(AtlCommandInfo commandInfo)
        {
            CurrentReadControl = GetReadControl(commandInfo.Command);
            // The flag is copied once at creation, so changing RequiresAdditionalFileOptions later
            // does not reach an editor that already exists.
            CurrentReadControl.RequiresAdditionalFileOptions = this.RequiresAdditionalFileOptions;
        }

        private void BuildReadControl(AtlCommandInfo commandInfo)
        {
            if (CurrentReadControl is null)
            {
                return;
            }
            
            CurrentReadControl.CommandInfo = commandInfo;
            var command = commandInfo.Command;

            // The item data takes its name from the command and its layout from commandInfo.Meta.
            // It is assigned after formsControl and the designer context are set, so validation
            // triggered by ItemData sees a fully prepared editor.
            var flowItemData = new DataflowItemDataExpressionMap
            {
                Name = command.CommandName,
                Layout = new RecordLayout(commandInfo.Meta)
            };

            // Store the control so that value validation can be done
            formsControl = CurrentReadControl;

            // Setup designer context
            SetDesignerContext();

            // Pass itemData so that the validations are done
            ItemData = flowItemData;
        }

        private DataPrepReadControlBaseWPF GetReadControl(AtlCommand command)
        {
            // Unknown command types yield null. The shared-action editor gets ShowLookUpSources
            // and the file editor gets VariableData at construction, so later changes to those
            // properties are not pushed to an existing editor.
            DataPrepReadControlBaseWPF viewModel = command switch
            {
                AtlReadFromSource => new DataPrepReadFromSharedActionControlWPF { ShowLookUpSources = ShowLookUpSources },
                AtlReadFromQuery => new DataPrepReadFromQueryWPF(),
                AtlReadFromTable => new ReadFromTableControlWPF(),
                AtlReadFromFile => new DataPrepReadFromFileControlWPF { VariableData = VariableData },
                AtlReadFromDataset => new DataPrepReadFromDatasetWPF(),
                _ => null
            };

            if (viewModel is DataPrepReadFromSharedActionControlWPF sharedReadCommand)
            {
                sharedReadCommand.GetVariableData(this.VariableData);
                sharedReadCommand.ReportModelSharedActionWasSelected += ReportModelSharedActionWasSelected;
            }

            return viewModel;
        }

        /// <summary>
        /// The panel is cleared first so the previous editor is dropped before its replacement is
        /// created. Events are wired and the control is added only after BuildReadControl, so the
        /// editor is visible only once it has its command info.
        /// </summary>
        private void UpdateReadControl(AtlCommandInfo commandInfo)
        {
            ReadControl.Children.Clear();
            UpdateCurrentReadControl(commandInfo);
            BuildReadControl(commandInfo);
            SetLookUpEvents();
            AddControl();
        }

        private void SetDesignerContext()
        {
            if (CurrentReadControl is null)
            {
                return;
            }

            CurrentReadControl.DesignerContext = DesignerContext;
        }

        public override bool isPanelValid()
        {
            // With no editor the panel counts as valid, so an unmatched command does not block the
            // wizard.
            return CurrentReadControl is null || CurrentReadControl.IsPanelValid;
        }

        protected override void OnDesignerContextChanged()
        {
            // Passes the new context on to the current editor; without this the child would keep
            // the context it received at build time.
            base.OnDesignerContextChanged();
            SetDesignerContext();
        }
    }
}
