/*
 * Holds the shared behaviour of a dataflow item that publishes a REST API and keeps cached
 * display, inbound and outbound meta objects built from its layouts. Every edit to the layout
 * (add, remove, clear, change cardinality) goes through a new RestPublishingLayoutHandler bound to
 * this item. Each edit then calls the abstract BuildLayouts so that the cached metas match the
 * changed layouts. The meta getters build lazily the first time they are read. The protected
 * helpers create the empty metas, split parameter fields into header and non-header metas, and
 * route a meta to the inbound side, the outbound side or both by template type.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Transfer;
using RestSharp;
using System.Xml.Serialization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Rest;

namespace Selmerel.DataTransfer.REST
{
    public abstract class DataflowItemDataApiPublishingBase : DataflowItemDataWithLayout, ISupportsPreviewRawData,
        ISupportRecordErrorOptions, ISupportDoNotProcessRecordsWithErrors, ISupportRestApi, IRestPublishingLayout
    {
        /// <summary>
        /// Backing store for Parameters; the setter also assigns the same instance to Layout.
        /// </summary>
        private RecordLayout _Parameters = new RecordLayout();
        protected MetaObject _CustomHeaderMeta;
        /// <summary>
        /// The display, inbound and outbound metas are replaced together by BuildLayouts; a null
        /// _DisplayMeta means nothing has been built yet.
        /// </summary>
        protected MetaObject _DisplayMeta;
        protected MetaObject _InboundMeta;
        protected MetaObject _OutboundMeta;
        protected MetaObject _ParameterMeta;

        public string ContentType { get; set; } = "application/json";
        public bool IsReadOnlyMode { get; set; }
        public EmptyResponseModel EmptyResponseModel { get; set; } = new();
        public BaseLayout OutputLayout { get; set; } = new XmlLayout();
        public BaseLayout InputLayout { get; set; } = new XmlLayout();
        public string BaseUrl { get; set; }

        public override IMetaObject DisplayMeta
        {
            get
            {
                // The cached meta carries the item's Name from when it was built, so a rename
                // forces a rebuild. For example, metas built as "Orders" and an item renamed to
                // "Customers" give different names, and BuildLayouts runs again.
                if (_DisplayMeta == null || Name != _DisplayMeta.Name)
                {
                    BuildLayouts();
                }

                return _DisplayMeta;
            }
        }

        public override bool CanAddElement(string objectPath)
        {
            // The second CanAdd argument is true when asking about an element and false when
            // asking about an object, as CanAddObject shows.
            var handler = CreateLayoutHandler();
            return handler.CanAdd(objectPath, true);
        }

        public override bool CanAddObject(string containerPath)
        {
            var handler = CreateLayoutHandler();
            return handler.CanAdd(containerPath, false);
        }

        public override void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null)
        {
            // Each element goes through AddElement, which rebuilds the layouts after every
            // addition, so a source with five elements causes five rebuilds.
            foreach (IMetaElement element in sourceMeta.Elements)
            {
                AddElement(endPath.ToStringWithoutDefault(), element, prefix);
            }
        }

        public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            // The rebuild comes after the handler's change so that the returned element already
            // shows in the cached metas.
            var newElement = CreateLayoutHandler().AddElement(objectPath, template, prefix);
            BuildLayouts();
            return newElement;
        }

        public override IMetaObject AddObject(string containerPath, IMetaObject sourceMeta,
            AddObjectOptions options)
        {
            var handler = CreateLayoutHandler();
            var result = handler.AddObject(containerPath, sourceMeta, options);
            BuildLayouts();
            return result;
        }

        public override void ClearLayout(string objectPath)
        {
            // ClearLayout and RemoveAllElements make the same RemoveAll call and differ only in
            // the third flag (true here, false there).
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
            // Cardinality is changed on the input or output layout object first, and the rebuild
            // then carries the change into the metas.
            ChangeCardinality(objectPath, true);
            BuildLayouts();
        }

        public override void MakeSingleInstance(string objectPath)
        {
            ChangeCardinality(objectPath, false);
            BuildLayouts();
        }

        public override void RemoveElement(string elementPath)
        {
            // The same RemoveMeta call serves elements and objects; the isObject flag tells the
            // handler which kind the path names.
            CreateLayoutHandler().RemoveMeta(elementPath, isObject: false);
            BuildLayouts();
        }

        public override void RemoveObject(string objectPath)
        {
            CreateLayoutHandler().RemoveMeta(objectPath, isObject: true);
            BuildLayouts();
        }

        public string Resource { get; set; }
        public RestMethod RestMethod { get; set; }

        public override IMetaObject InboundMeta
        {
            get
            {
                // Unlike DisplayMeta, this checks only whether the metas have been built, not
                // whether the name still matches.
                if (_DisplayMeta == null)
                {
                    BuildLayouts();
                }

                return _InboundMeta;
            }
        }

        public override IMetaObject OutboundMeta
        {
            get
            {
                if (_DisplayMeta == null)
                {
                    BuildLayouts();
                }

                return _OutboundMeta;
            }
        }

        public RecordLayout Parameters
        {
            // Parameters and Layout stay the same instance because the setter writes both.
            get => _Parameters;
            set
            {
                _Parameters = value;
                Layout = value;
            }
        }

        public void BuildInputLayout(bool forceRebuild = true)
        {
            // When forceRebuild is false, a layout that already has referenced objects or children
            // is kept. A null or empty layout is rebuilt in either case, with "Body" as the root
            // name.
            if (InputLayout != null)
            {
                if (InputLayout.Referenced.Count > 0 || InputLayout.Children.Count > 0)
                {
                    if (!forceRebuild)
                        return;
                }
            }

            var builder = new RestInputLayoutBuilder(this);

            InputLayout = builder.BuildInputLayout("Body");
        }

        public void BuildOutputLayout(bool forceRebuild = true)
        {
            // The rule is the same as in BuildInputLayout: skip only when forceRebuild is false
            // and the existing layout has content.
            if (OutputLayout != null)
            {
                if (OutputLayout.Referenced.Count > 0 || OutputLayout.Children.Count > 0)
                {
                    if (!forceRebuild)
                        return;
                }
            }

            var builder = new REST.REST_Flows.RestOutputLayoutBuilder(this);

            OutputLayout = builder.BuildOutputLayout("Body");
        }

        /// <summary>
        /// XmlIgnore keeps this layout out of XmlSerializer output, so it is not persisted with the
        /// item.
        /// </summary>
        [XmlIgnore]
        public BaseLayout BodyLayout { get; set; }

        public bool DoNotProcessRecordsWithErrors { get; set; }
        public bool ClearIncomingRecordErrors { get; set; }
        public bool DoNotOverwriteDefaultsWithNullValues { get; set; }

        public bool CanChangeCardinality(string objectPath)
        {
            return CreateLayoutHandler().CanChangeCardinality(objectPath);
        }

        protected abstract void BuildLayouts();

        protected virtual RestPublishingLayoutHandler CreateLayoutHandler()
        {
            return new RestPublishingLayoutHandler(this);
        }

        protected void AddToInboundOutboundMeta(IMetaObject meta, string name)
        {
            // SetTransformation feeds both sides, Source only outbound and Destination only
            // inbound; any other template type adds nothing. InitializeMetaObjects must have run
            // first, because the metas are used without a null check.
            switch (TemplateType)
            {
                case FlowActionTemplateType.SetTransformation:
                    _InboundMeta.AddMeta(meta, name);
                    _OutboundMeta.AddMeta(meta, name);
                    break;
                case FlowActionTemplateType.Source:
                    _OutboundMeta.AddMeta(meta, name);
                    break;
                case FlowActionTemplateType.Destination:
                    _InboundMeta.AddMeta(meta, name);
                    break;
            }
        }

        public override MetaUsage GetPathUsage(string objectPath)
        {
            return GetPathUsage(new ObjectPath(objectPath));
        }

        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            MetaUsage usage;
            // The path is not examined; only the template type decides. Source gives Outbound and
            // every other type gives Both.
            switch (TemplateType)
            {
                case FlowActionTemplateType.Source:
                    usage = MetaUsage.Outbound;
                    break;
                case FlowActionTemplateType.SetTransformation:
                    usage = MetaUsage.Both;
                    break;
                default:
                    usage = MetaUsage.Both;
                    break;
            }

            return usage;
        }

        /// <summary>
        /// Public entry point to the protected abstract rebuild.
        /// </summary>
        public void BuildLayout()
        {
            BuildLayouts();
        }

        private void ChangeCardinality(string objectPath, bool makeCollection)
        {
            var handler = CreateLayoutHandler();
            // Reading InboundMeta or OutboundMeta here may itself trigger BuildLayouts when the
            // metas have not been built yet.
            var inMeta = InboundMeta?.GetMetaFromPath(objectPath);
            var outMeta = OutboundMeta?.GetMetaFromPath(objectPath);

            // The input layout is tried first. A path present on both sides changes only in the
            // input layout, and a path found on neither side leaves everything unchanged.
            if (inMeta != null && handler.InInputLayout(objectPath))
            {
                var metaObj = handler.GetFromInputLayout(objectPath);
                ChangeCardinality(metaObj, makeCollection);
                handler.AfterInputLayoutChanged();
            }
            else if (outMeta != null && handler.InOutputLayout(objectPath))
            {
                var metaObj = handler.GetFromOutputLayout(objectPath);
                ChangeCardinality(metaObj, makeCollection);
                handler.AfterOutputLayoutChanged();
            }
        }

        protected MetaObject BuildHeaderParameterMeta(IMetaObject layout)
        {
            var headersmeta = new MetaObject
            {
                Name = "Headers"
            };

            // Only RecordFields located in the header are kept. Elements that are not RecordFields
            // always pass the filter, because the type test fails before the location is checked.
            foreach (IMetaElement element in layout.Elements)
            {
                if (element is RecordField field &&
                    field.ParameterType != RestParameterLocationType.Header)
                    continue;

                // Writable elements keep a RecordField's default value; read-only ones are added
                // without a default.
                if (element.IsWriteable())
                    headersmeta.AddElement(element.Name, element.DataType, (element as RecordField)?.DefaultValue);
                else
                    headersmeta.AddReadOnlyElement(element.Name, element.DataType);
            }

            // Both ports are opened so the headers object can be connected on either side.
            headersmeta.InboundPortVisible = headersmeta.OutboundPortVisible = true;

            return headersmeta;
        }

        protected MetaObject BuildParameterMeta(IMetaObject layout, string name, bool includeHeaders)
        {
            var parammeta = new MetaObject
            {
                Name = name
            };

            foreach (IMetaElement element in layout.Elements)
            {
                // This is the mirror of the header filter: header fields are dropped unless
                // includeHeaders is true, and other elements are always kept.
                if (element is RecordField field && !includeHeaders &&
                    field.ParameterType == RestParameterLocationType.Header)
                    continue;

                if (element.IsWriteable())
                    parammeta.AddElement(element.Name, element.DataType, (element as RecordField)?.DefaultValue);
                else
                    parammeta.AddReadOnlyElement(element.Name, element.DataType);
            }

            parammeta.InboundPortVisible = parammeta.OutboundPortVisible = true;

            return parammeta;
        }

        protected void InitializeMetaObjects()
        {
            // Empty metas named after the current Name; this name is what the DisplayMeta getter
            // compares against.
            _DisplayMeta = new MetaObject(Name);
            _InboundMeta = new MetaObject(Name);
            _OutboundMeta = new MetaObject(Name);
        }

        protected void ResetRoot(BaseLayout layout)
        {
            // Only the contents of the "root" object are cleared, and the object stays in the
            // layout. A layout with no "root" is left unchanged.
            var rootIndex = layout.GetReferencedIndex("root");
            if (rootIndex == -1) return;
            var metaObj = layout.GetReferencedAt(rootIndex);

            metaObj.Referenced.Clear();
            metaObj.Elements.Clear();
            metaObj.Children.Clear();
        }
    }
}
