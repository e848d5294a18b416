/*
 * Feeds a delimited file source into the catalog flow builder. A single DelimitedSource action
 * wraps the supplied item data, and its layout fields define the destination columns and the
 * per-field maps. The layout type is flat, so dotted names pass through unchanged.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

public class DataProfilingCatalogBuilderDelimited : DataProfilingCatalogFlowBuilder
{
    private DataflowItemDataSourceDelimited _DataflowItemDataSourceDelimited { get; set; }

    /// <summary>
    /// Every map source path is rooted at this name, which matches the name used for the
    /// DelimitedSource action.
    /// </summary>
    protected override string SourceActionName => _DataflowItemDataSourceDelimited.Name;
    protected override LayoutType LayoutType => LayoutType.Flat;

    public DataProfilingCatalogBuilderDelimited(
        DataflowItemDataSourceDelimited dataflowItemDataSourceDelimited,
        string profilePath, IServerComponentHost host) : base(profilePath, host)
    {
        _DataflowItemDataSourceDelimited = dataflowItemDataSourceDelimited;
    }
    
    protected override void AddSourceActions()
    {
        _DataflowDocument.Actions.Add(CreateDelimitedAction());
    }

    private FlowDocumentItemAction CreateDelimitedAction()
    {
        var action = new FlowDocumentItemAction("DelimitedSource", _DataflowItemDataSourceDelimited.Name)
        {
            ItemData = _DataflowItemDataSourceDelimited
        };
        return action;
    }

    protected override LayoutFieldList GetSourceFields()
    {
        // Read again for each destination action and for the maps, so all of them see the same
        // current field list.
        var layout = _DataflowItemDataSourceDelimited.Layout;
        return layout.Fields;
    }
}
