/*
 * Tracks named datasets, and which one is current, while ATL commands are turned into dataflow
 * actions. A command that names a destination dataset starts a new dataset. Anything before that
 * lands in an anonymous dataset that is kept outside the list. Each update records the action and
 * the command against the current dataset.
 */
using System;
using Selmerel.Parsers.Atl;

namespace Selmerel.Transfer;

using Core;

public class DatasetList : NamedObjectList<DatasetInfo>
{
    private const string Anonymous = "$Anonymous";

    private readonly DatasetInfo AnonymousDataset = new DatasetInfo(null, "$Anonymous");
    public DatasetInfo _currentDataset;

    public void Update(AtlCommand command, FlowDocumentItemAction action, string datasetName = null)
    {
        DatasetInfo AddDataset(string name)
        {
            var dataset = new DatasetInfo(null, name);
            Add(dataset);
            return dataset;
        }

        // An explicit datasetName takes precedence over the command's destination dataset.
        if (command is ISupportsDestinationDataset destinationCommand && (destinationCommand.DestinationDataset != null || datasetName != null))
        {
            _currentDataset = AddDataset(datasetName ?? destinationCommand.DestinationDataset.Token);
        }
        else if (_currentDataset == null)
        {
            // Before any dataset exists, the first action goes into the shared AnonymousDataset
            // field.
            _currentDataset = AnonymousDataset;
        }

        // An action already recorded is not added twice, but its command is still appended.
        if (!CurrentDataset.Actions.Contains(action))
        {
            CurrentDataset.Actions.Add(action);
        }

        if (command != null)
        {
            CurrentDataset.Commands.Add(command);
        }
    }

    public void SetCurrentDataset(string name)
    {
        // The anonymous dataset is not in the list, so its name is matched first; any other name
        // goes through the indexer.
        _currentDataset = name == Anonymous ? AnonymousDataset : this[name];
    }

    public DatasetInfo CurrentDataset => _currentDataset ?? (_currentDataset = AnonymousDataset);

    /// <summary>
    /// Throws with a localized message when the current dataset has no action yet.
    /// </summary>
    public FlowDocumentItemAction CurrentAction => CurrentDataset.CurrentAction ??
                                                   throw new Exception(Selmerel.Localization.Localizable.Messages.NoCurrentAction.Text);
}
