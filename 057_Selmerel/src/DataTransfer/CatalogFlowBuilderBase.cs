/*
 * Builds a dataflow document that copies one source's fields into one or more destination actions.
 * Subclasses supply the source action, its fields, the destination template and the
 * destination-specific settings. GenerateDocument adds the source, destination and extra actions
 * first, then one data map per source field plus any extra maps, because the maps read the
 * destination name set while the actions are built. For hierarchical layouts, dots in field names
 * become double underscores in both the destination layouts and the map destinations.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer;

public abstract class CatalogFlowBuilderBase
{
    /// <summary>
    /// Holds the most recently created destination item data; AddMaps reads its Name, so
    /// AddDestinationAction must have run first.
    /// </summary>
    private DataflowItemDataWithLayout _DestinationItemData;
    private readonly IServerComponentHost _Host;
    protected DataflowDocument _DataflowDocument { get; set; }
    /// <summary>
    /// Number of destination actions to add; because of the do-while loop, zero or a negative value
    /// still yields one action.
    /// </summary>
    protected int RulesCount { get; set; }
    protected abstract string DestinationItemDataPrefix { get; }
    protected abstract string DestinationItemDataTemplate { get; }
    protected abstract string SourceActionName { get; }
    protected abstract LayoutType LayoutType { get; }

    protected CatalogFlowBuilderBase(IServerComponentHost host)
    {
        _DataflowDocument = new DataflowDocument();
        _Host = host;
    }
    
    protected virtual void AddAdditionalActions()
    {

    }
    
    protected virtual void AddAdditionalMaps()
    {

    }

    /// <summary>
    /// The document is not reset, so calling this again appends the same actions and maps a second
    /// time.
    /// </summary>
    public DataflowDocument GenerateDocument()
    {
        AddActions();
        AddMaps();
        return _DataflowDocument;
    }

    private void AddActions()
    {
        AddSourceActions();
        AddDestinationAction();
        AddAdditionalActions();
    }

    private void AddDestinationAction()
    {
        // With RulesCount 0 the body runs once; with 3 it runs three times, giving three
        // destination actions that all share the prefix name.
        var i = 0;
        do
        {
            var destinationAction = CreateDestinationAction();
            _DataflowDocument.Actions.Add(destinationAction);
            i++;
        } while (i < RulesCount);
    }

    /// <summary>
    /// Replaces _DestinationItemData before wrapping it, so the shared field always points at the
    /// last destination created.
    /// </summary>
    private FlowDocumentItemAction CreateDestinationAction()
    {
        CreateDestinationItemData();
        return new FlowDocumentItemAction(DestinationItemDataTemplate,
            _DestinationItemData.Name)
        {
            ItemData = _DestinationItemData
        };
    }

    /// <summary>
    /// Renames the given fields in place and leaves flat layouts untouched; for example,
    /// "customer.name" becomes "customer__name".
    /// </summary>
    protected void SetFieldsNameForHierarchicalLayout(LayoutFieldList fields)
    {
        if (LayoutType == LayoutType.Hierarchical)
        {
            fields.ForEach(field =>
            {
                field.Name = ReplaceDotNotationWithDoubleUnderscore(field.Name);
            });
        }
        
    }

    private string ReplaceDotNotationWithDoubleUnderscore(string fieldName)
    {
        // Replacing "." with "__" to avoid creating a nested structure while validating the dataflow file.
        return fieldName.Replace(".", "__");
    }

    private void CreateDestinationItemData()
    {
        var fields = GetSourceFields();
        SetFieldsNameForHierarchicalLayout(fields);
        // The cast expects the template to produce layout-bearing item data; any other type throws
        // InvalidCastException here.
        _DestinationItemData = (DataflowItemDataWithLayout)ItemDataManager.CreateItemData(DestinationItemDataTemplate);
        _DestinationItemData.Name = DestinationItemDataPrefix;
        fields.ToArray().ForEach(f =>
        {
            _DestinationItemData.Layout
                .AddField(f.Name, f.DataType);
        });
        // The subclass hook runs after every field has been added to the layout.
        SetDestinationSpecificProperties(_DestinationItemData);
    }

    protected abstract void SetDestinationSpecificProperties(DataflowItemDataWithLayout destinationItemData);

    private void AddMaps()
    {
        // Map sources use the source field names, and map destinations use the last destination's
        // name, which is the same prefix for every rule.
        var sourceFields = GetSourceFields();
        foreach (var field in sourceFields)
        {
            var map = new FlowDocumentItemMap(
                CreateMapSource(field.Name),
                CreateMapDestination(field.Name),
                MapType.Data);
            
            // Wait blocks on each add, so the maps are added one at a time in field order.
            _DataflowDocument.AddMap(map).Wait();
        }
        AddAdditionalMaps();
    }

    protected string CreateMapSource(string fieldName)
    {
        return CreateMap(SourceActionName, fieldName).ToString();
    }
    
    private string CreateMapDestination(string fieldName)
    {
        return CreateMapDestinationField(_DestinationItemData.Name, fieldName).ToString();
    }

    /// <summary>
    /// For hierarchical layouts, ("Dest", "a.b") yields a path rooted at "Dest" with the single
    /// node "a__b"; flat layouts keep "a.b".
    /// </summary>
    protected ObjectPath CreateMapDestinationField(string sourceActionName, string fieldName)
    {
        if (LayoutType == LayoutType.Hierarchical)
        {
            fieldName = ReplaceDotNotationWithDoubleUnderscore(fieldName);
        }
        
        return CreateMap(sourceActionName, fieldName);
    }

    /// <summary>
    /// Builds a two-part object path: the action name as the root and the field name as its only
    /// node.
    /// </summary>
    protected ObjectPath CreateMap(string sourceActionName, string fieldName)
    {
        var map = new ObjectPath(sourceActionName);
        map.Nodes.Add(fieldName);
        return map;
    }

    protected abstract LayoutFieldList GetSourceFields();

    protected abstract void AddSourceActions();
    
    /// <summary>
    /// Strips the leading action segment in place: "Source.orders.id" becomes "orders.id", and a
    /// name with no dot becomes an empty string.
    /// </summary>
    protected void RemoveActionNameFromFlattenedFields(BaseLayout flattenedLayout)
    {
        flattenedLayout.Fields.ForEach(field =>
        {
            // Find the position of the first dot in the path
            var positionOfFirstDot = field.Name.IndexOf(".", StringComparison.Ordinal);

            // Set the field name to the substring after the first dot
            field.Name = positionOfFirstDot > -1 ? field.Name.Substring(positionOfFirstDot + 1) : string.Empty;
        });
    }

    /// <summary>
    /// The returned pass-through action carries the source fields as its layout but is not added to
    /// the document, so the caller must place it.
    /// </summary>
    public FlowDocumentItemAction GeneratePassThruAction()
    {
        return CreatePassThruAction();
    }

    private FlowDocumentItemAction CreatePassThruAction()
    {
        var fields = GetSourceFields();
        SetFieldsNameForHierarchicalLayout(fields);
        // Uses the same field renaming as the destinations, so hierarchical names match between
        // the pass-through and the destination layouts.
        var passThroughLayout = (DataflowItemDataWithLayout)ItemDataManager.CreateItemData("Passthru2");
        passThroughLayout.Name = Localizable.FlowTemplates.Passthru2.Prefix;
        fields.ToArray().ForEach(f =>
        {
            passThroughLayout.Layout
                .AddField(f.Name, f.DataType);
        });

        return new FlowDocumentItemAction("Passthru2",
            passThroughLayout.Name)
        {
            ItemData = passThroughLayout
        };
    }
}
