/*
 * Abstract base for dataflow item data whose metadata is a BaseLayout tree of fields, referenced
 * objects and child collections. Inbound, outbound and display meta all come from ProcessedMeta.
 * That is the layout's own meta, or a cached transformed copy when the item supports an inbound
 * transform; the cache is cleared on rename and on ActionModified. Editing members find their
 * target through GetLayout, which resolves a dotted object path only when tree layouts are
 * supported, and then add, remove or reshape members of that layout. Field expressions are exposed
 * for rewriting and are run by interpreters that declare the item under its Name, while Verify
 * checks the layout and pushdown limits.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.Transfer.UiSupport;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ExpressionEvaluatorTarget = Selmerel.Core.IDataObject;

namespace Selmerel.Transfer.Dataflow
{
        /// <summary>
        /// The debugger shows DataFlowItemDataWithLayoutDebugView in place of this object, which
        /// lists the layout and its fields directly.
        /// </summary>
        [DebuggerTypeProxy(typeof(DataFlowItemDataWithLayoutDebugView))]
    public abstract class DataflowItemDataWithLayout : DataflowItemDataWithDualMeta,
        ICanAddElement, IHasLayout, ISupportsFieldEditor,
        IRefreshesLayout, ISupportsBuildingLayouts
    {
        /// <summary>
        /// Source objects currently being expanded by a recursive AddObject. Each is removed once
        /// its own expansion is finished, so only ancestors on the current branch are held.
        /// </summary>
        private readonly Dictionary<IMetaObject, IMetaObject> _VisitedBefore
            = new Dictionary<IMetaObject, IMetaObject>();

        /// <summary>
        /// Backing store for Layout; assigning through the property also runs LayoutChanging, name
        /// syncing and the LayoutChanged event.
        /// </summary>
        private BaseLayout _Layout;
        /// <summary>
        /// Lazily built transformed meta, used only when an inbound transform exists;
        /// ActionModified and OnRenamed set it back to null so the next read rebuilds it.
        /// </summary>
        private IMetaObject _ProcessedMeta;

        public virtual bool ISupportUniqueHeaders { get; set; } = true;
        /// <summary>
        /// Record type handed to LayoutConverter whenever a new field or layout is created here;
        /// subclasses override it to change what kind of members they build.
        /// </summary>
        protected virtual RecordType RecordType => RecordType.Record;

        [XmlIgnore]
        public override IMetaObject InboundMeta => ProcessedMeta;

        [XmlIgnore]
        public override IMetaObject OutboundMeta => ProcessedMeta;

        [XmlIgnore]
        public override IMetaObject DisplayMeta => ProcessedMeta;

        /// <summary>
        /// Without an inbound transform the raw layout meta is returned on every read, so a null
        /// Layout gives null meta; with one, the transformer runs once and its result is reused
        /// until the cache is cleared.
        /// </summary>
        protected virtual IMetaObject ProcessedMeta
        {
            get
            {
                var inMeta = Layout;
                // The 'as' cast yields null for items that do not implement
                // ISupportsInboundMetaTransform, which sends them down the untransformed path.
                var a = (this as ISupportsInboundMetaTransform)?.InboundTransform;
                if (a == null)
                    return inMeta?.Meta;

                _ProcessedMeta ??= new MetaObjectTransformer(this as ISupportsInboundMetaTransform).TransformToDisplay();
                return _ProcessedMeta;
            }
        }

        /// <summary>
        /// Passed to verifiable.Verify so subclasses can change the context in which their layout
        /// is checked.
        /// </summary>
        protected virtual ContextType VerificationContextType => ContextType.PrimaryLayout;

        /// <summary>
        /// Only fields with a non-blank Expression are listed; each setter writes back into its
        /// field, so callers can rewrite expressions in place. With no Layout the sequence is empty
        /// rather than null.
        /// </summary>
        public virtual IEnumerable<ExpressionWithSetter> Expressions
            => Layout?.Fields
                .Cast<BaseField>()
                .Where(item => !string.IsNullOrWhiteSpace(item.Expression))
                .Select(item => new ExpressionWithSetter(item.Expression, value => item.Expression = value))
               ?? Array.Empty<ExpressionWithSetter>();

        /// <summary>
        /// Set to true by RemoveAllElements; nothing in this class clears it.
        /// </summary>
        protected bool IsMetaDirty { get; set; }

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);
            // Runs after the base handling so the transformed meta is recomputed from the modified
            // action.
            _ProcessedMeta = null;
        }

        public event EventHandler LayoutChanged;

        public override string Name
        {
            get => base.Name;

            // Sets the layout's name before the item's, so both names stay in step.
            set
            {
                // The name of the item data is sometimes set before the Layout is set so this is needed.
                if (Layout != null)
                {
                    this.Layout.Name = value;
                }
                
                base.Name = value;
            }
        }

        public BaseLayout Layout
        {
            get => this._Layout;
            set
            {
                // Runs before the field changes, so an override still sees the old layout through
                // Layout and the new one as its argument.
                this.LayoutChanging(value);
                this._Layout = value;

                // Can be null when we are just contructing child items first
                // and the base layout is not yet created.
                if (value != null)
                {
                    // since the base layout has just been created the name will be Undefined
                    // We should restore the name
                    if (!string.IsNullOrEmpty(this.Name))
                        this._Layout.Name = this.Name;
                }
                // Raised on every assignment, including null or the same layout again.
                this.LayoutChanged?.Invoke(this, new EventArgs());
            }
        }

        protected virtual void LayoutChanging(BaseLayout newLayout)
        {
        }

        public virtual int PreviewReferencedIndex => 0;

        /// <summary>
        /// Upper bound on records sampled when guessing data types: a fixed 1000000 when
        /// ScanEntireFile is on, otherwise the user's RecordsToScanForImport.
        /// </summary>
        protected int NumberOfRecordsToScanForDataTypes
        {
            get
            {
                if (UserOptions.Instance.ScanEntireFile)
                {
                    return 1000000;
                }
                return UserOptions.Instance.RecordsToScanForImport;
            }
        }

        /// <summary>
        /// Flat items ignore objectPath and always return the root layout. Tree items validate the
        /// path against the root and cast the resolved meta to BaseLayout, so the path has to end
        /// on an object, not a field.
        /// </summary>
        public virtual BaseLayout GetLayout(string objectPath)
        {
            if (this.SupportsTreeLayout)
            {
                var path = new ObjectPath(objectPath);
                path.Validate(this.Layout);
                return (BaseLayout)path.Meta;
            }

            return this.Layout;
        }

        /// <summary>
        /// Only an "Input" node at node index 1 is dropped, and only when the path has more than
        /// one node; the shortened path is then resolved against the root layout as in GetLayout.
        /// </summary>
        protected BaseLayout GetLayoutWithExtraIONodes(string objectPath)
        {
            // Expression transform sometimes supplies object path with 'Input' and 'Output' nodes.
            // So we need to remove them before using the object path
            string strippedPath =
                (objectPath.GetNodeCount('.') > 1) && (objectPath.GetNode(1, '.') == "Input")
                    ? objectPath.RemoveNode(1, '.')
                    : objectPath;

            var path = new ObjectPath(strippedPath);
            path.Validate(this.Layout);
            return (BaseLayout)path.Meta;
        }

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;


        /// <summary>
        /// Renames the layout with the item and drops the cached transformed meta, which was built
        /// under the old name.
        /// </summary>
        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            if (this.Layout != null)
            {
                this.Layout.Name = newName;
            }

            this._ProcessedMeta = null;
        }

        /// <summary>
        /// Design-time interpreter that declares the item Name bound to the layout's meta (null
        /// when there is no layout); rename, prefix mapping and verification use it to parse
        /// expressions.
        /// </summary>
        protected override NetInterpreter CreateInterpreter()
        {
            var runtime = new NetInterpreter(false);
            runtime.Declare(Name, Layout?.Meta, true);
            return runtime;
        }

        /// <summary>
        /// A null context is allowed; the interpreter is then returned without any flow context
        /// applied.
        /// </summary>
        public RuntimeInterpreter CreateRuntimeInterpreter(IFlowRuntimeContext context, IDataObject obj)
        {
            var runtimeInterpreter = CreateRuntimeInterpreter(obj);

            if (context != null)
            {
                context.SetContext(runtimeInterpreter);
            }

            return runtimeInterpreter;
        }

        /// <summary>
        /// Binds the actual data object to the item Name, so expressions that reference the item
        /// read this record.
        /// </summary>
        protected virtual RuntimeInterpreter CreateRuntimeInterpreter(IDataObject obj)
        {
            var runtime = new RuntimeInterpreter();
            runtime.Declare(Name, obj, true);
            return runtime;
        }

        /// <summary>
        /// Blank input comes back unchanged without building an interpreter, and any exception
        /// while parsing or renaming also returns the original text, so the caller never sees a
        /// failure.
        /// </summary>
        public string RenameExpressionPaths(string expression, string oldName, string newName)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(expression))
                {
                    var runtime = this.CreateInterpreter();
                    // The first declared context is switched to the old name before renaming so
                    // that references under the old name resolve.
                    runtime.Context[0].ObjectName = oldName;
                    return runtime.Rename(expression, oldName, newName);
                }

                return expression;
            }
            catch (Exception)
            {
                return expression;
            }
        }

        /// <summary>
        /// Same guard as RenameExpressionPaths: blank input, or any exception, returns the
        /// expression as it was.
        /// </summary>
        public string MapPathToPrefix(string expression, string startNode, Dictionary<string, string> prefixMap)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(expression))
                {
                    var runtime = this.CreateInterpreter();
                    return runtime.MapPathToPrefix(expression, startNode, prefixMap);
                }

                return expression;
            }
            catch (Exception)
            {
                return expression;
            }
        }


        /// <summary>
        /// Language errors are rethrown as TransferException tagged with this item's Name; every
        /// other exception passes through unchanged.
        /// </summary>
        internal virtual object RunExpression(ExpressionTransformation expr, ExpressionEvaluatorTarget obj)
        {
            var runtime = CreateRuntimeInterpreter(obj);

            try
            {
                return expr.Run(runtime);
            }
            catch (LangException ex)
            {
                throw new TransferException(ex.Message, ex, Name);
            }
        }

        protected virtual void VerifyLayout(FlowDocumentVerifier verifier)
        {
            this.Verify(verifier, this.Layout);
        }

        /// <summary>
        /// Builds a verification context over the root layout with a fresh design-time interpreter,
        /// checks the given verifiable at level 0, then reports all errors and then all warnings
        /// under the item Name.
        /// </summary>
        protected override void Verify(FlowDocumentVerifier verifier, IVerifiable verifiable)
        {
            var context = new LayoutVerificationContext(Layout)
            {
                Interpreter = CreateInterpreter(new DesignerContext { DocumentContext = verifier.DocumentContext }),
                ItemData = this,
                DocumentContext = new DesignerContext { DocumentContext = verifier.DocumentContext }.DocumentContext
            };

            verifiable.Verify(context, 0, VerificationContextType);

            verifier.AddMessages(Name, context.Errors);
            verifier.AddMessages(Name, context.Warnings);
        }

        /// <summary>
        /// Runs only in pushdown mode, and only when the verifier is a DataflowVerifier that
        /// reports this action as a set processor. An action marked DoNotPushdown gets a single
        /// warning and nothing more. Otherwise one warning lists every field that has an
        /// expression; for fields A (with expression), B (without) and C (with), it names A and C.
        /// </summary>
        private void VerifyPushdownExpressionSupport(string name, FlowDocumentVerifier verifier)
        {
            if (!verifier.IsPushdown || (verifier as DataflowVerifier)?.IsSetProcessor(name) != true)
                return;

            if (verifier.Document.Actions[name].DoNotPushdown)
            {
                verifier.AddWarning(name, string.Format(Strings.ActionP0IsMarkedAsDoNotPushdown, name));
                return;
            }

            var fieldsWithExpressions = Layout.Fields.Cast<BaseField>().Where(item =>
             !string.IsNullOrWhiteSpace(item.Expression)).Select(item => item.Name).ToArray();

            if (fieldsWithExpressions.Length > 0)
            {
                verifier.AddWarning(name, string.Format(Messages.FieldsP0ContainExpressions_ForPushdownModeExpressionsAreOnlySupportedInExpressionTransformation.Text,
                        fieldsWithExpressions.ToDelimitedString()));
            }
        }

        /// <summary>
        /// Base checks always run; without a layout the layout-specific checks are skipped, and the
        /// pushdown warnings are added before the layout's own messages.
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            if (Layout == null)
                return;

            VerifyPushdownExpressionSupport(name, verifier);
            VerifyLayout(verifier);
        }

        /// <summary>
        /// When CreateField returns null nothing is added and null is returned. The prefix is
        /// prepended before the name is made unique within the layout, so "Id" with prefix "src_"
        /// becomes "src_Id" or a unique variant of it. An empty header is set to the final name.
        /// </summary>
        protected virtual IMetaElement AddElement(BaseLayout layout, IMetaElement template, string prefix = null)
        {
            var field = this.CreateField(template);

            if (field == null)
                return null;

            var name = (prefix == null ? field.Name : prefix + field.Name);

            field.Name = layout.GetUniqueName(name);

            if (string.IsNullOrEmpty(field.Header))
            {
                field.Header = field.Name;
            }
            layout.Fields.Add(field);
            return field;
        }

        protected virtual BaseField CreateField(IMetaElement template)
            => LayoutConverter.CreateField(template, this.RecordType, true);

        /// <summary>
        /// Elements that implement IMetaElementWithReadWrite are skipped when CanRead is false;
        /// every other element is copied.
        /// </summary>
        private void AddElements(IMetaObject sourceMeta, BaseLayout layout, string prefix = null)
        {
            foreach (var element in sourceMeta.Elements.Cast<IMetaElement>()
                .Where(element => !(element is IMetaElementWithReadWrite ee) || ee.CanRead))
            {
                this.AddElement(layout, element, prefix);
            }
        }

        /// <summary>
        /// Matches by the last node's name only; a name not in the layout is ignored.
        /// </summary>
        protected void RemoveElement(BaseLayout layout, string elementPath)
        {
            var path = new ObjectPath(elementPath);
            var index = layout.Fields.IndexOf(path.LastNode.Name);

            if (index >= 0)
                layout.Fields.RemoveAt(index);
        }

        public virtual void RemoveObject(string objectPath) => RemoveObject(this.Layout, objectPath);

        /// <summary>
        /// A path with no parent (the root itself) is ignored. The last node is removed from the
        /// parent's Children when it is a collection and from Referenced otherwise.
        /// </summary>
        protected void RemoveObject(BaseLayout layout, string objectPath)
        {
            var path = new ObjectPath(objectPath);
            path.Validate(layout);

            var containerPath = path.GetParentPath();
            if (containerPath == null)
                return;

            var containterLayout = GetLayout(containerPath.ToString());
            if (path.IsChild)
                containterLayout.Children.RemoveAt(containterLayout.GetChildIndex(path.LastNode.Name));
            else
                containterLayout.Referenced.RemoveAt(containterLayout.GetReferencedIndex(path.LastNode.Name));
        }

        public virtual IMetaObject AddObject(string containerPath, IMetaObject sourceMeta, AddObjectOptions options)
        {
            var container = GetLayout(containerPath);
            return this.AddObject(sourceMeta, container, options);
        }

        /// <summary>
        /// Name precedence is NewName, then NamePrefix plus the source name, then the source name
        /// alone; prefix "In_" with source "Customer" gives "In_Customer", made unique within the
        /// container. The new layout gets the source's readable elements before the recursion
        /// check, so even a non-recursive or repeated object keeps its own fields.
        /// </summary>
        private IMetaObject AddObject(IMetaObject sourceMeta, BaseLayout layout, AddObjectOptions options)
        {
            var newLayout = LayoutConverter.CreateLayout(this.RecordType);

            var name = string.IsNullOrWhiteSpace(options.NewName)
                ? options.NamePrefix == null
                    ? sourceMeta.Name
                    : options.NamePrefix + sourceMeta.Name
                : options.NewName;

            newLayout.Name = layout.GetUniqueName(name);
            this.AddElements(sourceMeta, newLayout);

            if (options.IsCollection)
                layout.Children.Add(newLayout);
            else
                layout.Referenced.Add(newLayout);

            // A source object already being expanded by an ancestor is added as a shell without
            // members. This stops self-referencing metadata from recursing forever.
            if (!options.IsRecursive || this.HasAncestorOfSameType(sourceMeta))
                return newLayout;

            this.RememberType(sourceMeta);
            
            try
            {
                // Nested objects are added with no prefix or new name: source children become
                // collections and source referenced objects become single instances, and both
                // recurse.
                foreach (IMetaObject child in sourceMeta.Children)
                    this.AddObject(child, newLayout, new AddObjectOptions { IsRecursive = true, IsCollection = true });

                foreach (IMetaObject child in sourceMeta.Referenced)
                    this.AddObject(child, newLayout, new AddObjectOptions { IsCollection = false, IsRecursive = true, NamePrefix = null });
            }
            finally
            {
                // Removal in finally keeps the visited set limited to the current branch even when
                // a nested add throws, so the same source reached again along a sibling branch is
                // expanded in full.
                this._VisitedBefore.Remove(sourceMeta);
            }

            return newLayout;
        }

        private void RememberType(IMetaObject sourceMeta)
        {
            // Dictionary.Add throws on a duplicate key; the HasAncestorOfSameType check before it
            // keeps that from happening.
            this._VisitedBefore.Add(sourceMeta, sourceMeta);
        }

        bool HasAncestorOfSameType(IMetaObject sourceMeta)
        {
            return this._VisitedBefore.ContainsKey(sourceMeta);
        }

        public virtual void MakeSingleInstance(string objectPath)
        {
            ChangeCardinality(objectPath, false);
        }

        public virtual void MakeCollection(string objectPath)
        {
            ChangeCardinality(objectPath, true);
        }

        /// <summary>
        /// A path that resolves to no layout, or to the root (no parent), leaves everything
        /// unchanged.
        /// </summary>
        private void ChangeCardinality(string objectPath, bool makeCollection)
        {
            BaseLayout layout = GetLayout(objectPath);
            if (layout?.Parent == null)
                return;

            ChangeCardinality(layout, makeCollection);
        }

        /// <summary>
        /// Moves the object between the parent's Referenced and Children lists according to its
        /// current member type; an object already in the requested form, or of any other member
        /// type, is left where it is.
        /// </summary>
        protected void ChangeCardinality(IMetaObject layout, bool makeCollection)
        {
            var parent = layout.Parent;
            var memberType = parent.GetMemberType(layout.Name);

            if (makeCollection && memberType == MemberType.Complex)
            {
                parent.Referenced.Remove(layout);
                parent.Children.Add(layout);
            }
            else if (!makeCollection && memberType == MemberType.ComplexArray)
            {
                parent.Children.Remove(layout);
                parent.Referenced.Add(layout);
            }
        }

        /// <summary>
        /// The container path is not consulted; the answer depends only on the item type and tree
        /// support.
        /// </summary>
        public virtual bool CanAddObject(string containerPath)
        {
            return this is ICanAddMember && this.SupportsTreeLayout;
        }

        public virtual bool CanAddElement(string objectPath) => false;

        public virtual IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            var layout = this.GetLayout(objectPath);
            return this.AddElement(layout, template, prefix);
        }

        /// <summary>
        /// The path is turned into a string with ToStringWithoutDefault before being resolved to
        /// the target layout.
        /// </summary>
        public virtual void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null)
        {
            var layout = GetLayout(endPath.ToStringWithoutDefault());
            this.AddElements(sourceMeta, layout, prefix);
        }

        public virtual void RemoveElement(string elementPath)
        {
            var layout = this.GetLayout(elementPath);
            this.RemoveElement(layout, elementPath);
        }

        /// <summary>
        /// Removes fields, child collections and referenced objects but keeps the layout itself and
        /// its name.
        /// </summary>
        public virtual void ClearLayout(string objectPath)
        {
            var layout = this.GetLayout(objectPath);

            layout.ClearFields();
            layout.Children.Clear();
            layout.Referenced.Clear();
        }

        /// <summary>
        /// Drops one node from the dotted path and validates the result against the root layout, so
        /// the returned path already carries its resolved meta.
        /// </summary>
        protected ObjectPath RemoveNode(string objectPath, int nodeIndex)
        {
            var shortendPath = objectPath.RemoveNode(nodeIndex, '.');
            var path = new ObjectPath(shortendPath);

            path.Validate(this.Layout);
            return path;
        }

        /// <summary>
        /// Removes fields from the end toward the front and flags the metadata as dirty; child and
        /// referenced objects are not touched.
        /// </summary>
        public virtual void RemoveAllElements(string objectPath)
        {
            var layout = GetLayout(objectPath);

            for (int i = layout.Fields.Count - 1; i >= 0; i--)
            {
                layout.Fields.RemoveAt(i);
            }

            this.IsMetaDirty = true;
        }

        /// <summary>
        /// Regression is offered only when QA, debug or instrumentation mode is on; a new array is
        /// built on each read.
        /// </summary>
        public virtual FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
                    return new[]
                    {
                        FieldPropertyTypes.Name,
                        FieldPropertyTypes.DataType,
                        FieldPropertyTypes.Description,
                        FieldPropertyTypes.Regression
                    };

                return new[] { FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.Description };
            }
        }

        public virtual bool RefreshEnabled => true;

        public virtual IReadOnlyList<DataType> SupportedDataTypes => DataType.Unknown.GetLayoutEditorDataTypes();

        public virtual LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.None;

        /// <summary>
        /// No-op by default; items that can build a layout override it together with
        /// SupportedLayoutBuildingModes.
        /// </summary>
        public virtual void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
        }

        /// <summary>
        /// Calls the synchronous BuildLayout directly, so the returned task is already complete
        /// once it returns.
        /// </summary>
        public virtual async Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            BuildLayout(context, mode);
        }

        public virtual bool IsDestination => true;

        /// <summary>
        /// Refresh is a rebuild in Default mode, so it does nothing unless BuildLayout is
        /// overridden.
        /// </summary>
        public virtual void RefreshItemDataLayout(IFlowContext context)
        {
            this.BuildLayout(context, LayoutBuildingModes.Default);
        }

        public virtual bool RefreshDependent() => false;
    }

    public class DataFlowItemDataWithLayoutDebugView : DataflowItemdataWithDualMetaDebugView
    {
        /// <summary>
        /// Hidden so the debugger shows the layout and field lists instead of the whole item.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] // Intentionally, could be misleading
        public readonly DataflowItemDataWithLayout ItemData;

        public DataFlowItemDataWithLayoutDebugView(DataflowItemDataWithLayout itemData) : base(itemData)
        {
            ItemData = itemData;
        }

        /// <summary>
        /// Copied to an array so the debugger shows a fixed list of the layout's fields.
        /// </summary>
        public IEnumerable<BaseField> Fields => ItemData.Layout.Fields.Cast<BaseField>().ToArray();

        public ILayout Layout => ItemData.Layout;
    }

}
