/*
 * Describes a MongoDB collection as a dataflow destination item. It keeps the collection's shape
 * as a NoSql layout tree and derives display, inbound and outbound meta objects from it. Those
 * metas depend on PortType: a single combined port, or one input port per enabled WritePorts flag
 * plus an "Output" port. They are cached and dropped on rename, action changes or a new collection
 * name. GenerateMeta rebuilds the layout from a JSON sample of the collection, and CreateProcessor
 * returns a MongoDbWriter at run time or a null writer while previewing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.NoSql;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Defines a destination for MongoDB data flow.
    /// </summary>
    [FlowTemplateName("MongoDbDest")]
    public class DataflowItemDataDestinationMongoDb : DataflowItemDataDestination, IHasDbInfo, ICanAddMember, ICanAddElement, IFlowItemData, IEntityNamed, INamed, ICloneable, IHasFilePaths, ISupportsLineage, INeedsDestinationPaths, IUsesReferencedForPreview, IUsesCustomNullProcessor, IContainsReferenceToAction, IAppliesSharedConnectionInfo
    {
        /// <summary>
        /// Gets or sets the name of the MongoDB destination collection.
        /// </summary>
        internal string _mongoCollectionName;

        /// <summary>
        /// Filled by ProcessDestinationPaths; MappedFields is derived from it.
        /// </summary>
        private ObjectPath[] DestinationPaths;

        /// <summary>
        /// Lazily built caches; null means the matching meta property rebuilds on its next read.
        /// </summary>
        protected MetaObject _DisplayMeta;
        protected IMetaObject _InboundMeta;
        protected MetaObject _OutboundMeta;

        public override bool SupportsTreeLayout => true;

        protected override RecordType RecordType => RecordType.NoSql;

        public List<string> MappedFields { get; set; }

        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                // A fresh array of these four property kinds is returned on every read.
                var properties = new List<FieldPropertyTypes>(new[] { FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.DbType, FieldPropertyTypes.Description });
                return properties.ToArray();
            }
        }

        public override void RefreshItemDataLayout(IFlowContext context)
        {
            BuildLayout(context, LayoutBuildingModes.Default);
        }

        [Parameterize(64)]
        public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo() { IsNoSql = true };

        public WritePortType PortType { get; set; } = WritePortType.OneForEachAction;

        /// <summary>
        /// Layout must be assigned before DbWriterOptions, because the DbWriterOptions setter
        /// copies the current Layout into the options object.
        /// </summary>
        public DataflowItemDataDestinationMongoDb() : base()
        {
            Layout = new NoSqlLayout();
            DbWriterOptions = new MongoDbWriterOptions();
            PortType = WritePortType.OneForEachAction;
            WritePorts = WritePorts.Insert;
        }

        /// <summary>
        /// Gets the index of the referenced object used for preview.
        /// </summary>
        public override int PreviewReferencedIndex => PortType == WritePortType.Single ? -1 : outboundMetaIndex;

        /// <summary>
        /// Handles the renaming of the MongoDB destination.
        /// </summary>
        /// <param name="oldName">The old name of the MongoDB destination.</param>
        /// <param name="newName">The new name of the MongoDB destination.</param>
        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);

            // All three cached metas use Name for their root node, so they are cleared to pick up
            // the new name on the next read.
            _InboundMeta = _OutboundMeta = _DisplayMeta = null;
        }

        /// <summary>
        /// After an Action has been modified, the cached metas of this item are reset so that they get rebuilt.
        /// </summary>
        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);
            _InboundMeta = _OutboundMeta = _DisplayMeta = null;

        }

        public WritePorts WritePorts { get; set; }

        public MongoDbWriterOptions DbWriterOptions
        {
            get
            {
                return _DbWriterOptions;
            }
            set
            {
                _DbWriterOptions = value;
                // The options share this item's Layout; assigning null throws here, because the
                // setter dereferences the value.
                value.Layout = Layout;
            }
        }
        private MongoDbWriterOptions _DbWriterOptions;

        public BaseLayout OutputLayout
        {
            get
            {
                // WORKAROUND to incorporate json array output in runtime serialization
                if (_OutputLayout is XmlLayout xmlLayout)
                    xmlLayout.IsJson = true;

                // Any XmlLayout returned from here has IsJson set to true first.
                return _OutputLayout;
            }
            set { _OutputLayout = value; }
        }
        private BaseLayout _OutputLayout = new XmlLayout();

        [Parameterize(91)]
        public string MongoCollectionName
        {
            get => _mongoCollectionName;
            set
            {
                // Reassigning the same name keeps the cached display meta.
                if (_mongoCollectionName == value)
                {
                    return;
                }

                _mongoCollectionName = value;
                ResetMetas();

            }
        }

        [Parameterize(104)]
        public bool TruncateCollection
        {
            // The flag lives in DbWriterOptions, so replacing the options object also replaces
            // this value.
            get => DbWriterOptions.TruncateCollection;
            set => DbWriterOptions.TruncateCollection = value;
        }

        public override void RemoveObject(string objectPath)
        {
            // In multi-port mode node 1 is the port object (such as Input_Insert). BuildMeta wraps
            // Layout's contents under that port name, so the node is dropped before the path is
            // resolved against Layout.
            var actualPath = PortType == WritePortType.Single ? objectPath : objectPath.RemoveNode(1);
            var path = new ObjectPath(actualPath);
            path.Validate(Layout);

            var parentPath = path.GetParentPath();
            var parentLayout = base.GetLayout(parentPath.ToString());
            // The last node is removed from Children or from Referenced, depending on which
            // relation the path marks it with.
            if (path.IsChild)
                parentLayout.Children.RemoveAt(parentLayout.GetChildIndex(path.LastNode.Name));
            else
                parentLayout.Referenced.RemoveAt(parentLayout.GetReferencedIndex(path.LastNode.Name));
        }

        public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            // The new field's name gets the optional prefix and is then made unique within
            // Layout.Meta.
            var newTemplate = CreateField(template) as NoSqlLayoutField;

            var name = prefix == null ? newTemplate.Name : prefix + newTemplate.Name;
            newTemplate.Name = Layout.Meta.GetUniqueName(name);

            try
            {
                // The first database type the provider lists for the data type is used; any
                // failure is swallowed and leaves DbDataTypeName as CreateField produced it.
                newTemplate.DbDataTypeName = NoSqlDataTypes.GetDbDataTypes(DbInfo.NoSqlProvider, newTemplate.DataType).ToArray().GetAt(0);
            }
            catch
            {
            }

            // The first three path nodes are skipped, and walking starts at Layout.Referenced[0].
            // For nodes A.B.C.D the walk descends from that layout into D, trying Referenced
            // before Children at each step.
            var objectPathNodes = objectPath.Split('.');
            BaseLayout layout = Layout.Referenced[0];
            foreach (var node in objectPathNodes.Skip(3))
            {
                if (layout.Referenced.Contains(node))
                    layout = layout.Referenced[layout.GetReferencedIndex(node)];
                else
                    layout = layout.Children[layout.GetChildIndex(node)];
            }

            layout.Fields.Add(newTemplate);
            return newTemplate;
        }
        public override void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null)
        {
            base.AddElements(sourceMeta, endPath, prefix);
            if (Layout.Referenced.Count > 0)
            {
                // After the base class adds elements, database type names are refreshed over the
                // whole tree under the first referenced layout.
                GetDbDataTypes(Layout.Referenced[0] as NoSqlLayout);
            }

        }

        public override IMetaObject AddObject(string containerPath, IMetaObject sourceMeta, AddObjectOptions options)
        {
            var result = base.AddObject(containerPath, sourceMeta, options);
            if (Layout.Referenced.Count > 0)
            {
                // Same refresh as in AddElements, so added objects also get provider type names.
                GetDbDataTypes(Layout.Referenced[0] as NoSqlLayout);
            }

            return result;
        }

        /// <summary>
        /// Recurses through fields, referenced and child layouts. Each field's lookup sits in its
        /// own try, so one data type the provider cannot map does not stop the rest.
        /// </summary>
        private void GetDbDataTypes(NoSqlLayout baseLayout)
        {
            foreach (NoSqlLayoutField field in baseLayout.Fields)
            {
                try
                {
                    field.DbDataTypeName = NoSqlDataTypes.GetDbDataTypes(DbInfo.NoSqlProvider, field.DataType).ToArray().GetAt(0);
                }
                catch
                {
                }
            }
            foreach (object child in baseLayout.Referenced)
            {
                GetDbDataTypes(child as NoSqlLayout);
            }
            foreach (object child in baseLayout.Children)
            {
                GetDbDataTypes(child as NoSqlLayout);
            }

        }

        /// <summary>
        /// Positions of the inbound port metas inside the meta's Referenced list. They start at -1
        /// and are set when AddInboundMetaObjects adds the matching port.
        /// </summary>
        internal int DeleteIndex = -1;
        internal int InsertIndex = -1;
        internal int UpdateIndex = -1;
        internal int UpsertIndex = -1;

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            // With a single combined port, every path serves as both input and output.
            if (PortType == WritePortType.Single)
                return MetaUsage.Both;

            return GetMultiInputSingleOutputPathUsage(path, "Output");
        }

        public override bool CanAddElement(string objectPath)
        {
            // No fields can be added unless a new collection is created
            if (DbWriterOptions?.CreateNewTable == false)
                return false;

            // && binds tighter than ||, so Single mode allows any path, and other modes need both
            // checks to pass.
            var canAddElement = PortType == WritePortType.Single || IsNotOutboundPath(objectPath) && IsNotTopNode(objectPath);
            return canAddElement;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // Previews never open a MongoDB connection.
            if (context.IsPreviewing)
            {
                return new NullDbWriterProcessor(this, PortType);
            }

            return new MongoDbWriter(context, this);
        }

        public override BaseLayout GetLayout(string objectPath)
        {
            // Drops the port node as in RemoveObject before the base lookup.
            var actualPath = PortType == WritePortType.Single ? objectPath : objectPath.RemoveNode(1);
            return base.GetLayout(actualPath);
        }

        // a table path can not be the top node
        private bool IsNotTopNode(string objectPath)
        {
            // Compares the path against the root object of each enabled Insert, Update, Upsert and
            // Delete port; Skip and Error roots are not checked.
            var path = new ObjectPath(objectPath);
            path.Validate(DisplayMeta);

            var isNotTopNode = true;
            if (WritePorts.HasFlag(WritePorts.Insert))
                isNotTopNode = isNotTopNode && path != new ObjectPath(DisplayMeta, "Input_Insert");
            if (WritePorts.HasFlag(WritePorts.Update))
                isNotTopNode = isNotTopNode && path != new ObjectPath(DisplayMeta, "Input_Update");
            if (WritePorts.HasFlag(WritePorts.Upsert))
                isNotTopNode = isNotTopNode && path != new ObjectPath(DisplayMeta, "Input_Upsert");
            if (WritePorts.HasFlag(WritePorts.Delete))
                isNotTopNode = isNotTopNode && path != new ObjectPath(DisplayMeta, "Input_Delete");

            return isNotTopNode;
        }

        public Boolean SharingConnection { get; set ;}

        [Parameterize(22, ValueType = ParameterValueType.SharedConnection)]
        public string SharedConnectionName { get; set; }

        public ServerSharedConnectionType ConnectionType
        {
            // Always reports a NoSql shared connection, whatever DbInfo holds.
            get { return ServerSharedConnectionType.NoSql; }
        }

        private void ResetMetas()
        {
            // Clears only the display meta; cached inbound and outbound metas stay as they are.
            _DisplayMeta = null;
        }

        public IEnumerable<string> GetCollectionNames()
        {
            // A new connection is built from DbInfo on every call.
            var connection = GetConnection();
            return MongoDbMetaDataHelper.GetColectionNames(connection);
        }

        public string GetJSON()
        {
            // Samples the collection, scanning at most DbInfo.NumberOfRecordsToScan records.
            return MongoDbMetaDataHelper.GetJSon(GetConnection(), MongoCollectionName, DbInfo.NumberOfRecordsToScan);
        }

        public IMetaObject GenerateMeta(string jsonSchema, string mongoCollection)
        {
            // An empty or null schema returns null and leaves Layout and OutputLayout untouched.
            if (string.IsNullOrEmpty(jsonSchema))
                return null;
            var builder = new BsonTextMetaBuilder(jsonSchema, mongoCollection);
            var meta = builder.Build();
            // The returned root is named after this item. The collection object is a copy of the
            // built meta's first child, renamed with dots turned into underscores, so
            // "sales.orders" becomes "sales_orders".
            MetaObject tableMeta = new MetaObject() { Name = this.Name }; // root node
            var metaObject = new MetaObject(meta.Children[0] as MetaObject, mongoCollection.Replace(".", "_"));

            // A sample yielding only the placeholder "__data__" element counts as empty for the
            // check below.
            RemoveExtraNode(metaObject);

            // If CreateNewTable  is true and no child or referenced fields exist then add an additional referenced object
            if (this.DbWriterOptions.CreateNewTable && (metaObject.Children.Count + metaObject.Referenced.Count + metaObject.Elements.Count == 0))
            {
                // If only 1 node exists in both Layout and Output Layout, then reuse nodes
                if (Layout.Referenced.Count > 0 && OutputLayout.Referenced.Count > 0 && Layout.Referenced[0].Name == OutputLayout.Referenced[0].Name)
                {
                    // The early return skips the type refresh and the Layout assignment at the
                    // end, because OutputLayout now is Layout.
                    Layout.Referenced.Rename(Layout.Referenced[0].Name, mongoCollection.Replace(".", "_"));
                    OutputLayout = Layout;
                    return tableMeta;
                }

                // Othwerwise create additional layout node to house meta and delete extra node
                Layout.Meta.Name = mongoCollection.Replace(".", "_");
                // The existing Layout, renamed to the collection, is wrapped in a new root named
                // after the item.
                var outputLayout = new NoSqlLayout() { Name = tableMeta.Name };

                outputLayout.Referenced.Add(Layout);
                OutputLayout = outputLayout;
            }
            else
            {
                // Otherwise assume schema is valid and then add new objects to meta and create output layout
                tableMeta.Referenced.Add(metaObject);
                // The converted layout tree becomes the output layout.
                OutputLayout = CreateLayout(tableMeta);
            }

            // Both branches end here: provider type names are filled in and Layout is pointed at
            // the same object as OutputLayout.
            GetDbDataTypes(OutputLayout as NoSqlLayout);
            Layout = OutputLayout;
            return tableMeta;
        }

        private void RemoveExtraNode(MetaObject meta)
        {
            // Only removes an element when "__data__" is the sole member of the meta object.
            if (meta.Referenced.Count == 0 && meta.Children.Count == 0 && meta.Elements.Count == 1 && meta.Elements[0].Name.Equals("__data__"))
            {
                meta.Elements.Remove("__data__");
            }
        }

        /// <summary>
        /// Converts a meta tree into NoSql layouts. The visited list is shared across the whole
        /// walk, so it counts every occurrence of each name, including siblings. A child is
        /// recursed into only while its name has been seen at most 10 times, so each name appears
        /// at most 11 times, which bounds self-referencing schemas.
        /// </summary>
        public NoSqlLayout CreateLayout(IMetaObject source, List<string> visited = null)
        {
            visited ??= [];
            var layout = new NoSqlLayout() { Name = source.Name };
            visited.Add(source.Name);

            foreach (IMetaElement element in source.Elements)
            {
                layout.Fields.Add(LayoutConverter.CreateNoSqlLayoutField(element));
            }
            foreach (IMetaObject child in source.Children)
            {
                if (visited.Where(v => v == child.Name).Count() <= 10)
                {
                    var childElement = CreateLayout(child, visited);
                    layout.Children.Add(childElement);
                }
            }
            foreach (IMetaObject child in source.Referenced)
            {
                if (visited.Where(v => v == child.Name).Count() <= 10)
                {
                    var childElement = CreateLayout(child, visited);
                    layout.Referenced.Add(childElement);
                }
            }

            return layout;
        }

        public MongoDbConnection GetConnection()
        {
            try
            {
                // Constructor failures are rethrown as a TransferException carrying this item's
                // name.
                var connection = new MongoDbConnection(DbInfo);
                return connection;
            }
            catch (Exception ex)
            {
                throw new TransferException(ex.Message, ex, Name);
            }
        }

        public override IMetaObject InboundMeta
        {
            get
            {
                // In Single mode the inbound and outbound metas are both the display meta.
                if (PortType == WritePortType.Single)
                    return DisplayMeta;

                return _InboundMeta ?? (_InboundMeta = BuildInbounddMeta());
            }
        }

        public override IMetaObject OutboundMeta
        {
            get
            {
                if (PortType == WritePortType.Single)
                    return DisplayMeta;

                return _OutboundMeta ?? (_OutboundMeta = BuildOutboundMeta());
            }
        }

        private MetaObject BuildOutboundMeta()
        {
            // A root named after the item holding only the "Output" port.
            var meta = new MetaObject(Name);
            AddOutboundMeta(meta);
            return meta;
        }

        private int outboundMetaIndex;

        private void AddOutboundMeta(MetaObject meta)
        {
            // WritePorts.None makes every element in the output meta non-writable in BuildMeta.
            var outboundMeta = BuildMeta("Output", WritePorts.None);
            // Records the position before adding. From DisplayMeta with Insert and Update enabled
            // this is 2; from BuildOutboundMeta it is 0. The field keeps whichever value was
            // written last, and PreviewReferencedIndex reads it.
            outboundMetaIndex = meta.Referenced.Count;
            outboundMeta.InboundPortVisible = false;

            meta.Referenced.Add(outboundMeta);
        }

        private IMetaObject BuildInbounddMeta()
        {
            var meta = new MetaObject() { Name = Name };

            // add outbound input port
            if (PortType == WritePortType.Single)
            {
                // In Single mode the inbound side is one "Output" meta that accepts Insert and
                // Upsert writes.
                meta.Referenced.Add(BuildMeta("Output", WritePorts.Insert | WritePorts.Upsert));
            }
            else
            {
                AddInboundMetaObjects(meta);
            }

            return meta;
        }

        public override IMetaObject DisplayMeta
        {
            get
            {
                // Cached until rename, action modification or a collection name change clears it.
                if (_DisplayMeta != null)
                    return _DisplayMeta;

                if (PortType == WritePortType.Single)
                {
                    // The combined flag never equals Delete, so fields become writable when they
                    // are key fields or IsWriteable.
                    _DisplayMeta = BuildMeta(Name, WritePorts.Insert | WritePorts.Update | WritePorts.Delete | WritePorts.Upsert);
                    return _DisplayMeta;
                }

                // In multi-port mode the root hides its own inbound port and lists the input ports
                // first, then Output.
                var meta = new MetaObject() { Name = Name, InboundPortVisible = false };

                AddInboundMetaObjects(meta);
                AddOutboundMeta(meta);

                _DisplayMeta = meta;

                return _DisplayMeta;
            }
        }

        private void AddInboundMetaObjects(MetaObject meta)
        {
            // The order Insert, Update, Upsert, Delete, Skip, Error sets the Referenced indices.
            // With Insert and Delete enabled, InsertIndex is 0 and DeleteIndex is 1.
            if (WritePorts.HasFlag(WritePorts.Insert))
            {
                InsertIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Input_Insert", WritePorts.Insert, false));
            }
            if (WritePorts.HasFlag(WritePorts.Update))
            {
                UpdateIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Input_Update", WritePorts.Update, false));
            }
            if (WritePorts.HasFlag(WritePorts.Upsert))
            {
                UpsertIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Input_Upsert", WritePorts.Upsert, false));
            }
            if (WritePorts.HasFlag(WritePorts.Delete))
            {
                DeleteIndex = meta.Referenced.AddAndReturnIndex(BuildMeta("Input_Delete", WritePorts.Delete, false));
            }
            if (WritePorts.HasFlag(WritePorts.Skip))
            {
                meta.Referenced.Add(BuildMeta("Input_Skip", WritePorts.Skip, false));
            }
            if (WritePorts.HasFlag(WritePorts.Error))
            {
                meta.Referenced.Add(BuildMeta("Input_Error", WritePorts.Error, false));
            }
        }

        protected virtual MetaObject BuildMeta(string name, WritePorts port, bool isOutboundVisible = true)
        {
            // Every port meta is built from the current Layout, so changing Layout only shows
            // after the caches are cleared.
            var layout = Layout;
            return BuildMeta(port, layout, name, isOutboundVisible);
        }

        private MetaObject BuildMeta(WritePorts port, BaseLayout layout, string name, bool isOutboundVisible, string prefix = "")
        {
            // Recursive builder. The prefix carries the dotted path of nested layouts relative to
            // the collection root, so fields can be matched against DbWriterOptions.KeyFields.
            var meta = new MetaObject(name) { OutboundPortVisible = isOutboundVisible };

            if (layout != null)
            {
                // For collection "a.b", layout "a_b" counts as the root, so its field "id" is
                // checked as "id". Its child "addr" gets prefix "addr", so a field "zip" there is
                // checked as "addr.zip".
                var atCollectionRoot = string.IsNullOrEmpty(prefix) || prefix.Equals(_mongoCollectionName?.Replace(".", "_"));
                foreach (NoSqlLayoutField field in layout.Fields)
                {
                    var metaRestricted = new MetaElement(field);
                    var keyField = DbWriterOptions.KeyFields.Contains(atCollectionRoot ? field.Name : prefix + '.' + field.Name);

                    metaRestricted.CanWrite = false;

                    if (port != WritePorts.None)
                        metaRestricted.CanWrite = port == WritePorts.Delete ? keyField : keyField || field.IsWriteable();

                    // Input port metas pass isOutboundVisible false, so their elements cannot be
                    // read downstream.
                    metaRestricted.CanRead = isOutboundVisible;
                    meta.Elements.Add(metaRestricted);
                }

                foreach (NoSqlLayout referencedLayout in layout.Referenced)
                {
                    meta.Referenced.Add(BuildMeta(port, referencedLayout, referencedLayout.Name, isOutboundVisible, atCollectionRoot ? referencedLayout.Name : prefix + '.' + referencedLayout.Name));
                }
                foreach (NoSqlLayout childLayout in layout.Children)
                {
                    meta.Children.Add(BuildMeta(port, childLayout, childLayout.Name, isOutboundVisible, atCollectionRoot ? childLayout.Name : prefix + '.' + childLayout.Name));
                }
            }

            // The tag records which port flags this subtree was built for.
            meta.Tag = port;
            return meta;
        }

        public override bool CanAddObject(string containerPath)
        {
            if (!base.CanAddObject(containerPath))
                return false;

            // Single mode needs at least 2 path nodes and OneForEachAction at least 4; other port
            // types rely only on the base check.
            switch (PortType)
            {
                case WritePortType.Single:
                    if (containerPath.GetNodeCount() < 2)
                        return false;
                    break;
                case WritePortType.OneForEachAction:
                    if (containerPath.GetNodeCount() < 4)
                        return false;
                    break;
            }

            return true;
        }

        public void ProcessDestinationPaths(IEnumerable<ObjectPath> paths)
        {
            // Paths are stored before the collection check, so they stay set even when it throws.
            DestinationPaths = new List<ObjectPath>(paths).ToArray();

            if (string.IsNullOrEmpty(MongoCollectionName))
            {
                throw new TransferException(Localizable.Messages.MongoCollectionNotSpecified.Text, null);
            }

            // MappedFields is rebuilt on each call, one entry per destination path, from
            // GetNodes(3) on the path's string form.
            MappedFields = new List<string>();
            foreach (var path in DestinationPaths)
            {
                var path1 = path.ToString().GetNodes(3);
                MappedFields.Add(path1);
            }
        }
    }
}
