/*
 * Feeds a database source into the catalog flow builder. One DatabaseSource action wraps the given
 * source item data, and that source's layout fields drive both the destination layouts and the
 * field maps. The layout is flat, so field names keep their dots.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

public class DataProfilingCatalogBuilderDatabase : DataProfilingCatalogFlowBuilder
{
    private DataflowItemDataSourceDatabase _DataflowItemDataSourceDatabase { get; set; }

    /// <summary>
    /// Root of every map source path; it must equal the name given to the action in
    /// CreateDataSourceAction, and both read the same item data.
    /// </summary>
    protected override string SourceActionName => _DataflowItemDataSourceDatabase.Name;
    protected override LayoutType LayoutType => LayoutType.Flat;


    public DataProfilingCatalogBuilderDatabase(
        DataflowItemDataSourceDatabase dataflowItemDataSourceDatabase,
        string profilePath, IServerComponentHost host) : base(profilePath, host)
    {
        _DataflowItemDataSourceDatabase = dataflowItemDataSourceDatabase;
    }
    
    protected override void AddSourceActions()
    {
        _DataflowDocument.Actions.Add(CreateDataSourceAction());
    }

    private FlowDocumentItemAction CreateDataSourceAction()
    {
        var action = new FlowDocumentItemAction("DatabaseSource", _DataflowItemDataSourceDatabase.Name)
        {
            ItemData = _DataflowItemDataSourceDatabase
        };
        return action;
    }

    protected override LayoutFieldList GetSourceFields()
    {
        // Called once per destination action and again for the maps, so each call reflects the
        // layout's fields as they are at that moment.
        var layout = _DataflowItemDataSourceDatabase.Layout;
        return layout.Fields;
    }
}
