/*
 * Exposes a data-model query source that can also run as a set transformation, where
 * IsTransformation chooses the template type, the meta usage and which metadata the action
 * exposes. In transformation mode, inbound, outbound and display metadata all return one cached
 * object built from the base display metadata plus a QueryParams reference. Display metadata goes
 * through BuildDisplayMeta, which strips collection children unless AllowCollections is set and
 * makes every reachable element non-writable.
 */
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("DataModelSource")]
public class DataflowItemDataSourceDataModel : DataflowItemDataSourceDataModelBase, ISupportsCDC, IHasDbProviderFilter
{
    public DataflowItemDataSourceDataModel()
    {
        Layout = new QueryLayout();
    }

    public override bool IsActionRoleAllowed(FlowActionRole role) => role is
        FlowActionRole.Normal or
        FlowActionRole.Transformation;

    public bool AllowCollections { get; set; }

    private MetaObject _TransformationMeta;
    private MetaObject TransformationMeta
    {
        get
        {
            // Built lazily on first read and reused after that; later changes to AllowCollections
            // or the layout do not rebuild it.
            if (_TransformationMeta == null)
                BuildTransformationMeta();

            return _TransformationMeta;
        }
    }

    private void BuildTransformationMeta()
    {
        // When the layout has Meta, base.DisplayMeta calls the virtual BuildDisplayMeta and so
        // runs this class's override, which means the result already has collections stripped
        // (unless allowed) and writes disabled.
        _TransformationMeta = (MetaObject)base.DisplayMeta;

        var queryParamsMeta = new MetaObject("QueryParams");
        // CanRead is false on this element. It is added after DisableWrite has run, so its
        // CanWrite keeps whatever MetaElement defaults to.
        var whereClauseElement = new MetaElement("$WhereClause", DataType.String)
        {
            CanRead = false
        };

        queryParamsMeta.AddElement(whereClauseElement);
        _TransformationMeta.Referenced.Add(queryParamsMeta);
    }

    /// <summary>
    /// Build user visible structure view.
    /// Will remove the collections from the resulting meta if we do not allow collections.
    /// </summary>
    public override IMetaObject BuildDisplayMeta(MetaObject meta)
    {
        var result = base.BuildDisplayMeta(meta) as MetaObject;

        if (!AllowCollections)
            ClearAllChildrenInAllReferenced(result);

        DisableWrite(result);
        return result;
    }

    private static void DisableWrite(MetaBase<MetaElement> meta, HashSet<MetaBase<MetaElement>> visited = null)
    {
        visited ??= new HashSet<MetaBase<MetaElement>>();
        if (!visited.Add(meta))
            return;

        meta.Elements.ForEach(item =>
        {
            item.CanWrite = false;
        });

        // The visited set stops the walk in cyclic graphs, including self-references.
        meta.Referenced.ForEach(r => DisableWrite(r, visited));
    }
    
    private void ClearAllChildrenInAllReferenced(IMetaObject meta, ICollection<IMetaObject> visited = null)
    {
        visited ??= new HashSet<IMetaObject>();
        
        // Cast throws if a referenced item is not a MetaObject. The root's own Children are left
        // intact: only referenced objects, at any depth, lose theirs, and an object reached twice
        // is cleared once.
        foreach (var child in meta.Referenced.Cast<MetaObject>())
        {
            if (visited.Contains(child))
                continue;
            
            child.Children.Clear();
            visited.Add(child);
            ClearAllChildrenInAllReferenced(child, visited);
        }
    }

    protected override MetaUsage SingleMetaUsage => IsTransformation
        ? MetaUsage.Both
        : base.SingleMetaUsage;

    public override FlowActionTemplateType TemplateType => IsTransformation
        ? FlowActionTemplateType.SetTransformation
        : FlowActionTemplateType.Source;

    public override IMetaObject InboundMeta => IsTransformation
        ? TransformationMeta
        : null;

    public override IMetaObject OutboundMeta => IsTransformation
        ? TransformationMeta
        : base.OutboundMeta;

    public override IMetaObject DisplayMeta => IsTransformation
        ? TransformationMeta
        : base.DisplayMeta;

    public void SetAllowsCollection(bool value)
    {
        AllowCollections = value;
        // Keeps this flag and the layout's in step; setting AllowCollections directly changes only
        // this class's display filtering.
        this.QueryLayout.SetAllowCollections(value);
    }

    [XmlIgnore]
    [JsonIgnore]
    public IEnumerable<DataProviderType> ProviderFilters
    {
        get
        {
            // Each read replaces the DbInfo filter with a new list holding only Adm, so the getter
            // also changes DbInfo.
            this.DbInfo.providerFilter = new List<DataProviderType>()
            {
                DataProviderType.Adm
            };

            return this.DbInfo.providerFilter;
        }
    }
}
