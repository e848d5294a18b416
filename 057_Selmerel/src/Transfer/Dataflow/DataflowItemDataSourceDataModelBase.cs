/*
 * Base for query-layout sources, which keeps Layout as a QueryLayout and routes name, renames,
 * source paths, database info and processor creation through that layout. DisplayMeta returns the
 * layout itself until it has Meta, then a copy built by the overridable BuildDisplayMeta.
 */
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Dataflow;

public abstract class DataflowItemDataSourceDataModelBase : DataflowItemDataSource, INeedsSourcePaths,
    IPushdownableSource, IPushdownableAction, IContainsReferenceToAction, IHasDbInfo, IAppliesSharedConnectionInfo
{
    /// <summary>
    /// Throws InvalidCastException if a derived class assigned some other layout type.
    /// </summary>
    public QueryLayout QueryLayout => (QueryLayout)Layout;
    public override IMetaObject DisplayMeta
    {
        get
        {
            return QueryLayout.Meta == null
                ? QueryLayout
                : BuildDisplayMeta((MetaObject)QueryLayout.Meta);
        }
    }

    [XmlIgnore]
    public override IMetaObject OutboundMeta => ErrorInfo == null
        ? Layout.Meta
        : null;

    public void ProcessSourcePaths(IEnumerable<ObjectPath> paths, bool isPreviewing)
    {
        // isPreviewing is ignored, so paths are processed in preview and in runs alike.
        QueryLayout.ProcessSourcePaths(paths);
    }

    public override string Name
    {
        get => base.Name;
        set
        {
            base.Name = value;
            QueryLayout.Name = value;
        }
    }

    public virtual IMetaObject BuildDisplayMeta(MetaObject meta)
    {
        // Builds a new top-level object with the source's elements and references appended;
        // derived overrides post-process this result.
        var result = new MetaObject(meta.Name);
        result.Elements.AddRange(meta.Elements);
        result.Referenced.AddRange(meta.Referenced);
        return result;
    }

    protected override void OnRenamed(string oldName, string newName)
    {
        QueryLayout.Renamed(newName);
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new AqlQueryReader(QueryLayout, context);
    }
        
    [ParameterContainer(54)]
    public DatabaseInfo DbInfo
    {
        // Stored on the layout, not on this object, so replacing Layout also replaces DbInfo.
        get => this.QueryLayout.DbInfo;
        set => this.QueryLayout.DbInfo = value;
    }
        
    private void BuildAndAssignDataModel(DatabaseInfo databaseInfo)
    {
        var dataModel = QueryLayout.LoadDataModel(databaseInfo);
        QueryLayout.DbDataModel = dataModel;
    }

    public bool SharingConnection { get; set; }
        
    [Parameterize(ValueType = ParameterValueType.Static)]
    public string SharedConnectionName { get; set; }

    public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;
    public bool CanPushdown { get; set; } = true;
}
