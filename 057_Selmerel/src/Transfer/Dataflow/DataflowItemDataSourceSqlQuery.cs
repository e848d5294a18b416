/*
 * Defines a SQL query source that can also serve as a set transformation. The SQL text and
 * connection info live on the SqlQueryLayout, and BuildLayout replaces that layout by asking
 * SqlQueryLayoutBuider to describe the query. CreateProcessor may first regenerate the statement
 * from pushdown info. It then chooses SqlReaderSetProcessor for transformations, a CDC reader for
 * trigger-based CDC outside preview, or otherwise a plain SqlQueryReader. In transformation mode,
 * inbound, outbound and display meta all share one lazily built object. GetState and SetState
 * exchange the statement, pushdown and dynamic-layout settings as JSON.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.UiSupport;
using Newtonsoft.Json;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("SQLQuerySource")]
[DebuggerTypeProxy(typeof(DataflowItemDataSourceSqlQuery.SourceSqlQueryDebuggerView))]
public class DataflowItemDataSourceSqlQuery
    : DataflowItemDataSource
    , IContainsReferenceToAction
    , IHasDbInfo
    , IAppliesSharedConnectionInfo
    , IPushdownableSource
    , IPushdownableAction
    , IHasVirtualModelEntityType
    , ISupportsDynamicLayout
    , IHasDbProviderFilter
    , ISupportMcpTool
{
    /// <summary>
    /// Cache behind TransformationMeta; it is null until the first read or an explicit
    /// BuildTransformationMeta call, and BuildLayout does not clear it.
    /// </summary>
    private MetaObject _TransformationMeta;

    public bool CanPushdown { get; set; }  = true;
    internal bool IsResolvedJoin;
    internal SqlQuery SqlDom;
    internal string LastTableAlias;

    public DynamicLayoutOptions DynamicLayoutOptions { get; set; } = new()
    {
        AddFieldsInSubsequentObjects = true,
        DeleteFieldsInSubsequentObjects = true
    };

    public DataflowItemDataSourceSqlQuery()
    {
        Layout = new SqlQueryLayout();
    }

    private SqlQueryLayout SqlQueryLayout => (SqlQueryLayout)Layout;

    public SqlQueryLayout QueryLayout => (SqlQueryLayout)Layout;

    public override FieldPropertyTypes[] SupportedFieldProperties =>
    [
        FieldPropertyTypes.Name,
        FieldPropertyTypes.ColumnName,
        FieldPropertyTypes.DataType,
        FieldPropertyTypes.DbType,
        FieldPropertyTypes.Length,
        FieldPropertyTypes.Scale,
        FieldPropertyTypes.Description
    ];

    public override IReadOnlyList<DataType> SupportedDataTypes => DataType.Unknown.GetDbDataTypes();

    [XmlIgnore, System.Text.Json.Serialization.JsonIgnore]
    public IEnumerable<DataProviderType> ProviderFilters
    {
        get
        {
            // Reading this property has a side effect: it overwrites the filter stored on
            // DbLayout's DbInfo with the current supported-provider filter, then returns that
            // stored value.
            DbLayout.ReaderOptions.DbInfo.providerFilter = Common.GetFilterForSupportedProviders();
            return DbLayout.ReaderOptions.DbInfo.providerFilter;
        }
    }

    private MetaObject TransformationMeta
    {
        get
        {
            if (_TransformationMeta == null)
            {
                BuildTransformationMeta();
            }

            return _TransformationMeta;
        }
    }

    /// <summary>
    /// In transformation mode a single meta object serves as both inbound and outbound.
    /// </summary>
    protected override MetaUsage SingleMetaUsage => IsTransformation ? MetaUsage.Both : base.SingleMetaUsage;

    /// <summary>
    /// Outside transformation mode there is no inbound meta.
    /// </summary>
    public override IMetaObject InboundMeta => IsTransformation ? TransformationMeta : null;

    public override IMetaObject OutboundMeta => IsTransformation ? TransformationMeta : base.OutboundMeta;

    public override IMetaObject DisplayMeta => IsTransformation ? TransformationMeta : base.DisplayMeta;
    public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.SqlQuery;

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
    }

    public override FlowActionTemplateType TemplateType
        => IsTransformation
            ? FlowActionTemplateType.SetTransformation
            : FlowActionTemplateType.Source;

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        // The statement is regenerated only when pushdown info exists and the job options carry a
        // non-blank hint; the result overwrites SqlStatement on the layout, so it persists after
        // this call.
        if (PdActionInfo != null)
        {
            if (!string.IsNullOrWhiteSpace(context?.JobOptions?.PushdownQueryHint))
            {
                SqlQueryLayout.SqlStatement = PdActionInfo.GenerateQuery(DbInfo, context?.JobOptions);
            }
        }

        // Trigger-based CDC is skipped when previewing. In transformation mode both branches
        // return SqlReaderSetProcessor, so the CDC setting only changes which plain source reader
        // is used.
        if (DbLayout.ReaderOptions.IncrementalReadStrategy == IncrementalReadStrategy.TriggerCDC && !context.IsPreviewing)
        {
            return IsTransformation
                ? new SqlReaderSetProcessor(context, this)
                : new SqlQueryCdcReader(this,context);
        }

        return IsTransformation
            ? new SqlReaderSetProcessor(context, this)
            : new SqlQueryReader(this, context);
    }

    /// <summary>
    /// A refresh always rebuilds in the default mode.
    /// </summary>
    public override void RefreshItemDataLayout(IFlowContext context)
    {
        BuildLayout(context);
    }

    public override bool RefreshDependent()
    {
        return false;
    }

    /// <summary>
    /// Output elements are made read-only (CanWrite false) and the QueryParams elements write-only
    /// (CanRead false). $ConnectionString is added only for providers other than Google BigQuery
    /// that support mappable connection strings. DbInfo must be set before this runs. Each call
    /// replaces the cached meta object.
    /// </summary>
    public void BuildTransformationMeta()
    {
        var outbound = MetaObjectBuilder.Build(Layout, "Output", true);

        _TransformationMeta = new MetaObject(Name);

        outbound.Elements.ForEach(element =>
        {
            element.CanWrite = false;
        });

        _TransformationMeta.Referenced.Add(outbound);

        var queryParams = new MetaObject("QueryParams");
        queryParams.AddElement(new MetaElement("$StartItem", DataType.Integer) { CanRead = false });
        queryParams.AddElement(new MetaElement("$MaxItems", DataType.Integer) { CanRead = false });
        queryParams.AddElement(new MetaElement("$WhereClause", DataType.String) { CanRead = false });
        if (DbInfo.DataProvider != DataProviderType.GoogleBigQuery && DbInfo.GetProvider().SupportsMappableConnectionString)
        {
            queryParams.AddElement(new MetaElement("$ConnectionString", DataType.String) { CanRead = false });
        }

        _TransformationMeta.Referenced.Add(queryParams);
    }

    private ParameterInfo GetInfo()
    {
        return new ParameterInfo()
        {
            ActionName = Name,
            ParameterStr = SqlQueryLayout.SqlStatement,
            ParameterName = STR_SqlStatement
        };
    }

    /// <summary>
    /// DbInfo and SqlStatement live on the layout, not on the item, so replacing Layout changes
    /// what they return.
    /// </summary>
    [ParameterContainer(ParameterizableProperties.DatabaseConnection)]
    public DatabaseInfo DbInfo
    {
        get => SqlQueryLayout.DbInfo;
        set => SqlQueryLayout.DbInfo = value;
    }

    /// <summary>
    /// This is false whenever DbInfo or its provider is null.
    /// </summary>
    public override bool SupportsTreeLayout => DbInfo?.GetProvider()?.SupportsHierarchicalQuery ?? false;

    public bool SharingConnection { get; set; }

    public string SharedConnectionName { get; set; }

    public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;
    internal PushdownActionInfo PdActionInfo { get; set; }

    /// <summary>
    /// Evaluates to "SqlStatement".
    /// </summary>
    public const string STR_SqlStatement = nameof(SqlStatement);

    [Parameterize(ParameterizableProperties.SqlStatement, SupportsInterpolation = true)]
    [XmlIgnore]
    public string SqlStatement
    {
        get => SqlQueryLayout.SqlStatement;
        set => SqlQueryLayout.SqlStatement = value;
    }

    public bool IsDynamicLayout { get; set; }

    public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
    {
        var builder = new SqlQueryLayoutBuider(DbInfo, SqlStatement);
        var layout = (SqlQueryLayout)builder.Build(context);
        // The new layout gets the item's name and its current statement copied over explicitly.
        layout.Name = Name;
        layout.SqlStatement = SqlStatement;
        Layout = layout;
    }

    protected override void OnRenamed(string oldName, string newName)
    {
        // In transformation mode, reading InboundMeta builds the cached meta if it is missing, and
        // both checks then rename that same object.
        if (InboundMeta != null)
            InboundMeta.Name = newName;

        if (OutboundMeta != null)
            OutboundMeta.Name = newName;
    }

    public override bool IsActionRoleAllowed(FlowActionRole role)
    {
        // Only the Transformation and Normal roles are accepted.
        return role == FlowActionRole.Transformation
            || role == FlowActionRole.Normal;
    }

    public virtual string GetSchemaForAction()
    {
        // The schema is generated from SqlQueryActionState on every call, so it follows that
        // class's properties.
        var schema = NJsonSchema.JsonSchema.FromType<SqlQueryActionState>();
        return schema.ToJson();
    }

    public virtual object GetState()
    {
        return new SqlQueryActionState()
        {
            SqlStatement = SqlStatement,
            CanPushdown = CanPushdown,
            IsDynamicLayout =  this.IsDynamicLayout,
            DynamicLayoutOptions = this.DynamicLayoutOptions,
        };
    }

    public virtual McpSetStateResponse SetState(string state)
    {
        try
        {
            // Error handling for missing members rejects JSON that has properties
            // SqlQueryActionState lacks. The resulting exception is caught below and reported as a
            // schema failure.
            var deserializerSettings = new JsonSerializerSettings()
            {
                MissingMemberHandling = MissingMemberHandling.Error
            };

            SqlQueryActionState sqlQueryState = null;

            // Blank input, or JSON that deserializes to null, leaves sqlQueryState null, which
            // fails below without changing anything.
            if (!string.IsNullOrWhiteSpace(state))
            {
                sqlQueryState = JsonConvert.DeserializeObject<SqlQueryActionState>(state, deserializerSettings);
            }

            if (sqlQueryState == null)
            {
                return McpSetStateResponse.CreateFailure(
                        details: ("ValidationError",
                                "SetState failed: The provided state is null or invalid.",
                                "State object is null or could not be deserialized"),
                        errorType: McpStateErrorType.Schema);
            }

            var initial = GetState();

            // A missing statement is stored as an empty string, and omitted booleans fall back to
            // false. For example, {"SqlStatement":"select 1"} sets the statement and turns off
            // CanPushdown and IsDynamicLayout, while the existing DynamicLayoutOptions are kept
            // because that member is absent.
            SqlStatement = sqlQueryState.SqlStatement ?? string.Empty;
            CanPushdown = sqlQueryState.CanPushdown;
            IsDynamicLayout = sqlQueryState.IsDynamicLayout;
            if (sqlQueryState.DynamicLayoutOptions != null)
            {
                DynamicLayoutOptions = sqlQueryState.DynamicLayoutOptions;
            }
            return McpSetStateResponse.CreateSuccess();
        }
        catch (Exception ex)
        {
            return McpSetStateResponse.CreateFailure(
                    details: ("DeserializationError",
                            "SetState failed: The provided state does not follow the required schema. " + ex.Message,
                            ex.ToString()),
                    errorType: McpStateErrorType.Schema);
        }
    }


    /// <summary>
    /// The debugger view shows the SQL statement next to the base layout view.
    /// </summary>
    public class SourceSqlQueryDebuggerView : DataFlowItemDataWithLayoutDebugView
    {
        public SourceSqlQueryDebuggerView(DataflowItemDataSourceSqlQuery source) : base(source)
        {
            SqlStatement = source.SqlStatement;
        }

        public string SqlStatement { get; }
    }
}

/// <summary>
/// Shape of the JSON that GetState returns, SetState accepts and GetSchemaForAction describes.
/// </summary>
public class SqlQueryActionState
{
    public string SqlStatement { get; set; }
    public bool CanPushdown { get; set; }
    public bool IsDynamicLayout { get; set; }
    public DynamicLayoutOptions DynamicLayoutOptions { get; set; }
}

public class DatabaseConnectionState
{
    public string ProviderType { get; set; }
    public string ConnectionString { get; set; }
    public string ServerName { get; set; }
    public string DatabaseName { get; set; }
    public string UserName { get; set; }
    public int Timeout { get; set; }
    public int CommandTimeout { get; set; }
}
