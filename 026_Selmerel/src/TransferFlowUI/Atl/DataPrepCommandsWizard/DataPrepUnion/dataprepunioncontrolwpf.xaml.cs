/*
 * Edits a union whose right side is a read command hosted in a DataPrepRead control, together with
 * the union's return type. Assigning UnionProperties sets the return type, rebuilds the read
 * control from the right source, and moves the current read panel into this control's own
 * container. CurrentUnionCommandInstance builds a new AtlUnion from the read panel's command on
 * every access. When the read panel's metadata changes, a dataset name is derived from the source
 * dataset and the read dataset.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.Atl;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepRead;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.ReadFromFileControlsWPF;
using IDataObject = Selmerel.Core.IDataObject;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepUnion;

/// <summary>
/// Interaction logic for DataPrepUnionControlWPF.xaml
/// </summary>
public partial class DataPrepUnionControlWPF : ISupportVariableData
{
    public DataPrepUnionControlWPF()
    {
        InitializeComponent();
    }

    private AtlCommand BuildCurrentUnionCommandInstance()
    {
        // Anything other than an AtlRead from the read control yields an AtlNullCommand instead of
        // a union.
        var leftSource = ReadControl.CurrentCommandInstance as AtlRead;
        if (leftSource is null)
        {
            return new AtlNullCommand();
        }

        // The read command is flagged as embedded before it is wrapped. An empty or null
        // destination name becomes a null DestinationDataset.
        leftSource.IsEmbedded = true;
        var leftDataset = leftSource.DestinationDataset?.Token;

        return new AtlUnion(leftSource)
        {
            DestinationDataset = string.IsNullOrEmpty(leftDataset) ? null : new AeIdentifier(leftDataset),
            ReturnType = DataPrepUnionOptionsControl.CurrentEnumValue
        };
    }

    private void UpdateUnionCommandControl()
    {
        UpdateReturnType();
        UpdateReadControl();
        PerformCustomizationOnReadControl();
    }

    private void UpdateReadControl()
    {
        var currentReadControlData = UnionProperties.RightSource;
        // RightSource must carry an AtlUnion command, because the cast throws otherwise.
        var currentUnionInstance = (AtlUnion)currentReadControlData.Command;

        //Update Destination Dataset to match Right Source Command
        var currentReadInstance = currentUnionInstance.RightDataset;
        // The right read command takes the union's destination dataset before the read control is
        // built from it.
        currentReadInstance.DestinationDataset = currentUnionInstance.DestinationDataset;

        var updatedRightReadCommandInfo = new AtlCommandInfo(
            currentReadInstance,
            currentReadControlData.Dataset,
            currentReadControlData.NamedDatasets,
            currentReadControlData.Variables
        );

        ReadControl.DesignerContext = DesignerContext;
        ReadControl.VariableData = VariableData;
        ReadControl.RequiresAdditionalFileOptions = true;
        ReadControl.BuildControl(updatedRightReadCommandInfo);

        if (CurrentReadControl is null)
        {
            return;
        }

        CurrentReadControl.RequiresMeta = true;
        CurrentReadControl.ReadMetaUpdated += ReadMetaUpdated;
        UpdateDatasetName(currentUnionInstance.DestinationDataset);

        // Removes every child after DataPrepUnionOptionsControl, working from the end so earlier
        // indexes stay valid. The read control's own panel children are then cleared before
        // CurrentReadControl is added here in grid row 0.
        for (int i = Controls.IndexOf(DataPrepUnionOptionsControl), j = Controls.Count - 1; j > i; j--)
        {
            if (j != i) Controls.RemoveAt(j);
        }
        ReadControl.ReadControl.Children.Clear();

        // NaN width and height let WPF size the panel from its content and container, and the
        // panel stretches horizontally.
        CurrentReadControl.Width = double.NaN;
        CurrentReadControl.HorizontalAlignment = HorizontalAlignment.Stretch;
        CurrentReadControl.Height = double.NaN;

        Controls.Add(CurrentReadControl);
        Grid.SetRow(CurrentReadControl, 0);

        CurrentReadControl.DatasetLabel = Localizable.Controls.UnionDataset;
    }

    private void UpdateReturnType()
    {
        DataPrepUnionOptionsControl.CurrentEnumValue = UnionProperties.ReturnType;
    }

    private void PerformCustomizationOnReadControl()
    {
        if (CurrentReadControl is null)
        {
            return;
        }

        CurrentReadControl.DatasetLabel = Localizable.Controls.UnionDataset;
    }

    public void SetCloudContext(DesignerContext designerContext)
    {
        DesignerContext = designerContext;

        ReadControl.DesignerContext = designerContext;
    }

    // ************************************
    // Events
    // ************************************
    private void ReadMetaUpdated(object? sender, IMetaObject e)
    {
        // Metadata updates raised during a refresh leave the dataset name alone.
        if (_ModifiedByRefresh)
        {
            return;
        }

        UpdateDatasetName();
    }

    public void UpdateDatasetName()
    {
        if (UnionProperties.RightSource.Dataset is null)
        {
            return;
        }

        var leftDataset = UnionProperties.RightSource.Dataset.Name;
        var rightDataset = DatasetNameHelpers.GetRightDatasetName(CurrentReadControl!.DatasetName, "Union");
        if (string.IsNullOrEmpty(rightDataset))
        {
            return;
        }

        // The candidate joins three parts: the source dataset name, the "Union" marker wrapped
        // with SurroundWith, and the derived right name. GetUniqueDatasetName turns this candidate
        // into the final name.
        var uniqueDatasetNameCandidate = leftDataset + "Union".SurroundWith("_") + rightDataset;

        CurrentReadControl.DatasetName = CurrentReadControl.GetUniqueDatasetName(uniqueDatasetNameCandidate);
    }

    public void UpdateDatasetName(AeIdentifier destinationDataset)
    {
        // Empty metadata clears the name, except on a file read panel. Null metadata does not
        // count as empty, so the method goes on. After that, the destination token only fills a
        // name that is still empty.
        if (CurrentReadControl.Meta?.Elements.Count == 0)
        {
            if (CurrentReadControl is not DataPrepReadFromFileControlWPF)
            {
                CurrentReadControl.DatasetName = string.Empty;
            }

            return;
        }

        if (destinationDataset is null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(CurrentReadControl.DatasetName))
        {
            return;
        }

        CurrentReadControl.DatasetName = destinationDataset.Token;
    }

    public bool IsPanelValid()
    {
        return ReadControl.isPanelValid();
    }

    // *************************
    // Property
    // *************************
    private DataPrepReadControlBaseWPF? CurrentReadControl => ReadControl.CurrentReadControl;
    private UnionProperties _UnionProperties;
    public UnionProperties UnionProperties
    {
        get => _UnionProperties;
        set
        {
            _UnionProperties = value;
            UpdateUnionCommandControl();
        }
    }
    public AtlCommand CurrentUnionCommandInstance => BuildCurrentUnionCommandInstance();

    public IDataObject? VariableData { get; set; }

    private UIElementCollection Controls => Container.Children;
}
