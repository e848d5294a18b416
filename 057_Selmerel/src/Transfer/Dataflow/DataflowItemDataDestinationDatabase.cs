/*
 * Configures a dataflow destination that writes records into a database table and builds the
 * metadata the designer and runtime see for it. Connection, table, key-field and insert settings
 * live in a DbWriterOptionsWithTable whose Layout is re-linked to this item's layout whenever
 * either is replaced. PortType and WritePorts decide the meta shape: a single port exposes one
 * meta with every action, while one-port-per-action exposes a referenced meta per selected action
 * plus an "Output" meta. Path-based methods remove node 1 of a path before resolving it against
 * the layout when ports are per action. Built metas are cached in fields until ActionModified or
 * OnRenamed clears them, and GetState/SetState convert the settings to and from a JSON state
 * object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Newtonsoft.Json;
using NJsonSchema;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// DataflowChildElement of ObjectDestination ItemData (stores the specifications in a generic way to be used by different ObjectDestination DataExtensions)
    /// </summary>
    [FlowTemplateName("DatabaseDest")]
    [DebuggerTypeProxy(typeof (DebuggerViewDestinationDatabase))]
    public class DataflowItemDataDestinationDatabase : DataflowItemDataDestination, INeedsDestinationPaths,
        ISupportsViewTableDataAndSchema, IBuildsMapGroups, IContainsReferenceToAction, IHasDbInfo, ISupportsLineage,
        IAppliesSharedConnectionInfo, IUsesCustomNullProcessor, IUsesReferencedForPreview, ICanAddMember, ICanAddElement,
        IHasSourceFieldPaths, ISupportsExportFilter, IPushdownableDestination, IPushdownableAction,
        IHasVirtualModelEntityType, IHasDbLayout, IHasLayout, ISupportsDisablingColumns, IHasDbProviderFilter,
        ISupportMcpTool
    {
        /// <summary>
        /// Positions of the per-action input metas inside the Referenced list, assigned by
        /// AddInboundMetaObjects; each stays -1 until its action's meta has been built.
        /// </summary>
        internal int DeleteIndex = -1;
        internal int InsertIndex = -1;
        internal int UpdateIndex = -1;
        internal int UpsertIndex = -1;
        /// <summary>
        /// Holds every path passed to ProcessDestinationPaths, including the ones that method skips
        /// as too deep.
        /// </summary>
        internal ObjectPath[] DestinationPaths;
        /// <summary>
        /// Backing field for DbWriterOptions; the constructor and DbInfo setter reach into it
        /// directly.
        /// </summary>
        DbWriterOptionsWithTable _DbWriterOptions;        

        /// <summary>
        /// Cached metas, built lazily by DisplayMeta, InboundMeta and OutboundMeta and reset to
        /// null by ActionModified and OnRenamed so they are rebuilt from current settings.
        /// </summary>
        protected MetaObject _DisplayMeta;
        protected IMetaObject _InboundMeta;
        protected MetaObject _OutboundMeta;        
        /// <summary>
        /// Position of the "Output" meta in the Referenced list of the meta it was last added to,
        /// recorded by AddOutboundMeta and read by PreviewReferencedIndex.
        /// </summary>
        int outboundMetaIndex;
        
        public DataflowItemDataDestinationDatabase()
        {
            // Layout is assigned before DbWriterOptions so the DbWriterOptions setter links the
            // options to this new DbLayout.
            Layout = new DbLayout();
            DbWriterOptions = new DbWriterOptionsWithTable();
            // New destinations default to writing into an existing table, with one input port per
            // action and only the insert port selected.
            _DbWriterOptions.DbInfo.CreateNewTable = false;
            PortType = WritePortType.OneForEachAction;
            WritePorts = WritePorts.Insert;
        }

        [XmlIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public IEnumerable<DataProviderType> ProviderFilters
        {
            get
            {
                // Each read overwrites the stored filter with the destination providers from the
                // provider manager, so the result always reflects the manager's current list.
                _DbWriterOptions.DbInfo.providerFilter = JaldaLinContext.GetDbProviderManager()
                    .GetDestinationDbProviders();
                return _DbWriterOptions.DbInfo.providerFilter;
            }
        }

        /// <summary>
        /// When set, InboundMeta, OutboundMeta and DisplayMeta return null, GetMapGroups returns an
        /// empty array and CreateProcessor returns the pushdown writer.
        /// </summary>
        public bool IsPushdown { get; set; }

        protected override ContextType VerificationContextType =>
            SharingConnection ? ContextType.DataflowDestinationWithSharedConnection : ContextType.DataflowDestination;

        protected override RecordType RecordType => RecordType.Database;

        public override bool CanAddObject(string containerPath)
        {
            // The base rule is checked first; the port type then sets a minimum path depth.
            if (!base.CanAddObject(containerPath))
            {
                return false;
            }

            switch (PortType)
            {
                case WritePortType.Single:
                    // A single-port path needs at least two '.'-separated nodes, while a
                    // per-action path needs one more because it carries an extra node that other
                    // methods strip. Port types other than these two fall through and are allowed.
                    if (containerPath.GetNodeCount('.') < 2)
                    {
                        return false;
                    }

                    break;
                case WritePortType.OneForEachAction:
                    if (containerPath.GetNodeCount('.') < 3)
                    {
                        return false;
                    }

                    break;
            }

            return true;
        }

        public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            // CreateField has already applied the destination provider's type mapping to the new
            // field.
            var field = CreateField(template);

            var newFieldName = prefix == null ? field.Name : $"{prefix}{field.Name}";

            var provider = DbLayout.WriterOptions.DbInfo.GetProvider();

            // For providers that ignore name case, the name is upper-cased when the provider asks
            // for it, and a case-insensitive clash returns null instead of renaming. For example,
            // prefix "src_" and field "Id" give "SRC_ID", which is rejected if the layout already
            // has "src_id".
            if (!provider.AllowsCaseSensitiveFieldNames)
            {
                if (provider.UseUpperCaseFieldNames)
                {
                    newFieldName = newFieldName.ToUpper();
                }

                if (Layout.Fields.ToArray().Select(item => item.Name.ToUpper()).Contains(newFieldName.ToUpper()))
                {
                    return null;
                }
            }

            // Case-sensitive providers never reject a name here; a clash is resolved by
            // GetUniqueName instead.
            field.Name = Layout.Meta.GetUniqueName(newFieldName);

            Layout.Fields.Add(field);
            return field;
        }
        
        public override void RemoveObject(string objectPath)
        {
            // Per-action paths have node 1 removed before they are validated against the layout.
            var pathWithoutMapGroup = PortType == WritePortType.Single ? objectPath : objectPath.RemoveNode(1);

            var path = new ObjectPath(pathWithoutMapGroup);
            path.Validate(Layout);

            var parentPath = path.GetParentPath();
            // base.GetLayout is called directly because the path is already stripped; the
            // overridden GetLayout would remove another node.
            var parent = base.GetLayout(parentPath.ToString());
            if (path.IsChild)
            {
                // The last node is removed from Children or from Referenced depending on which
                // collection the validated path points into.
                parent.Children.RemoveAt(parent.GetChildIndex(path.LastNode.Name));
            }
            else
            {
                parent.Referenced.RemoveAt(parent.GetReferencedIndex(path.LastNode.Name));
            }
        }

        public override bool CanAddElement(string objectPath)
        {
            // Fields can only be added when a new table is going to be created; with an existing
            // table the structure is fixed.
            if (!DbWriterOptions.CreateNewTable)
            {
                return false;
            }

            // With one port per action, elements may be added only on paths that IsNotOutboundPath
            // accepts; a single port allows any path.
            var result = PortType == WritePortType.Single || IsNotOutboundPath(objectPath);
            return result;
        }

        public override bool SupportsTreeLayout => true;

        public override BaseLayout GetLayout(string objectPath)
        {
            // Strips node 1 the same way RemoveObject and ProcessDestinationPaths do, so all three
            // resolve per-action paths against the same layout.
            var pathWithoutMapGroup = PortType == WritePortType.Single ? objectPath : objectPath.RemoveNode(1);
            return base.GetLayout(pathWithoutMapGroup);
        }

        public List<string> SourceFieldPaths { get; set; }

        public bool UsesSourceFieldPaths { get; set; }

        public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Database;

        public bool ExportMode { get; set; }

        public string FilterExpression { get; set; }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);
            // Clears the cached metas so the next read rebuilds them for the changed action.
            _InboundMeta = _OutboundMeta = _DisplayMeta = null;
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            // Writer-option errors are collected into this context and passed on under the item's
            // Name.
            var context = new LayoutVerificationContext(Layout)
            {
                ItemData = this
            };

            DbWriterOptions.Verify(context, 0, VerificationContextType);
            verifier.AddMessages(Name, context.Errors);

            // Reported when the table information says records cannot be written or updated.
            if (!DbWriterOptions.TableInfo.IsUpdateable)
            {
                verifier.AddMessage(
                    name,
                    string.Format(
                        Localizable.Messages.TableP0DoesNotAllowWritingOrUpdateOfRecords.Text,
                        DbWriterOptions.TableInfo.Name));
            }

            // Parallel writes conflict with a shared connection whose single instance is shared
            // among destinations.
            if (IsUsingSingleInstanceSharedConnection(verifier))
            {
                verifier.AddMessage(name, Localizable.Messages.ParallelWritersCannotBeUsedWithSharedConnection.Text);
            }

            // Per-action mode with no ports selected would leave the destination with no inputs.
            if (PortType == WritePortType.OneForEachAction && WritePorts == WritePorts.None)
            {
                verifier.AddMessage(name, Localizable.Messages.AtLeastOneInputPortMustBeSelected.Text);
            }

            // Map groups are built here only to collect their verification messages, and only when
            // the verifier is a DataflowVerifier.
            if (PortType == WritePortType.OneForEachAction)
            {
                if (verifier is DataflowVerifier df)
                {
                    var messages = new VerificationMessageList();
                    GetMapGroups(df, messages);
                    df.AddMessages(Name, messages);
                }
            }
            
            // Key checks are skipped unless update, upsert or delete is selected; a single port
            // always reaches them because it exposes every action.
            if (!WritePorts.HasFlag(WritePorts.Update) && !WritePorts.HasFlag(WritePorts.Upsert) &&
                !WritePorts.HasFlag(WritePorts.Delete) && PortType != WritePortType.Single)
            {
                return;
            }

            // if no keys have been specified report an error
            if (DbWriterOptions.KeyFields.Count == 0)
            {
                verifier.AddMessage(name, Localizable.Messages.AtLeastOneMatchingKeyFieldMustBeSpecifiedToEnableDatabaseUpdateDeleteOrUpsert.Text);
                return;
            }

            // make sure that the key field should exist in the table
            foreach (var keyField in DbWriterOptions.KeyFields.Where(keyField => !Layout.Fields.Contains(keyField)))
            {
                verifier.AddMessage(name,
                    string.Format(
                        Localizable.Messages
                            .MatchingKeyFieldP0DoesNotExistInLayout.Text,
                        keyField));
            }
        }

        DatabaseInfo ISupportsViewTableDataAndSchema.DbInfo
        {
            get
            {
                // Returns a new DatabaseInfo built from the writer's DbInfo, whose TableInfo
                // carries only the table name, schema and database.
                var info = new DatabaseInfo(DbWriterOptions.DbInfo)
                {
                    TableInfo = new TableInfo(DbWriterOptions.TableInfo.Name, DbWriterOptions.TableInfo.Schema, DbWriterOptions.TableInfo.Database)
                };
                return info;
            }
        }

        protected override BaseField CreateField(IMetaElement template)
        {
            // The field is created with the database record type and cast to DbLayoutField.
            var field = LayoutConverter.CreateField(template, RecordType, true) as DbLayoutField;
            IDbProvider provider;
            try
            {
                // If the configured provider cannot be obtained, the provider registered for the
                // same DataProvider type in DbProvidersFreeToUse is used instead.
                provider = DbWriterOptions.DbInfo.GetProvider();
            }
            catch (DbProviderException)
            {
                provider = JaldaLinContext.DbProvidersFreeToUse.GetDbProvider(DbWriterOptions.DbInfo.DataProvider);
            }

            // File-based destinations keep the converter's field as is; other providers adjust it
            // to the target table.
            if (DbWriterOptions.DbInfo.DataProvider != DataProviderType.File)
            {
                provider.ChangeProvider(field, TableInfo);
            }
            
            return field;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // The order matters: pushdown wins over preview, preview over singleton, and singleton
            // over API runtime. A singleton API run therefore gets the singleton processor.
            if (IsPushdown)
                return new DbWriterPushdown(this, context, this.GetSharedConnection(context));

            if (context.IsPreviewing)
            {
                // Preview gets a NullDbWriterProcessor built from this item and the port type
                // only, without the runtime context.
                return new NullDbWriterProcessor(this, PortType);
            }
            if (context.IsSingleton)
            {
                return new DbwriteProcessorSingleton(context, this);
            }
            
            if (context.IsApiRuntime)
            {
                return new DbWriterProcessRt(context, this);
            }
            
            return new DbWriteProcessor(context, this);
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            // Meta names come from Name, so a rename clears the caches.
            _InboundMeta = _OutboundMeta = _DisplayMeta = null;
        }

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            if (PortType == WritePortType.Single)
            {
                // With a single port every path is both read and written; otherwise the shared
                // helper classifies paths using "Output", the same name AddOutboundMeta gives the
                // outbound meta.
                return MetaUsage.Both;
            }

            return GetMultiInputSingleOutputPathUsage(path, "Output");
        }

        bool IsUsingSingleInstanceSharedConnection(FlowDocumentVerifier verifier)
        {
            // True only when parallel writes are on, this item shares a named connection that the
            // verifier knows, and that connection shares one instance among destinations.
            return DbWriterOptions.UseParallelWrites && SharingConnection && !string.IsNullOrWhiteSpace(SharedConnectionName) &&
                   verifier.DbConnections.ContainsKey(SharedConnectionName) &&
                   verifier.DbConnections[SharedConnectionName].ShareConnectionInstanceAmongDestinations;
        }

        /// <summary>
        /// Gets or sets the table information.
        /// </summary>
        /// <value>
        /// The table information.
        /// </value>
        [ParameterContainer(224)]
        [XmlIgnore]
        public TableInfo TableInfo
        {
            get => DbWriterOptions.TableInfo;
            set => DbWriterOptions.TableInfo = value;
        }

        /// <summary>
        /// Reads the key list through the layout's WriterOptions, not through DbWriterOptions.
        /// </summary>
        public List<string> KeyFields => DbLayout.WriterOptions.KeyFields;

        /// <summary>
        /// Derived from the current insert options on every read.
        /// </summary>
        public TableWriteType TableWriteType => DbWriterOptions.InsertOptions.GetTableWriteType();

        public int InsertBatchSize => DbWriterOptions.BulkInsertBatchSize;
        /// <summary>
        /// Null when the layout is not a DbLayout.
        /// </summary>
        public DbLayout DbLayout => Layout as DbLayout;

        /// <summary>
        /// Options relating to database writing/loading
        /// </summary>
        public DbWriterOptionsWithTable DbWriterOptions
        {
            get => _DbWriterOptions;
            set
            {
                // The options are tied to the current Layout, so Layout must already be in place
                // when this setter runs.
                _DbWriterOptions = value;
                value.Layout = Layout;
            }
        }

        [XmlIgnore]
        public PushdownExecutionInfo PushdownExecutionInfo
        {
            // Created on first read, so callers never see null unless null is assigned.
            get => _pushdownExecutionInfo ??= new PushdownExecutionInfo();
            set => _pushdownExecutionInfo = value;
        }

        private PushdownExecutionInfo _pushdownExecutionInfo;

        public MapGroup[] GetMapGroups(IDataflowDocumentContext verifier, VerificationMessageList messages)
        {
            // Pushdown destinations have no map groups; all others use the multi-input,
            // single-output grouping.
            return IsPushdown ? Array.Empty<MapGroup>() : GetMapGroupsForMultiInputOneOutput(verifier, messages);
        }

        public virtual bool BuildMapGroups => PortType is WritePortType.OneForEachAction;
        
        /// <summary>
        /// Gets or sets database info object describing connectivity of this db layout
        /// </summary>
        public DatabaseInfo DbInfo
        {
            get => DbWriterOptions.DbInfo;

            set
            {
                // A change of provider type converts the whole layout to the new provider's
                // database layout first.
                if (value.DataProvider != DbWriterOptions.DbInfo.DataProvider)
                {
                    var converter = new LayoutConverter();
                    Layout = converter.CreateDbLayout(Layout, value.DataProvider);
                }

                // The writer options are re-linked because Layout may have just been replaced.
                DbWriterOptions.Layout = Layout;

                // The existing table settings are kept and only their Database is taken from the
                // incoming info.
                var tableInfo = new TableInfo(DbWriterOptions.TableInfo)
                {
                    Database = value.Database
                };

                // The flag is saved before DbInfo is replaced and set back afterwards, so the
                // incoming info's own setting does not override it.
                var shouldCreateNewTable = DbWriterOptions.CreateNewTable;
                DbWriterOptions.DbInfo = new DatabaseInfo(value);
                DbWriterOptions.CreateNewTable = shouldCreateNewTable;
                // The same TableInfo instance is given to both the writer options and the new
                // DbInfo.
                DbWriterOptions.TableInfo = DbWriterOptions.DbInfo.TableInfo = tableInfo;
            }
        }

        [XmlIgnore]
        [ParameterContainer(285, ParameterLabel = "DbInfo")]
	    public SqlConnectInfo ConnectInfo
        {
            // Each read builds a new SqlConnectInfo from the layout's writer DbInfo, and
            // assignments are ignored.
            get => new SqlConnectInfo(DbLayout.WriterOptions.DbInfo);
            set { }
        }

        /// <summary>
        /// Determines whether to retain existing database structure or create new structure that matches layout
        /// </summary>
        /// <value>
        /// <c>true</c> if [create new table]; otherwise, <c>false</c>.
        /// </value>
        [Parameterize(295)]
        public bool CreateNewTable
        {
            get => DbWriterOptions.CreateNewTable;
            set => DbWriterOptions.CreateNewTable = value;
        }

        protected override void LayoutChanging(BaseLayout newLayout)
        {
            base.LayoutChanging(newLayout);
            // Source field paths are carried over to the incoming layout before the base switch
            // completes.
            if (UsesSourceFieldPaths)
            {
                RefreshSourceFieldMaps(newLayout);
            }
        }

        private void RefreshSourceFieldMaps(BaseLayout layout)
        {
            // Nothing is done when the layout instance is unchanged.
            if (Layout == layout)
            {
                return;
            }

            // Fields are matched by name; new fields without a namesake keep their own
            // SourceFieldPath. For example, "Amount" in both layouts takes the old layout's path.
            var layoutFields = layout.Fields.Cast<BaseField>().Where(field => Layout.Fields.Contains(field.Name));
            foreach (var field in layoutFields)
            {
                field.SourceFieldPath = Layout.Fields[field.Name, true].SourceFieldPath;
            }
        }

        public bool SharingConnection { get; set; }

        public string SharedConnectionName { get; set; }
        
        public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;

        public void ProcessDestinationPaths(IEnumerable<ObjectPath> paths)
        {
            // All paths are stored as given, even those skipped below.
            var pathsArray = DestinationPaths = new List<ObjectPath>(paths).ToArray();
            var validPaths = new List<ObjectPath>();
            foreach (var destinationPath in pathsArray)
            {
                var path =
                    PortType == WritePortType.Single
                        ? destinationPath
                        : new ObjectPath(destinationPath.ToString().RemoveNode(1));
                // After stripping, paths deeper than two nodes are left out of validation and out
                // of the layout update.
                if (path.Nodes.Count > 2)
                {
                    continue;
                }

                path.Validate(Layout);
                validPaths.Add(path);
            }

            Layout.ProcessDestinationPaths(validPaths);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the database layout should be truncated before data is written
        /// </summary>
        /// <value>
        ///   <c>true</c> if table should be truncated before write; otherwise, <c>false</c>.
        /// </value>
        [Parameterize(337)]
        public bool TruncateTable
        {
            get => DbWriterOptions.TruncateTable;
            set
            {
                DbWriterOptions.TruncateTable = value;
            }
        }

        public bool MultiTableWrite { get; set; }

        /// <summary>
        /// Single-port destinations share DisplayMeta for inbound and outbound, and per-action ones
        /// cache separate metas.
        /// </summary>
        public override IMetaObject InboundMeta => IsPushdown? null : PortType is WritePortType.Single
            ? DisplayMeta
            : _InboundMeta ??= BuildInbounddMeta();

        public override IMetaObject OutboundMeta => IsPushdown? null : PortType is WritePortType.Single
            ? DisplayMeta
            : _OutboundMeta ??= BuildOutboundMeta();

        public override IMetaObject DisplayMeta
        {
            get
            {
                if (IsPushdown)
                    return null;

                // The cached meta is returned until ActionModified or OnRenamed clears it.
                if (_DisplayMeta is not null)
                {
                    return _DisplayMeta;
                }

                if (PortType is WritePortType.Single)
                {
                    // One meta carries all four write actions; since the combined flag never
                    // equals Delete, keys and writeable fields are all writable.
                    _DisplayMeta = BuildMeta(Name, WritePorts.Insert | WritePorts.Update | WritePorts.Delete |
                                                   WritePorts.Upsert);
                }
                else
                {
                    // The combined view lists the input metas first and Output last. For example,
                    // with MultiTableWrite off and Insert plus Update selected, Insert is 0,
                    // Update is 1 and Output is 2.
                    var meta = new MetaObject() { Name = Name };
                    AddInboundMetaObjects(meta);
                    AddOutboundMeta(meta);
                    _DisplayMeta = meta;
                }

                return _DisplayMeta;
            }
        }

        public WritePortType PortType { get; set; }

        public WritePorts WritePorts { get; set; }

        /// <summary>
        /// Output is the only entry here, so it sits at index 0.
        /// </summary>
        MetaObject BuildOutboundMeta()
        {
            var meta = new MetaObject(Name);
            AddOutboundMeta(meta);
            return meta;
        }

        /// <summary>
        /// Single-port destinations report -1, meaning no referenced meta is used for preview.
        /// </summary>
        public override int PreviewReferencedIndex => PortType == WritePortType.Single
            ? -1
            : outboundMetaIndex;

        MetaObject AddOutboundMeta(MetaObject meta)
        {
            // Output is built with WritePorts.None, so each field is writable when it is a key or
            // writeable.
            var metaFromLayout = BuildMeta("Output", WritePorts.None);
            outboundMetaIndex = meta.Referenced.Count;
            meta.Referenced.Add(metaFromLayout);
            return meta;
        }

        /// <summary>
        /// For a single port this builds one "Output" meta tagged Insert and Upsert; otherwise it
        /// builds one meta per selected input port.
        /// </summary>
        IMetaObject BuildInbounddMeta()
        {
            var meta = new MetaObject() { Name = Name };

            if(PortType is WritePortType.Single)
            {
                meta.Referenced.Add(BuildMeta("Output", WritePorts.Insert | WritePorts.Upsert));
            }
            else
            {
                AddInboundMetaObjects(meta);
            }
            return meta;
        }

        /// <summary>
        /// Metas are added in a fixed order: TableInfo when MultiTableWrite is on, then Insert,
        /// Update, Upsert, Delete, Skip and Error. For example, MultiTableWrite with Insert and
        /// Delete gives TableInfo 0, Insert 1 and Delete 2.
        /// </summary>
        void AddInboundMetaObjects(MetaObject meta)
        {
            if (MultiTableWrite)
            {
                meta.Referenced.Add(BuildTableInfoMeta());
            }

            if (WritePorts.HasFlag(WritePorts.Insert))
            {
                // Only the four data actions record their positions; the Skip and Error positions
                // are not kept.
                InsertIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Input_Insert", WritePorts.Insert));
            }

            if (WritePorts.HasFlag(WritePorts.Update))
            {
                UpdateIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Input_Update", WritePorts.Update));
            }

            if (WritePorts.HasFlag(WritePorts.Upsert))
            {
                UpsertIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Input_Upsert", WritePorts.Upsert));
            }

            if (WritePorts.HasFlag(WritePorts.Delete))
            {
                DeleteIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Input_Delete", WritePorts.Delete));
            }

            if (WritePorts.HasFlag(WritePorts.Skip))
            {
                meta.Referenced.AddAndReturnIndex(BuildMeta("Input_Skip", WritePorts.Skip));
            }

            if (WritePorts.HasFlag(WritePorts.Error))
            {
                meta.Referenced.AddAndReturnIndex(BuildMeta("Input_Error", WritePorts.Error));
            }
        }

        MetaBase<MetaElement> BuildTableInfoMeta()
        {
            // Meta describing which table a record goes to; Database appears first only for
            // providers that support cross-database joins, followed by Schema and Name as strings.
            var meta = new MetaObject("TableInfo");
            // Conditionally add Database field 
            if (DbInfo.GetProvider().SupportsCrossDatabaseJoins)
            {
                meta.AddElement("Database", DataType.String);
            }

            meta.AddElement("Schema", DataType.String);
            meta.AddElement("Name", DataType.String);


            return meta;
        }

        /// <summary>
        /// Builds the metadata using data specified in the form by the user
        /// </summary>
        /// <returns></returns>
        protected virtual MetaObject BuildMeta(
            string name,
            WritePorts port)
        {
            // Always builds from the item's current Layout; the private overload below recurses
            // into nested layouts.
            var layout = Layout;
            return BuildMeta(port, layout, name);
        }

        MetaObject BuildMeta(WritePorts port, BaseLayout layout, string name)
        {
            // Each layout field becomes a MetaElement, and writability depends on the port.
            var metaObject = new MetaObject(name);
            foreach (DbLayoutField field in layout.Fields)
            {
                var f = new MetaElement(field);
                var isKey = DbWriterOptions.KeyFields.Contains(field.Name);
                // On the Delete port only key fields are writable; every other port also allows
                // fields that report themselves writeable.
                f.CanWrite = port == WritePorts.Delete ? isKey : isKey || field.IsWriteable();
                metaObject.Elements.Add(f);
            }

            // Referenced and child layouts are built recursively under their own names with the
            // same port.
            foreach (DbLayout nestedLayout in layout.Referenced)
                metaObject.Referenced.Add(BuildMeta(port, nestedLayout, nestedLayout.Name));

            foreach (DbLayout nestedLayout in layout.Children)
                metaObject.Children.Add(BuildMeta(port, nestedLayout, nestedLayout.Name));

            // Each meta, nested ones included, is tagged with its port.
            metaObject.Tag = port;
            return metaObject;
        }
        
        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                // Base properties every database destination supports; the provider-specific ones
                // below are appended in a fixed order before Description.
                var fieldPropertyTypes = new List<FieldPropertyTypes>(new[]
                {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.ColumnName,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.DbType,
                    FieldPropertyTypes.Length,
                    FieldPropertyTypes.Scale,
                    FieldPropertyTypes.AllowsNull
                });

                if (DbWriterOptions.DbInfo.GetProvider().SupportsPrimaryKeys)
                {
                    fieldPropertyTypes.Add(FieldPropertyTypes.PrimaryKey);
                }

                if (DbWriterOptions.DbInfo.GetProvider().SupportsSystemGeneratedKeys)
                {
                    fieldPropertyTypes.Add(FieldPropertyTypes.SystemGenerated);
                }

                if (DbWriterOptions.DbInfo.GetProvider().SupportsSequenceObjects)
                {
                    fieldPropertyTypes.Add(FieldPropertyTypes.SequenceObjectName);
                }

                if (DbWriterOptions.DbInfo.GetProvider().SupportsPredefinedValues)
                {
                    fieldPropertyTypes.Add(FieldPropertyTypes.PredefinedValues);
                }

                fieldPropertyTypes.Add(FieldPropertyTypes.Description);

                if (UsesSourceFieldPaths)
                {
                    // SourceFieldPath is inserted at the front so it comes before Name.
                    fieldPropertyTypes.Insert(0, FieldPropertyTypes.SourceFieldPath);
                }

                return fieldPropertyTypes.ToArray();
            }
        }

        public FieldPropertyTypes[] DisabledFieldProperties
        {
            get
            {
                // When writing into an existing table, nullability, primary key and
                // system-generated settings are locked; with no DbInfo or when creating a new
                // table nothing is disabled.
                if (DbInfo != null && !DbInfo.CreateNewTable)
                {
                    return new[] { FieldPropertyTypes.AllowsNull, FieldPropertyTypes.PrimaryKey, FieldPropertyTypes.SystemGenerated };
                }

                return Array.Empty<FieldPropertyTypes>();
            }
        }

        public bool DisableEditCommands => false;

        public override IReadOnlyList<DataType> SupportedDataTypes => DataType.Database.GetDbDataTypes();

        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            // The current writer options are saved so they survive the layout being rebuilt from
            // the database table.
            var layout = (DbLayout)Layout;
            var writerOptions = layout.WriterOptions;
            try
            {
                // The layout is read from the table described by DbInfo and TableInfo.
                var builder = new DbLayoutBuilder(layout.DbInfo, TableInfo);
                layout = (DbLayout)builder.BuildRecordLayout();
                // The rebuilt layout takes over the saved writer options before it replaces the
                // current one.
                layout.WriterOptions = writerOptions;
                Layout = layout;
            }
            catch (CPException)
            {
                // do nothing, or older UI will throw a popup.
            }
        }
        public override void RefreshItemDataLayout(IFlowContext context)
        {
            // Refreshing rebuilds the layout with the default mode.
            BuildLayout(context);
        }

        public override bool RefreshDependent() => false;

        public virtual string GetSchemaForAction()
        {
            // The schema is generated by NJsonSchema from the state class that GetState returns
            // and SetState reads.
            var schema = JsonSchema.FromType<DatabaseTableDestinationActionState>();
            return schema.ToJson();
        }

        public virtual object GetState()
        {
            // Uses schema.name when a schema is set, otherwise the bare name. For example, "dbo"
            // and "Customers" give "dbo.Customers".
            var fullTableName = string.IsNullOrWhiteSpace(TableInfo.Schema)
                ? TableInfo.Name
                : $"{TableInfo.Schema}.{TableInfo.Name}";

            // Enum values are written as their names, and an empty key list is written as null.
            var state = new DatabaseTableDestinationActionState
            {
                SharedConnectionName = SharedConnectionName ?? string.Empty,
                TableName = fullTableName ?? string.Empty,
                CreateNewTable = CreateNewTable,
                TruncateTable = TruncateTable,
                PortType = PortType.ToString(),
                WritePorts = WritePorts.ToString(),
                KeyFields = DbWriterOptions.KeyFields?.Count > 0
                    ? DbWriterOptions.KeyFields.ToList()
                    : null,
                UseParallelWrites = DbWriterOptions.UseParallelWrites,
                BulkInsertBatchSize = DbWriterOptions.BulkInsertBatchSize,
                InsertOptions = new DatabaseTableDestinationActionState.InsertOptionsState
                {
                    TableWriteType = DbWriterOptions.InsertOptions.GetTableWriteType().ToString(),
                    UseTransactions = DbWriterOptions.UseTransactions,
                    TransactionCommitAction = DbWriterOptions.TransactionCommitAction.ToString()
                }
            };

            return state;
        }

        public virtual McpSetStateResponse SetState(string state)
        {
            try
            {
                // Unknown JSON members are ignored rather than failing the parse.
                var settings = new JsonSerializerSettings
                {
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };

                DatabaseTableDestinationActionState stateData = null;
                if (!string.IsNullOrWhiteSpace(state))
                {
                    stateData = JsonConvert.DeserializeObject<DatabaseTableDestinationActionState>(state, settings);
                }

                // Blank input, or JSON that deserializes to null, also ends here.
                if (stateData == null || string.IsNullOrWhiteSpace(stateData.SharedConnectionName))
                {
                    return McpSetStateResponse.CreateFailure(
                        new
                        {
                            error = "ValidationError",
                            message = "SetState failed: SharedConnectionName is required. Database Table Destination only supports shared connections.",
                            details = "You must provide a valid SharedConnectionName that references an existing shared database connection in your project."
                        },
                        McpStateErrorType.Properties);
                }

                if (string.IsNullOrWhiteSpace(stateData.TableName))
                {
                    return McpSetStateResponse.CreateFailure(
                        new
                        {
                            error = "ValidationError",
                            message = "SetState failed: TableName is required.",
                            details = "You must specify the name of the database table to write to."
                        },
                        McpStateErrorType.Properties);
                }

                // Set shared connection and mark the connection as shared
                SharedConnectionName = stateData.SharedConnectionName;
                // The connection settings are applied before the schema check below, so a failure
                // there still leaves them changed.
                SharingConnection = true;

                // Ensure DbWriterOptions.DbInfo exists and set SharedConnectionName on it
                if (DbWriterOptions.DbInfo == null)
                {
                    // A DatabaseInfo is created when none exists so the connection name has
                    // somewhere to go.
                    DbWriterOptions.DbInfo = new DatabaseInfo();
                }
                DbWriterOptions.DbInfo.SharedConnectionName = stateData.SharedConnectionName;

                // Parse and set schema and table name - both are required
                string tableName = stateData.TableName;
                string schema = null;

                // Always expect schema.tablename format
                if (!string.IsNullOrWhiteSpace(tableName) && tableName.Contains('.'))
                {
                    // Only the first dot splits the name. For example, "sales.dbo.Orders" gives
                    // schema "sales" and table "dbo.Orders", while "Orders" has no schema and is
                    // rejected.
                    var parts = tableName.Split('.', 2);
                    if (parts.Length == 2)
                    {
                        schema = parts[0];
                        tableName = parts[1];
                    }
                }

                // Schema is required
                if (string.IsNullOrWhiteSpace(schema))
                {
                    return McpSetStateResponse.CreateFailure(
                        new
                        {
                            error = "ValidationError",
                            message = "SetState failed: TableName must include schema in 'schema.tablename' format.",
                            details = $"The TableName '{stateData.TableName}' must be in the format 'schema.tablename' (e.g., 'dbo.Customers', 'public.orders')."
                        },
                        McpStateErrorType.Properties);
                }

                // The new TableInfo has only name and schema, so any database set earlier is
                // replaced.
                TableInfo = new TableInfo(tableName, schema);

                // Set table creation option
                CreateNewTable = stateData.CreateNewTable;

                // Set truncate option
                TruncateTable = stateData.TruncateTable;

                // Parse and set port type
                if (Enum.TryParse<WritePortType>(stateData.PortType, true, out var portType))
                {
                    // Enum names are parsed ignoring case; a missing or unknown name leaves the
                    // current value.
                    PortType = portType;
                }

                // Parse and set write ports
                if (Enum.TryParse<WritePorts>(stateData.WritePorts, true, out var writePorts))
                {
                    WritePorts = writePorts;
                }

                // Set key fields for update/upsert/delete
                if (stateData.KeyFields != null && stateData.KeyFields.Count > 0)
                {
                    // A non-empty list replaces the existing keys; an empty or missing list keeps
                    // them.
                    DbWriterOptions.KeyFields.Clear();
                    DbWriterOptions.KeyFields.AddRange(stateData.KeyFields);
                }

                // Apply other writer options
                DbWriterOptions.UseParallelWrites = stateData.UseParallelWrites;
                if (stateData.BulkInsertBatchSize > 0)
                {
                    DbWriterOptions.BulkInsertBatchSize = stateData.BulkInsertBatchSize;
                }

                // Apply insert options
                if (stateData.InsertOptions != null)
                {
                    // Parse TableWriteType to set InsertOptions
                    if (Enum.TryParse<TableWriteType>(stateData.InsertOptions.TableWriteType, true, out var tableWriteType))
                    {
                        // Only Array, Bulk and SQLLoader map to insert options; any other parsed
                        // value leaves them unchanged.
                        switch (tableWriteType)
                        {
                            case TableWriteType.Array:
                                DbWriterOptions.InsertOptions = InsertOptions.ArrayInsert;
                                break;
                            case TableWriteType.Bulk:
                                DbWriterOptions.InsertOptions = InsertOptions.BulkInsert;
                                break;
                            case TableWriteType.SQLLoader:
                                DbWriterOptions.InsertOptions = InsertOptions.SQLLoader;
                                break;
                        }
                    }

                    DbWriterOptions.UseTransactions = stateData.InsertOptions.UseTransactions;

                    if (Enum.TryParse<TransactionCommitAction>(stateData.InsertOptions.TransactionCommitAction, true, out var commitAction))
                    {
                        DbWriterOptions.TransactionCommitAction = commitAction;
                    }
                }

                // Meta is marked dirty after the settings change.
                IsMetaDirty = true;

                // The response echoes the requested values plus the layout's field count, or 0
                // when there is no layout.
                return McpSetStateResponse.CreateSuccess(
                    new
                    {
                        message = "State updated successfully",
                        tableName = tableName,
                        schema = schema,
                        sharedConnection = stateData.SharedConnectionName,
                        createNewTable = stateData.CreateNewTable,
                        portType = stateData.PortType,
                        writePorts = stateData.WritePorts,
                        layoutFieldCount = Layout?.Fields?.Count ?? 0
                    });
            }
            catch (Exception ex)
            {
                // Any exception is reported as a schema error that carries the message and the
                // full exception text.
                return McpSetStateResponse.CreateFailure(
                    new
                    {
                        error = "SetStateError",
                        message = $"SetState failed: {ex.Message}",
                        details = ex.ToString()
                    },
                    McpStateErrorType.Schema);
            }
        }

        public class DebuggerViewDestinationDatabase : DataFlowItemDataWithLayoutDebugView
        {
            /// <summary>
            /// Takes its values from the destination when constructed, so the debugger view shows
            /// them as they were at that moment.
            /// </summary>
            public DebuggerViewDestinationDatabase(DataflowItemDataDestinationDatabase dest) : base(dest)
            {
                DbInfo = dest.DbInfo;
                TableInfo = dest.TableInfo;
                SharingConnection = dest.SharingConnection;
                SharedConnectionName = dest.SharedConnectionName;
                DbWriterOptions = dest.DbWriterOptions;
            }

            public DatabaseInfo DbInfo { get; }

            public TableInfo TableInfo { get; }

            public bool SharingConnection { get; }

            public string SharedConnectionName { get; }
            
            public DbWriterOptionsWithTable DbWriterOptions { get; }
        }
    }
}
