using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.DataTransfer;
#nullable enable

/// <summary>
/// Class DataflowItemDataDatabase acts as a step in the dataflow wherein
/// data from a database is fetched using the details specified in configuration and passed
/// down the steps of the dataflow being downstream from it.
/// </summary>
public class DataflowItemDataDatabase : DataflowItemDataSource, IContainsReferenceToAction, IHasDbInfo,
    IAppliesSharedConnectionInfo, IHasDbLayout, IPushdownableSource, ISharedSource, IHasCatalogArtifactType
{
    private MetaObject? _TransformationMeta;

    public CatalogArtifactType ArtifactType => CatalogArtifactType.DatabaseEndpoint;

    /// <summary>
    /// Only these two providers support a tree layout.
    /// </summary>
    public override bool SupportsTreeLayout => DbInfo.DataProvider == 
        DataProviderType.DynamicsCrm || DbInfo.DataProvider == DataProviderType.MicrosoftGraph;
    
    /// <summary>
    /// Implements interface <see cref="IHasDbInfo"/> for this class.
    /// </summary>
    public virtual DatabaseInfo DbInfo
    {
        get
        {
            // Returns a new copy each time, so changing the result does not change the reader
            // options; assign DbInfo back to apply changes.
            var dbInfo = new DatabaseInfo(DbLayout.ReaderOptions.DbInfo)
            {
                TableInfo = new TableInfo(DbLayout.ReaderOptions.TableName,
                    DbLayout.ReaderOptions.DbInfo.TableSchema,
                    DbLayout.ReaderOptions.DbInfo.Database)
            };

            return dbInfo;
        }

        set
        {
            // A null assignment is ignored, which keeps the current connection.
            if (value == null) return;

            // The table name, schema and database come from the current reader options, so
            // assigning connection info never changes the selected table.
            var dbInfo = new DatabaseInfo(value)
            {
                TableInfo = new TableInfo(DbLayout.ReaderOptions.TableName,
                    DbLayout.ReaderOptions.DbInfo.TableSchema,
                    DbLayout.ReaderOptions.DbInfo.Database)
            };

            DbLayout.ReaderOptions.DbInfo = dbInfo;
        }
    }
    
    void IAppliesSharedConnectionInfo.ProcessConnectionInfo()
    {
        if (DbLayout?.ReaderOptions?.DbInfo?.TableInfo != null)
        {
            // Keeps the table's database the same as the connection's after a shared connection is
            // applied.
            DbLayout.ReaderOptions.DbInfo.TableInfo.Database = DbLayout.ReaderOptions.DbInfo.Database;
        }
    }

    /// <summary>
    /// Connection info built from the reader options.
    /// </summary>
    [XmlIgnore]
    [ParameterContainer(ParameterLabel = "DbInfo")]
    public SqlConnectInfo ConnectInfo
    {
        // Derived from the reader options on every read; assignments are discarded.
        get => new(DbLayout.ReaderOptions.DbInfo);
        set {}
    }

    /// <summary>
    /// Implements <see cref="IFlowItemData.IsActionRoleAllowed"/>.
    /// Supports the normal, singleton, transformation and loop roles.
    /// </summary>
    /// <param name="role"> The flow role of the item within the flow. </param>
    public override bool IsActionRoleAllowed(FlowActionRole role)
    {
        return role is FlowActionRole.Normal or FlowActionRole.Singleton
            or FlowActionRole.Transformation or FlowActionRole.Loop;
    }

    /// <summary>
    /// Enable/Disable pushdown for all actions provider by this item.
    /// </summary>
    public bool CanPushdown { get; set; } = true;

    /// <summary>
    /// Class constructor
    /// </summary>
    public DataflowItemDataDatabase()
    {
        Layout = new DbLayout();
        // Limits the provider choice to the providers this step supports.
        DbLayout.ReaderOptions.DbInfo.providerFilter = Common.GetFilterForSupportedProviders();
    }

    protected override MetaUsage SingleMetaUsage => IsTransformation
        ? MetaUsage.Both
        : base.SingleMetaUsage;

    /// <summary>
    /// Contains TransformationMeta
    /// </summary>
    private MetaObject TransformationMeta => _TransformationMeta ?? BuildTransformationMeta();

    /// <summary>
    /// Implements <see cref="IFlowItemData.InboundMeta"/>; only a transformation has inbound meta.
    /// </summary>
    public override IMetaObject? InboundMeta
    {
        get
        {
            // Only a transformation receives input, so a plain source has no inbound meta.
            if (!IsTransformation)
                return null;

            return TransformationMeta;
        }
    }

    /// <summary>
    /// Implements <see cref="IFlowItemData.OutboundMeta"/>.
    /// </summary>
    public override IMetaObject? OutboundMeta
    {
        get
        {
            if (!IsTransformation)
                return base.OutboundMeta;
            IMetaObject? output = TransformationMeta;

            return output;
        }
    }

    /// <summary>
    /// Implements <see cref="IFlowItemData.DisplayMeta"/>.
    /// </summary>
    public override IMetaObject? DisplayMeta
    {
        get
        {
            if (!IsTransformation)
                return base.DisplayMeta;
            IMetaObject? output = TransformationMeta;

            return output;
        }
    }

    protected override ContextType VerificationContextType => SharingConnection
        ? ContextType.DataflowSourceWithSharedConnection
        : base.VerificationContextType;

    /// <summary>
    /// Gets or sets a value indicating whether an endpoint is using shared database connection.
    /// </summary>
    public bool SharingConnection { get; set; }

    /// <summary>
    /// Implements interface <see cref="IHasTableInfo"/> for this class.
    /// </summary>
    [XmlIgnore]
    public virtual TableInfo TableInfo
    {
        // Built from the reader options on every read; setting it writes the name and schema back.
        get => new(DbLayout.ReaderOptions.TableName, DbLayout.ReaderOptions.DbInfo.TableSchema);
        set
        {
            DbLayout.ReaderOptions.TableName = value.Name;
            DbLayout.ReaderOptions.DbInfo.TableSchema = value.Schema;
        }
    }

    /// <summary>
    /// A wrapper for TableInfo used by the parameter infrastructure.
    /// </summary>
    [ParameterContainer(ParameterLabel = "TableInfo")]
    public TableInfoParameterHelper TableInfoParameterHelper => new(DbLayout.ReaderOptions.DbInfo);

    /// <summary>
    /// Builds the TransformationMeta property.
    /// </summary>
    private MetaObject BuildTransformationMeta()
    {
        var layoutMeta = BuildOutputMeta();
        _TransformationMeta = new MetaObject { Name = Name };

        foreach (var element in layoutMeta.Elements)
        {
            // Output fields are read-only to callers.
            element.CanWrite = false;
        }

        _TransformationMeta.Referenced.Add(layoutMeta);
        var paramsMeta = BuildQueryParamsMeta();
        _TransformationMeta.Referenced.Add(paramsMeta);

        return _TransformationMeta;
    }

    protected virtual MetaObject BuildOutputMeta()
    {
        return MetaObjectBuilder.Build(Layout, "Output");
    }
    
    protected virtual MetaObject BuildQueryParamsMeta()
    {
        var metaObject = new MetaObject
        {
            Name = "QueryParams",
            Elements =
            {
                new MetaElement("$StartItem", DataType.Integer){ CanRead = false },
                new MetaElement("$MaxItems", DataType.Integer){ CanRead = false },
                new MetaElement("$WhereClause", DataType.String){ CanRead = false }
            }
        };

        // Index 3 appends the connection string after the three fixed parameters; AccessXml never
        // offers it.
        if (DbInfo.DataProvider != DataProviderType.AccessXml && DbInfo.GetProvider().SupportsMappableConnectionString)
        {
            metaObject.Elements.Insert(3, new MetaElement("$ConnectionString", DataType.String) { CanRead = false });
        }

        return metaObject;
    }

    /// <summary>
    /// Verifies the item and its reader options.
    /// </summary>
    /// <param name="name"> Name of the item. </param>
    /// <param name="verifier"> Verifier collecting the messages. </param>
    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        VerifyReaderOptions(verifier);
    }

    private void VerifyReaderOptions(FlowDocumentVerifier verifier)
    {
        var context = new LayoutVerificationContext(Layout)
        {
            Interpreter = CreateInterpreter(new DesignerContext{DocumentContext = verifier.DocumentContext}),
            ItemData = this
        };

        Layout.ReaderOptions.Verify(context, 0, VerificationContextType);

        verifier.AddMessages(Name, context.Errors);
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext? context)
    {
        // As a transformation the step reads once per incoming row through a set processor;
        // otherwise it uses a plain reader.
        if (IsTransformation)
            return new DbReaderSetProcessor(context, this);

        // Preview mode is passed to the reader only when a context is present and is previewing.
        return ReaderFactory.CreateDbReader(DbLayout, context!, context is{ IsPreviewing: true });
    }

    [Parameterize(ValueType = ParameterValueType.SharedConnection)]
    public string? SharedConnectionName { get; set; }

    public override FieldPropertyTypes[] SupportedFieldProperties
    {
        get
        {
            List<FieldPropertyTypes> result = new(){
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.ColumnName,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.DbType,
                    FieldPropertyTypes.Length,
                    FieldPropertyTypes.Scale,
                    FieldPropertyTypes.AllowsNull,
                };

            if (DbInfo.GetProvider().SupportsPrimaryKeys)
                result.Add(FieldPropertyTypes.PrimaryKey);

            if (DbInfo.GetProvider().SupportsSystemGeneratedKeys)
                result.Add(FieldPropertyTypes.SystemGenerated);
            
            if(DbInfo.GetProvider().SupportsSequenceObjects)
                result.Add(FieldPropertyTypes.SequenceObjectName);
            
            result.Add(FieldPropertyTypes.Description);

            return result.ToArray();
        }
    }

    public override IReadOnlyList<DataType> SupportedDataTypes => DataTypeExtensionMethods.GetDbDataTypes(DataType.Any);

    public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;

    /// <summary>
    /// Builds default layout for the configured database object.
    /// </summary>
    /// <param name="context"> Document context. </param>
    /// <param name="mode"> Layout building mode. Returns default if not set. </param>
    public override void BuildLayout(IFlowContext context,
        LayoutBuildingModes mode = LayoutBuildingModes.Default)
    {
        var dbLayout = (DbLayout) Layout;
        var options = dbLayout.ReaderOptions;
        var layoutBuilder = new DbLayoutBuilder(dbLayout.DbInfo, dbLayout.DbInfo.TableInfo);
        // The builder returns a new layout, so the old reader options are copied onto it;
        // otherwise the connection, table and where clause would be lost.
        dbLayout = (DbLayout) layoutBuilder.BuildRecordLayout();
        dbLayout.ReaderOptions = options;
        Layout = dbLayout;
        _TransformationMeta = null;
    }

    public override void RefreshItemDataLayout(IFlowContext context) => BuildLayout(context);

    public override bool RefreshDependent() => false;

    /// <summary>
    /// Inform the item when it is renamed.
    /// </summary>
    protected override void OnRenamed(string oldName, string newName)
    {
        ModifyWhereClauseForRename(oldName, newName);
    }

    /// <summary>
    /// Updates auto generated where clauses when an endpoint is renamed.
    /// </summary>
    /// <param name="oldName">The old name of the endpoint.</param>
    /// <param name="newName">The new name of the endpoint.</param>
    private void ModifyWhereClauseForRename(string oldName, string newName)
    {
        // Helper to determine if a character is a valid SQL identifier separator.
        bool IsSeparator(char c)
        {
            // Treat letters, digits, '#', '$', and '_' as identifier characters.
            bool identifierChar = char.IsLetterOrDigit(c) || c == '#' || c == '$' || c == '_';
            return !identifierChar;
        }

        // Retrieve the current WHERE clause; check for null/empty.
        string whereClause = DbLayout.ReaderOptions.WhereClause;
        if (string.IsNullOrWhiteSpace(whereClause))
            return;

        // Skip processing if the old name isn't present.
        if (!whereClause.Contains(oldName))
            return;

        // Process the clause replacing whole-word occurrences.
        int pos = 0;
        while (true)
        {
            int index = whereClause.IndexOf(oldName, pos, StringComparison.Ordinal);
            if (index < 0)
            {
                break;
            }

            // Verify boundaries: ensure the match is bordered by a separator or string boundary.
            if ((index == 0 || IsSeparator(whereClause[index - 1])) &&
                (index + oldName.Length == whereClause.Length || IsSeparator(whereClause[index + oldName.Length])))
            {
                whereClause = whereClause.Substring(0, index) + newName +
                              whereClause.Substring(index + oldName.Length);
                // Resumes after the inserted name so the new name is not searched again, which
                // avoids an endless loop when newName contains oldName.
                pos = index + newName.Length;
            }
            else
            {
                // Not a proper whole-word match; move past this occurrence.
                pos = index + oldName.Length;
            }
        }

        // Save the updated WHERE clause.
        DbLayout.ReaderOptions.WhereClause = whereClause;
    }


    public class DebuggerViewSourceDatabase : DataFlowItemDataWithLayoutDebugView
    {
        public DebuggerViewSourceDatabase(DataflowItemDataSourceDatabase source) : base(source)
        {
            DbInfo = source.DbInfo;
            TableInfo = source.TableInfo;
            SharingConnection = source.SharingConnection;
            SharedConnectionName = source.SharedConnectionName;
            WhereClause = source.DbLayout.ReaderOptions.WhereClause;
        }

        public DatabaseInfo DbInfo { get; }

        public TableInfo TableInfo { get; }

        public bool SharingConnection { get; }

        public string? SharedConnectionName { get; }

        public string WhereClause { get; }
    }
}
