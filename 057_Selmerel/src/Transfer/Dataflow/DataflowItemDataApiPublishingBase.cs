/*
 * Keeps the inbound, outbound and display layouts of a REST publishing dataflow item and rebuilds
 * them after every layout edit. The meta getters build the layouts lazily through the abstract
 * BuildLayouts. Each editing method creates a fresh RestPublishingLayoutHandler, applies its
 * change to the input or output layout, then calls BuildLayouts so the cached metas match the
 * edited layouts. The protected helpers InitializeMetaObjects, AddToInboundOutboundMeta and the
 * header and parameter builders create and fill those cached metas. BuildInputLayout and
 * BuildOutputLayout produce the request and response body layouts.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowItemDataApiPublishingBase : DataflowItemDataWithLayout, ISupportRecordErrorOptions, ISupportDoNotProcessRecordsWithErrors, ISupportRestApi, ISupportRestParams, ISupportsChangeCardinality, IRestPublishingLayout
    {
        /// <summary>
        /// Cached layouts. A null _DisplayMeta marks all three as not yet built, which is why the
        /// getters below test only that field.
        /// </summary>
        protected MetaObject _DisplayMeta;
        protected MetaObject _InboundMeta;
        protected MetaObject _OutboundMeta;
        protected MetaObject _ParameterMeta;
        protected MetaObject _CustomHeaderMeta;

        public string ContentType { get; set; } = "application/json";
        public bool IsReadOnlyMode { get; set; }

        /// <summary>
        /// The base URL used to access the API
        /// </summary>
        public string BaseUrl { get; set; }

        /// <summary>
        /// The URL segment following the BaseUrl that identifies this dataflow endpoint
        /// </summary>
        public string Resource { get; set; }

        /// <summary>
        /// REST call method to use
        /// </summary>
        public RestMethod RestMethod { get; set; }

        public override IMetaObject InboundMeta
        {
            get
            {
                // Only _DisplayMeta is tested, so this meta is built on first access but not
                // rebuilt after a rename; only the DisplayMeta getter checks the name.
                if (_DisplayMeta == null)
                    BuildLayouts();

                return _InboundMeta;
            }
        }

        public override IMetaObject OutboundMeta
        {
            get
            {
                if (_DisplayMeta == null)
                    BuildLayouts();

                return _OutboundMeta;
            }
        }

        public override IMetaObject DisplayMeta
        {
            get
            {
                // Also rebuilds when the item was renamed since the last build, e.g. when
                // _DisplayMeta is named "Orders" but Name is now "Orders2".
                if (_DisplayMeta == null || Name != _DisplayMeta.Name)
                    BuildLayouts();

                return _DisplayMeta;
            }
        }

        /// <summary>
        /// Called lazily by the getters above and again after every layout edit below, so it has to
        /// cope with being called repeatedly on the same item.
        /// </summary>
        protected abstract void BuildLayouts();

        /// <summary>
        /// A new handler is created for every operation, so no handler state survives between
        /// calls; an override can supply a different handler.
        /// </summary>
        protected virtual RestPublishingLayoutHandler CreateLayoutHandler()
        {
            return new RestPublishingLayoutHandler(this);
        }

        public RecordLayout Parameters
        {
            get { return _Parameters; }
            // Setting the parameters also replaces the base Layout, so both refer to the same
            // record layout after a set.
            set
            {
                _Parameters = value;
                Layout = value;
            }
        }

        /// <summary>
        /// Adds meta only to the sides that carry data for this template type: Source adds to
        /// outbound only, Destination to inbound only, SetTransformation to both, and any other
        /// template type adds nothing.
        /// </summary>
        protected void AddToInboundOutboundMeta(IMetaObject meta, string name)
        {
            switch (TemplateType)
            {
                case FlowActionTemplateType.Source:
                    _OutboundMeta.AddMeta(meta, name);
                    break;

                case FlowActionTemplateType.Destination:
                    _InboundMeta.AddMeta(meta, name);
                    break;

                case FlowActionTemplateType.SetTransformation:
                    _InboundMeta.AddMeta(meta, name);
                    _OutboundMeta.AddMeta(meta, name);
                    break;
            }
        }

        public override MetaUsage GetPathUsage(string objectPath)
        {
            return GetPathUsage(new ObjectPath(objectPath));
        }

        /// <summary>
        /// The path is ignored: Source items report Outbound for every path, and every other
        /// template type reports Both.
        /// </summary>
        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            switch (TemplateType)
            {
                case FlowActionTemplateType.Source:
                    return MetaUsage.Outbound;
                case FlowActionTemplateType.SetTransformation:
                    return MetaUsage.Both;
                default:
                    return MetaUsage.Both;
            }
        }

        public void BuildLayout()
        {
            BuildLayouts();
        }

        public override bool CanAddElement(string objectPath)
        {
            // The bool tells the handler whether the path is for an element (true) or for a
            // container object (false), as in CanAddObject below.
            return CreateLayoutHandler().CanAdd(objectPath, true);
        }

        public override bool CanAddObject(string containerPath)
        {
            return CreateLayoutHandler().CanAdd(containerPath, false);
        }

        public override void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null)
        {
            // Each element goes through AddElement, so the layouts are rebuilt once per element.
            foreach (IMetaElement element in sourceMeta.Elements)
                AddElement(endPath.ToStringWithoutDefault(), element, prefix);
        }

        public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            // The handler edits the underlying layout, and the rebuild refreshes the cached metas
            // before the new element is returned.
            var element = CreateLayoutHandler().AddElement(objectPath, template, prefix);
            BuildLayouts();
            return element;
        }

        public override IMetaObject AddObject(string containerPath, IMetaObject sourceMeta, AddObjectOptions options)
        {
            var meta = CreateLayoutHandler().AddObject(containerPath, sourceMeta, options);
            BuildLayouts();
            return meta;
        }

        public override void ClearLayout(string objectPath)
        {
            // ClearLayout and RemoveAllElements differ only in this last flag, which is true here
            // and false there.
            CreateLayoutHandler().RemoveAll(objectPath, true, true);
            BuildLayouts();
        }

        public override void RemoveAllElements(string objectPath)
        {
            CreateLayoutHandler().RemoveAll(objectPath, true, false);
            BuildLayouts();
        }

        public override void MakeCollection(string objectPath)
        {
            ChangeCardinality(objectPath, true);
            BuildLayouts();
        }

        public override void MakeSingleInstance(string objectPath)
        {
            ChangeCardinality(objectPath, false);
            BuildLayouts();
        }

        private void ChangeCardinality(string objectPath, bool makeCollection)
        {
            var layoutHandler = CreateLayoutHandler();
            // Reading InboundMeta and OutboundMeta may itself trigger BuildLayouts when nothing
            // has been built yet.
            var meta = InboundMeta?.GetMetaFromPath(objectPath) as IMetaObject;
            var outputMeta = OutboundMeta?.GetMetaFromPath(objectPath) as IMetaObject;

            // The input layout wins when the path exists on both sides; when neither side has it,
            // nothing changes, although the caller still rebuilds.
            if (meta != null && layoutHandler.InInputLayout(objectPath))
            {
                var internalMeta = layoutHandler.GetFromInputLayout(objectPath);
                // base is named explicitly because this private overload has the same name; the
                // handler is then told that the input layout was edited.
                base.ChangeCardinality(internalMeta, makeCollection);
                layoutHandler.AfterInputLayoutChanged();
            }
            else if (outputMeta != null && layoutHandler.InOutputLayout(objectPath))
            {
                var internalMeta = layoutHandler.GetFromOutputLayout(objectPath);
                base.ChangeCardinality(internalMeta, makeCollection);
                layoutHandler.AfterOutputLayoutChanged();
            }
        }

        public override void RemoveElement(string elementPath)
        {
            // The flag is false for an element and true for an object, mirroring RemoveObject.
            CreateLayoutHandler().RemoveMeta(elementPath, false);
            BuildLayouts();
        }

        public override void RemoveObject(string objectPath)
        {
            CreateLayoutHandler().RemoveMeta(objectPath, true);
            BuildLayouts();
        }

        public void BuildInputLayout(bool forceRebuild = true)
        {
            // An existing layout is kept only when forceRebuild is false and it already has
            // referenced or child objects. A layout holding only elements counts as empty and is
            // rebuilt.
            if (InputLayout != null)
            {
                if (InputLayout.Referenced.Count > 0 || InputLayout.Children.Count > 0)
                    if (!forceRebuild)
                        return;
            }

            var layoutBuilder = new RestInputLayoutBuilder(this);
            InputLayout = layoutBuilder.BuildInputLayout("Body");
        }

        public void BuildOutputLayout(bool forceRebuild = true)
        {
            // Same keep-or-rebuild rule as BuildInputLayout, applied to the response side.
            if (OutputLayout != null)
            {
                if (OutputLayout.Referenced.Count > 0 || OutputLayout.Children.Count > 0)
                    if (!forceRebuild)
                        return;
            }

            var layoutBuilder = new RestOutputLayoutBuilder(this);
            OutputLayout = layoutBuilder.BuildOutputLayout("Body");
        }

        protected MetaObject BuildHeaderParameterMeta(IMetaObject layout)
        {
            var parameterMeta = new MetaObject { Name = "Headers" };

            foreach (var element in layout.Elements)
            {
                var field = element as RecordField;
                // Keeps header-located RecordFields plus any element that is not a RecordField.
                // Writable ones get the field's default value, which is null for a
                // non-RecordField, and the others are added read-only.
                if (field == null || field.ParameterType == RestParameterLocationType.Header)
                {
                    if (element.IsWriteable())
                        parameterMeta.AddElement(element.Name, element.DataType, field?.DefaultValue);
                    else
                        parameterMeta.AddReadOnlyElement(element.Name, element.DataType);
                }
            }

            parameterMeta.InboundPortVisible = parameterMeta.OutboundPortVisible = true;
            return parameterMeta;
        }

        protected MetaObject BuildParameterMeta(IMetaObject layout, string name, bool includeHeaders)
        {
            var parameterMeta = new MetaObject { Name = name };

            foreach (var element in layout.Elements)
            {
                var field = element as RecordField;
                // With includeHeaders true every element is copied; otherwise only header-located
                // RecordFields are dropped. Example: fields Id (query) and Auth (header) give Id
                // and Auth with includeHeaders, and only Id without it.
                if (includeHeaders || field == null || field.ParameterType != RestParameterLocationType.Header)
                {
                    if (element.IsWriteable())
                        parameterMeta.AddElement(element.Name, element.DataType, field?.DefaultValue);
                    else
                        parameterMeta.AddReadOnlyElement(element.Name, element.DataType);
                }
            }

            parameterMeta.InboundPortVisible = parameterMeta.OutboundPortVisible = true;
            return parameterMeta;
        }

        /// <summary>
        /// Replaces all three cached metas with empty ones named after the current Name, which also
        /// satisfies the rename check in DisplayMeta; _ParameterMeta and _CustomHeaderMeta are left
        /// as they are.
        /// </summary>
        protected void InitializeMetaObjects()
        {
            _DisplayMeta = new MetaObject(Name);
            _InboundMeta = new MetaObject(Name);
            _OutboundMeta = new MetaObject(Name);
        }

        /// <summary>
        /// When enabled, null inbound values do not overwrite any defaults set
        /// </summary>
        public bool DoNotOverwriteDefaultsWithNullValues { get; set; }

        public bool DoNotProcessRecordsWithErrors { get; set; }

        /// <summary>
        /// Excluded from XML serialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public BaseLayout BodyLayout { get; set; }

        /// <summary>
        /// Starts as an empty layout, so Parameters is not null until it is set to null.
        /// </summary>
        private RecordLayout _Parameters = new();
        public bool ClearIncomingRecordErrors { get; set; }

        #region IChangeable

        public bool CanChangeCardinality(string objectPath)
        {
            return CreateLayoutHandler().CanChangeCardinality(objectPath);
        }

        #endregion

        #region IRestPublishingLayout

        /// <summary>
        /// Both layouts start as empty XmlLayouts, so BuildInputLayout and BuildOutputLayout
        /// rebuild them on their first call even with forceRebuild false.
        /// </summary>
        public BaseLayout OutputLayout { get; set; } = new XmlLayout();

        public BaseLayout InputLayout { get; set; } = new XmlLayout();

        #endregion
    }
}
