/*
 * Holds the shared state for generating dataflows from a data model (the sync context, the model
 * info and the target Document) and helpers that turn a model table into a database source or
 * destination action, or a dataflow path into a workflow action. Build() calls the subclass's
 * BuildFlow(). Subclasses must set Document before adding actions, since the constructor's default
 * leaves it null.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

public abstract class DataModelFlowBuilderBase
{
    /// <summary>
    /// Names of the passthrough input and output actions and of the destination; map endpoints such
    /// as "$Output.field" are built from these.
    /// </summary>
    public const string STR_InputName = "$Input";
    public const string STR_OutputName = "$Output";
    public const string STR_Destination = "$Dest";

    public const string STR_AggregateName = "Aggregate";

    protected readonly DataModelSyncGeneratorContext Context;
    protected readonly DataModelInfo ModelInfo;

    protected abstract DataflowDocument BuildFlow();

    protected DataModelFlowBuilderBase(
        DataModelSyncGeneratorContext context,
        DataModelInfo modelInfo,
        DataflowDocument? document = null)
    {
        ModelInfo = modelInfo;
        Document = document!;
        Context = context;
    }

    protected DataModelDocumentBase DataModel => ModelInfo.ModelDocument;

    public DataflowDocument Document { get; protected set; } = null!;

    public DataflowDocument Build()
    {
        return BuildFlow();
    }

    /// <summary>
    /// Does nothing by default; subclasses override it to fill a caller-supplied document.
    /// </summary>
    public virtual void BuildFlow(DataflowDocument document)
    {
    }

    protected FlowDocumentItemAction BuildTableDestination(
        string entityName,
        WritePortType portType = WritePortType.OneForEachAction,
        WritePorts ports = WritePorts.Insert,
        string templateName = "DatabaseDest")
    {
        var actual = DataModel.Actions[entityName];
        var actualItemData = (DataModelItemDataEntityTable)actual.ItemData!;

        var action = new FlowDocumentItemAction(templateName, entityName);
        var itemData = (DataflowItemDataDestinationDatabase)action.ItemData!;
        // The destination layout is a CloneWithXmlSerialization copy of the model table's layout,
        // cast to DbLayout.
        itemData.Layout = (DbLayout)actualItemData.Layout.CloneWithXmlSerialization(false);

        var destInfo = new DatabaseInfo(actualItemData.DbInfo)
                       {
                           TableInfo = new TableInfo(actualItemData.TableInfo),
                           TableName = actualItemData.TableInfo.Name,
                           TableSchema = actualItemData.TableInfo.Schema,
                           CreateNewTable = false
                       };

        // Writer options and layout are given the same DatabaseInfo object.
        itemData.DbWriterOptions.DbInfo = itemData.DbLayout.DbInfo = destInfo;

        // Both receive one new TableInfo copied from the model table.
        itemData.DbWriterOptions.TableInfo = 
            itemData.DbLayout.DbInfo.TableInfo = new TableInfo(actualItemData.TableInfo);

        itemData.DbWriterOptions.CreateNewTable = false;
        itemData.DbWriterOptions.DbInfo.CreateNewTable =
            itemData.DbLayout.DbInfo.CreateNewTable = false;

        itemData.PortType = portType;
        itemData.WritePorts = ports;
        // The table's primary-key columns become the writer's key fields.
        itemData.DbWriterOptions.KeyFields.AddRange(actualItemData.DbLayout.PrimaryKey);
        itemData.DbWriterOptions.UseTransactions = true;
        itemData.DbLayout.DbInfo.CreateNewTable = false;

        action.NodeBounds = new NodeBoundsInfo(actual.NodeBounds)
        {
            NormalBounds = { IsExpanded = true }
        };

        // Uses the destination model's SharedConnectionName, else its FriendlyName; the result is
        // null when any part of the chain is null.
        itemData.SharedConnectionName =
            Context?.Setting?.DestinationDataModel?.DbInfo?.SharedConnectionName ??
            Context?.Setting?.DestinationDataModel?.DbInfo?.FriendlyName;

        itemData.SharingConnection = true;

        return action;
    }

    public FlowDocumentItemAction BuildTableSource(string entityName)
    {
        var actual = DataModel.Actions[entityName];
        var actualItemData = (DataModelItemDataEntityTable)actual.ItemData!;

        var action = new FlowDocumentItemAction("DatabaseSource", entityName);
        var itemData = (DataflowItemDataSourceDatabase)action.ItemData!;
        itemData.Layout = (DbLayout)actualItemData.Layout.CloneWithXmlSerialization(false);

        var sourceInfo = new DatabaseInfo(actualItemData.DbInfo)
                         {
                             TableInfo = new TableInfo(actualItemData.TableInfo),
                             TableName = actualItemData.TableInfo.Name,
                             TableSchema = actualItemData.TableInfo.Schema,
                             CreateNewTable = false
                         };
        itemData.DbLayout.ReaderOptions.DbInfo =
            itemData.DbLayout.DbInfo =
                itemData.DbInfo = sourceInfo;

        itemData.DbLayout.ReaderOptions.TableName = actualItemData.TableInfo.Name;
        // The schema falls back to the model's DbInfo schema when the table has none.
        itemData.DbLayout.ReaderOptions.DbInfo.TableSchema =
            actualItemData.TableInfo.Schema ?? actualItemData.DbInfo.TableSchema;

        action.NodeBounds = new NodeBoundsInfo(actual.NodeBounds)
        {
            NormalBounds = { IsExpanded = true }
        };

        // Same fallback as the destination, but taken from the source model.
        itemData.SharedConnectionName =
            Context?.Setting?.SourceDataModel?.DbInfo?.SharedConnectionName ??
            Context?.Setting?.SourceDataModel?.DbInfo?.FriendlyName;

        itemData.SharingConnection = true;

        return action;
    }

    public FlowDocumentItemAction BuildRunDataflowWorkflowAction(string dataflowPath)
    {
        // Example: "flows/LoadSales.df" gives a name built from "LoadSales", made valid; FilePath
        // keeps the full path.
        var action = new FlowDocumentItemAction(
            "RunDataflow",
            dataflowPath.GetFileName().GetFileNameWithoutExtension().MakeValidName());

        var itemData = (WorkflowItemDataStartDataflowJobBase)action.ItemData!;
        itemData.FilePath = dataflowPath;

        return action;
    }
}
