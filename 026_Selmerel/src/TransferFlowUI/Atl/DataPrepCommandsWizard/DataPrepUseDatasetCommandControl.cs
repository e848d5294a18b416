/*
 * Maps an ATL use-dataset command to UseDatasetProperties in the settings editor and back.
 * BuildControl pairs the command's dataset with the named datasets from the command info.
 * CurrentCommandInstance builds a new AtlUseDataset from the editor's current dataset name token,
 * or a null command if no properties have been set.
 */
using Selmerel.RulesEngine;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepUseDatasetCommandControl : DataPrepBaseControlWPF
{
    protected override System.Type EditorControlType => typeof(UseDatasetSettingsControlWPF);

    private UseDatasetSettingsControlWPF UseDatasetSettingsControl => (UseDatasetSettingsControlWPF)editorControl;

    public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

    public override void BuildControl(AtlCommandInfo commandInfo)
    {
        if (commandInfo.Command is not AtlUseDataset atlUseDataset)
        {
            return;
        }

        UseDatasetProperties currentInstanceContainer = BuildUseDatasetPropertiesFromCommand(atlUseDataset, commandInfo);
        // The state lives on the editor's properties rather than in ItemData.
        UseDatasetSettingsControl.UseDatasetProperties = currentInstanceContainer;
    }

    private AtlCommand BuildCurrentCommandInstance()
    {
        if (UseDatasetSettingsControl.UseDatasetProperties == null)
        {
            return new AtlNullCommand();
        }
        // Only the dataset name token is carried into the command; the named-dataset list is not.
        return new AtlUseDataset(new AeIdentifier(UseDatasetSettingsControl.UseDatasetProperties.DatasetName.Token));
    }

    private static UseDatasetProperties BuildUseDatasetPropertiesFromCommand(AtlUseDataset atlUseDataset, AtlCommandInfo commandInfo)
    {
        return new UseDatasetProperties(atlUseDataset.Dataset, commandInfo.NamedDatasets);
    }

    public override bool isPanelValid()
    {
        return UseDatasetSettingsControl.ValidateDataset();
    }

    public override void OnCancelChanges()
    {
        // Cancelling removes the error shown by the editor.
        UseDatasetSettingsControl.OnCancelRemoveError();
    }
}
