/*
 * Describes a dataflow item that either parses a text field into records (Parse) or builds text
 * from records (Build). It derives the metadata other items see from two layouts: InputLayout,
 * which starts with a single string field named Text, and the inherited Layout, which holds the
 * parsed structure. BuildMetasIfNecessary builds the inbound, display and outbound metas lazily
 * and caches them in private fields. Every edit that adds, removes or renames elements calls
 * ResetMetas, so the next property read rebuilds them. GetLayout routes element edits to
 * InputLayout or Layout, and its choice depends on TextOperationType.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
    public abstract class DataflowItemDataParserBase : DataflowItemDataWithLayout, ISupportsScope, IProvidesScopeInboundPath, IDeterminesProcessorType
    {
        public bool IsCaseSensitive { get; set; } = true;

        /// <summary>
        /// Replaces the field-initialized InputLayout with one holding only the Text string field;
        /// field initializers run before this body, so this assignment wins.
        /// </summary>
        protected DataflowItemDataParserBase()
        {
            InputLayout = new();
            InputLayout.Fields.Add(new RecordField() { Name = "Text", DataType = DataType.String });
        }

        [XmlElement("InputLayout")]
        public RecordLayout InputLayout = new();

        [Parameterize(19)]
        public string RootNode = "Root";

        /// <summary>
        /// Subclasses override this to switch to Build; the value drives meta building, path
        /// routing, path usage and output counts below.
        /// </summary>
        public virtual TextOperationType TextOperationType => TextOperationType.Parse;

        /// <summary>
        /// Reading this renames Layout to "Output" under Parse or "Input" under Build before
        /// returning its meta, so every read has that side effect on Layout.
        /// </summary>
        protected virtual IMetaObject ParsedMeta
        {
            get
            {
                var operationName = TextOperationType == TextOperationType.Parse ? "Output" : "Input";
                Layout.Name = operationName;
                return Layout.Meta;
            }
        }

        public virtual bool ShowErrorCollection { get; set; } = false;

        /// <summary>
        /// Under Build all three meta properties return one shared object; under Parse inbound
        /// holds only input fields, while outbound and display are separate instances that also
        /// carry the parsed meta.
        /// </summary>
        public override IMetaObject InboundMeta
        {
            get
            {
                BuildMetasIfNecessary();
                return _InboundMeta;
            }
        }
        public override IMetaObject DisplayMeta
        {
            get
            {
                BuildMetasIfNecessary();
                return _DisplayMeta;
            }
        }
        public override IMetaObject OutboundMeta
        {
            get
            {
                BuildMetasIfNecessary();
                return _OutboundMeta;
            }
        }

        public virtual bool IsMultipleRecords { get; set; }

        public BuildOperationType BuildOperationType { get; set; }

        /// <summary>
        /// Falls back to "Output" when ParsedMeta is null.
        /// </summary>
        public string ParsedMetaName => ParsedMeta?.Name ?? "Output";

        /// <summary>
        /// Build: a single processor only with BuildOneRecordPerOutput; Parse: a single processor
        /// unless IsMultipleRecords is set.
        /// </summary>
        public virtual bool IsSingleProcessor
        {
            get
            {
                return TextOperationType == TextOperationType.Build ?
                    BuildOperationType == BuildOperationType.BuildOneRecordPerOutput : !IsMultipleRecords;
            }
        }
        private WrapperMetaObject _DisplayMeta, _InboundMeta, _OutboundMeta;

        /// <summary>
        /// Build gives the item name; Parse joins the item name to the display meta's first
        /// referenced object, e.g. "Parser1.Output", or gives null when nothing or null is
        /// referenced there.
        /// </summary>
        public string ScopeInboundPath => TextOperationType == TextOperationType.Build ?
            Name : DisplayMeta.Referenced.Count == 0 || DisplayMeta.GetReferencedAt(0) == null ? null :
            $"{Name}.{DisplayMeta.GetReferencedAt(0).Name}";

        /// <summary>
        /// Build: any number per anchor; Parse: at most one per source record, or any number with
        /// IsMultipleRecords.
        /// </summary>
        public ScopedTransformationOutputCount OutputCount =>
            TextOperationType == TextOperationType.Build ? ScopedTransformationOutputCount.ZeroOrMorePerAnchor :
            !IsMultipleRecords ? ScopedTransformationOutputCount.ZeroOrOnePerSource : ScopedTransformationOutputCount.ZeroOrMorePerSource;


        /// <summary>
        /// The cached metas carry the item name as their root name, so a rename drops them;
        /// InputLayout is kept named after the item.
        /// </summary>
        protected override void OnRenamed(string oldName, string newName)
        {
            ResetMetas();
            InputLayout.Name = newName;
        }

        /// <summary>
        /// Clearing _InboundMeta is what forces a rebuild, since both build methods return early
        /// while it is set.
        /// </summary>
        private void ResetMetas() => _InboundMeta = _OutboundMeta = _DisplayMeta = null;

        /// <summary>
        /// Allows the item root (one node) or a direct child other than Text or Stream; under Parse
        /// any path whose second node is the parsed meta is refused, so the parsed structure is not
        /// edited here.
        /// </summary>
        public override bool CanAddElement(string objectPath)
        {
            var path = new ObjectPath(objectPath);
            path.Validate(DisplayMeta);
            if (TextOperationType == TextOperationType.Parse)
            {
                if (path.Nodes.Count > 1 && path.Nodes[1].Name == ParsedMetaName)
                    return false;
                return path.Nodes.Count == 1 || path.Nodes.Count == 2 && path[1].Name != "Text" && path[1].Name != "Stream";
            }
            return path.Nodes.Count == 1 || path.Nodes.Count == 2 && path[1].Name != "Text" && path[1].Name != "Stream";
        }

        /// <summary>
        /// Returns null and changes nothing when the path maps to neither layout; otherwise adds to
        /// the chosen layout and drops the cached metas.
        /// </summary>
        public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            var path = GetPathLayout(objectPath);
            if (path == null)
                return null;
            var result = AddElement(path, template, prefix);
            ResetMetas();
            return result;
        }

        private BaseLayout GetPathLayout(string objectPath)
        {
            var path = new ObjectPath(objectPath);
            path.Validate(DisplayMeta);
            return GetLayout(path);
        }

        /// <summary>
        /// A path rooted at "Document" has an extra leading node, so prefix indexes the node after
        /// the item name. Under Parse, "Parser1" or an element path "Parser1.X" routes to
        /// InputLayout, and "Parser1.Output.X" with ParsedMetaName "Output" routes to Layout; under
        /// Build only parsed-meta paths route anywhere.
        /// </summary>
        private BaseLayout GetLayout(ObjectPath path)
        {
            var prefix = path.Nodes[0].Name == "Document" ? 2 : 1;
            if (TextOperationType == TextOperationType.Parse)
            {
                // if this is a direct child of the parsed node, it's an input 
                if (path.Nodes.Count == prefix || (path.Nodes.Count == prefix + 1 && path.IsElement))
                    return InputLayout;
                // if this is a node or an element of a node with the same name as the parsed node, it's an output
                if (path.Nodes.Count > prefix && path.Nodes[prefix].Name == ParsedMetaName)
                    return Layout;
            }
            else
            {
                if (path.Nodes.Count > prefix && path.Nodes[prefix].Name == ParsedMetaName)
                    return Layout;
            }
            return null;
        }

        /// <summary>
        /// Resolves the target layout once from endPath and copies each element of sourceMeta into
        /// it; a null layout makes this a no-op.
        /// </summary>
        public override void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null)
        {
            var path = GetLayout(endPath);
            if (path == null)
                return;
            foreach (var child in sourceMeta.Elements)
                AddElement(path, child, prefix);
            ResetMetas();
        }

        /// <summary>
        /// The Text element is never removed, so the processor's input field survives; the metas
        /// are reset even when nothing was removed.
        /// </summary>
        public override void RemoveElement(string elementPath)
        {
            var path = new ObjectPath(elementPath);
            path.Validate(DisplayMeta);
            var layout = GetPathLayout(elementPath);
            if (layout == null)
                return;

            if (path.MetaElement.Name != "Text")
                RemoveElement(layout, elementPath);
            ResetMetas();
        }
        /// <summary>
        /// Adds warnings, not errors: one for an empty InputLayout, and under Parse one when
        /// ParsedMeta is null.
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);
            if (InputLayout.Fields.Count == 0)
                verifier.AddMessage(name, Localization.Localizable.Messages.LayoutDoesNotHaveAnyElements.Text, MessageType.Warning);

            if (TextOperationType == TextOperationType.Parse && ParsedMeta == null)
                verifier.AddMessage(name, Localization.Localizable.Messages.ParsedLayoutIsNotDefined.Text, MessageType.Warning);
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift indexes still to be visited; every field
        /// except Text is removed.
        /// </summary>
        public override void RemoveAllElements(string objectPath)
        {
            var path = GetPathLayout(objectPath);
            if (path == null)
                return;
            for (var i = path.Fields.Count - 1; i >= 0; i--)
                if (path.Fields[i].Name != "Text")
                    path.Fields.RemoveAt(i);
            ResetMetas();
        }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);
            ResetMetas();
        }

        /// <summary>
        /// A single wrapper named after the item serves as all three metas: it references the
        /// parsed meta if present, gets the build output elements, and optionally an Errors
        /// collection.
        /// </summary>
        private void BuildMetasForBuildOperation()
        {
            if (_InboundMeta != null)
                return;
            var meta = _InboundMeta = _DisplayMeta = _OutboundMeta = new WrapperMetaObject { Name = Name };
            if (ParsedMeta != null)
                meta.Referenced.Add(ParsedMeta);
            AddBuildOutputElements(meta);
            if (ShowErrorCollection)
                AddErrorCollection(meta);
        }

        protected virtual void AddErrorCollection(WrapperMetaObject outbound)
        {
            outbound.Referenced.Add(new MessagesMetaObject2("Errors"));
        }

        /// <summary>
        /// Gives the build meta a Text string element; a subclass can override this to add others.
        /// </summary>
        protected virtual void AddBuildOutputElements(WrapperMetaObject outbound)
        {
            outbound.AddElement("Text", DataType.String);
        }

        /// <summary>
        /// Dispatches on TextOperationType; each branch does nothing when the metas are already
        /// built.
        /// </summary>
        public void BuildMetasIfNecessary()
        {
            if (TextOperationType == TextOperationType.Parse)
                BuildMetasForParseOperation2();
            else
                BuildMetasForBuildOperation();
        }

        /// <summary>
        /// Outbound and display come from separate CreateOutboundMeta calls, so they are distinct
        /// objects of the same shape.
        /// </summary>
        private void BuildMetasForParseOperation2()
        {
            if (_InboundMeta != null)
                return;
            _InboundMeta = CreateBaseMeta();
            _OutboundMeta = CreateOutboundMeta();
            _DisplayMeta = CreateOutboundMeta();
        }

        /// <summary>
        /// Starts from the input fields and adds a copy of the parsed meta named ParsedMetaName: as
        /// a child collection with IsMultipleRecords, so each parsed record becomes a child entry,
        /// otherwise as one referenced object.
        /// </summary>
        private WrapperMetaObject CreateOutboundMeta()
        {
            var meta = CreateBaseMeta();
            if (ParsedMeta != null)
            {
                var parsed = MetaObjectBuilder.Build(ParsedMeta, ParsedMetaName, true);
                if (IsMultipleRecords)
                    meta.Children.Add(parsed);
                else
                    meta.Referenced.Add(parsed);
            }

            if (ShowErrorCollection)
                AddErrorCollection(meta);
            return meta;
        }

        /// <summary>
        /// Copies each InputLayout element as a readable and writable MetaElement, so the input
        /// fields lead every meta built from here.
        /// </summary>
        private WrapperMetaObject CreateBaseMeta()
        {
            var meta = new WrapperMetaObject(Name);
            foreach (var element in InputLayout.Meta.Elements.Cast<IMetaElement>().Select(element => new MetaElement(element) { CanRead = true, CanWrite = true }))
                meta.Elements.Add(element);
            return meta;
        }

        /// <summary>
        /// Under Parse the item's own root is outbound only and nested parts are both; under Build
        /// the root is both and the rest outbound only.
        /// </summary>
        public override MetaUsage GetPathUsage(ObjectPath path)
        {
            if (TextOperationType == TextOperationType.Parse)
            {
                if (path.Meta.Name == Name)
                    return MetaUsage.Outbound;
                return MetaUsage.Both;
            }
            if (path.Meta.Name == Name)
                return MetaUsage.Both;
            return MetaUsage.Outbound;
        }
    }
}
