/*
 * Holds named datasets, each tracking its source action and its latest action, and resolves a name
 * to a dataset, its last action or that action's layout. A null or unknown name throws a localized
 * AtlException.
 */
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AtlDatasetHelper
{
	private readonly NamedObjectList<AtlDataset2> _Datasets;
	public AtlDatasetHelper()
	{
		_Datasets = new(false);
	}

	private AtlDataset2 _CurrentDataset;

	public AtlDataset2 GetDatasetByName(string datasetName)
	{
		if (datasetName == null || !_Datasets.Contains(datasetName))
			throw new AtlException(string.Format(Localizable.Messages.DatasetNameNotExist.Text, datasetName));

		return _Datasets[datasetName];
	}

	public FlowDocumentItemAction GetDatasetLastAction(string datasetName)
	{
		var dataset = GetDatasetByName(datasetName);
		var action   = dataset.LastAction;
		return action;
	}

	public BaseLayout GetDatasetLayout(string datasetName)
	{
		// The cast assumes the last action carries a layout.
		return ((DataflowItemDataWithLayout)GetDatasetLastAction(datasetName).ItemData).Layout;
	}

	public void UpdateCurrentDataset(string datasetName)
	{
		// A null name, or the name of the current dataset compared case-insensitively, leaves the
		// current dataset unchanged; any other unknown name throws.
		if (datasetName == null || _CurrentDataset?.Name.EqualsCi(datasetName) == true)
		{
			return;
		}

		var dataset = GetDatasetByName(datasetName);
		_CurrentDataset = dataset;
	}
}

[DebuggerDisplay("{Name}")]
public class AtlDataset2 : INamed
{
	public string Name { get; set; }
	public FlowDocumentItemAction SourceAction { get; }
	/// <summary>
	/// A field, unlike SourceAction, so it can be reassigned after construction as commands add
	/// actions.
	/// </summary>
	public FlowDocumentItemAction LastAction;
	public EditorTextRange        TextRange;

    public AtlDataset2(string name, FlowDocumentItemAction lastAction, FlowDocumentItemAction sourceAction)
    {
        Name       = name;
        LastAction = lastAction;
        SourceAction = sourceAction;
    }
}
