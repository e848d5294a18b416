/*
 * Builds an outbound copy of a data object tree shaped by a display meta, applying per-path node
 * transforms as it recurses. Construction takes the start path, raw meta and transform set from
 * either an inbound or an outbound transform source. OnInitialize must run before any transform,
 * so that the shared expression processor exists and each node transform has its compiled filter,
 * sort comparer and route expressions. TransformOutbound walks elements, referenced objects and
 * child collections, keyed by dotted paths such as "Order.Lines". It passes each child collection
 * to Hide, Flatten, Route, RouteMultiple or Merge handling, or to a plain recursive copy.
 */
using System.Collections;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// DataObjectTransformer is a processor used to transforms a set of data objects and meta from one folder into another.  
    /// For example, the input might be the hierarchical structure of an XML file, and the output might
    /// be the flattened name value pairs of a relational database.
    /// </summary>
    public class DataObjectTransformer : ProcessorBase
    {
        /// <summary>
        /// ActionTransform
        /// </summary>
        private readonly ActionMetaTransform ActionTransform;

        /// <summary>
        /// RawMeta
        /// </summary>
        private readonly IMetaObject RawMeta;

        /// <summary>
        /// StartPath
        /// </summary>
        private readonly string StartPath;

        /// <summary>
        /// Expressions
        /// </summary>
        private MetaObjectTransformExpressions Expressions;

        /// <summary>
        /// DataObjectTransformer
        /// </summary>
        /// <param name="startPath"></param>
        /// <param name="rawMeta"></param>
        /// <param name="actionTransform"></param>
        /// <param name="context"></param>
        private DataObjectTransformer(string startPath, IMetaObject rawMeta, ActionMetaTransform actionTransform, IFlowRuntimeContext context)
        {
            // Shared by every overload. The public constructors pick the inbound or outbound path
            // prefix, raw meta and transform from their source and then only add the Name.
            Context = context;
            ActionTransform = actionTransform;
            StartPath = startPath;
            RawMeta = rawMeta;
        }

        /// <summary>
        /// DataObjectTransformer
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="context"></param>
        public DataObjectTransformer(ISupportsInboundMetaTransform transform, IFlowRuntimeContext context) : this(transform.InboundPathPrefix, transform.InboundRawMeta, transform.InboundTransform, context)
        {
            Name = transform.Name;
        }

        /// <summary>
        /// DataObjectTransformer
        /// </summary>
        /// <param name="transform"></param>
        /// <param name="context"></param>
        public DataObjectTransformer(ISupportsOutboundMetaTransform transform, IFlowRuntimeContext context) : this(transform.OutboundPathPrefix, transform.OutboundRawMeta, transform.OutboundTransform, context)
        {
            Name = transform.Name;
        }

        /// <summary>
        /// Transforms
        /// </summary>
        private MetaObjectNodeTransformList Transforms => ActionTransform.Transforms;

        /// <summary>
        /// OnInitialize
        /// </summary>
        protected override void OnInitialize()
        {
            // Expressions must be built and initialized before the node transforms, because
            // InitializeNodeTransform asks it for compile interpreters; ToArray makes the loop
            // iterate a snapshot of the transform list.
            base.OnInitialize();
            Expressions = new MetaObjectTransformExpressions(ActionTransform, RawMeta, flowContext: Context);
            // Errors raised by the expression processor surface as this processor's own unhandled
            // exception event.
            Expressions.UnhandledException += (_, info) => RaiseUnhandledException(info);
            Expressions.Initialize();
            Transforms.ToArray().ForEach(InitializeNodeTransform);
        }

        /// <summary>
        /// CreateRuntimeInterpreter
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private IRuntimeInterpreter CreateRuntimeInterpreter(IDataObject obj)
        {
            // Builds a per-object runtime interpreter from the shared expression processor;
            // filters and route conditions use it at run time.
            return Expressions.BuildRuntimeInterpreter(obj);
        }

        /// <summary>
        /// InitializeNodeTransform
        /// </summary>
        /// <param name="transform"></param>
        private void InitializeNodeTransform(MetaObjectNodeTransform transform)
        {
            // A path that does not resolve against the raw meta leaves the node's filter, comparer
            // and route expressions null. At run time such a node filters nothing, keeps the input
            // order and routes only to a default condition.
            var objectPath = new ObjectPath(transform.Path);
            if (!objectPath.IsValid(RawMeta, RawMeta.Name))
            {
                return;
            }

            // One compile interpreter for the node's meta is shared by its filter and all its
            // route expressions.
            var interpreter = Expressions.BuildCompileInterpreter(objectPath.Meta);

            if (!string.IsNullOrWhiteSpace(transform.FilterExpression))
            {
                transform.FilterExpressionTransformation = new ExpressionTransformation(transform.Path, transform.FilterExpression, Context);
                transform.FilterExpressionTransformation.Initialize(interpreter);
            }

            // The comparer orders items by the sort-key paths resolved against this node, using
            // the per-key descending flags and the node's case sensitivity.
            if (transform.SortKeys.Count > 0)
            {
                transform.Comparer = KeyComparer.Create(transform.SortKeys.GetPaths(objectPath), transform.IsCaseSensitive, transform.SortKeys.GetDescending());
            }

            if (transform.TransformationType is MetaObjectTransformType.Route or MetaObjectTransformType.RouteMultiple)
            {
                // The array is sized to RouteConditions, so slot i always belongs to condition i.
                // Inactive, default or blank conditions keep a null slot, which
                // GetConditionOrDefaultIndex treats as no match.
                transform.RouteExpressions = new ExpressionTransformation[transform.RouteConditions.Count];
                for (int i = 0; i < transform.RouteConditions.Count; i++)
                {
                    DataflowRouteCondition condition = transform.RouteConditions[i];
                    if (condition.IsActive && !condition.IsDefault && !string.IsNullOrWhiteSpace(condition.ExpressionText))
                    {
                        // The expression is named by the node path followed by the condition
                        // description.
                        transform.RouteExpressions[i] = new ExpressionTransformation(transform.Path + condition.Description, condition.ExpressionText, Context);
                        transform.RouteExpressions[i].Initialize(interpreter);
                    }
                }
            }
        }

        /// <summary>
        /// TransformOutbound
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="displayMeta"></param>
        /// <returns></returns>
        public IDataObject TransformOutbound(IEditableObject obj, IMetaObject displayMeta)
        {
            // The object for the raw meta is fetched from obj, or added to it, and is detached
            // from its parent while transforming. At the root, SetValuesOutbound can therefore
            // copy a null Parent onto the display object. A non-null parent is put back
            // afterwards.
            var innerObj = obj.GetOrAddObjectForMeta(RawMeta);
            var parent = innerObj.Parent;
            innerObj.Parent = null;
            var result = TransformOutboundImp(innerObj, displayMeta, obj as RecordObject);
            if (parent != null)
            {
                innerObj.Parent = parent;
            }
            return result;
        }

        /// <summary>
        /// TransformOutboundImp
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="displayMeta"></param>
        /// <param name="displayObj"></param>
        /// <returns></returns>
        private IDataObject TransformOutboundImp(IEditableObject obj, IMetaObject displayMeta, RecordObject displayObj = null)
        {
            // With no node transforms, the input object itself is returned rather than a display
            // copy.
            if (Transforms.Count == 0)
            {
                return obj;
            }

            // Without a start path, the whole tree is transformed from its root, with the root's
            // meta name as the first path. Expressions then run again on the result, limited to
            // paths that equal a Merge transform path or are one of its ancestors.
            if (string.IsNullOrWhiteSpace(StartPath))
            {
                Expressions.Process(obj);
                var result = TransformOutbound(obj, obj.Meta.Name, displayMeta);
                Expressions.Process(result,
                    objectPath =>
                    {
                        var pathStr = objectPath.ToString();
                        return Transforms.Any(item => item.TransformationType == MetaObjectTransformType.Merge && item.Path.StartsWithOrEqualsPath(pathStr));
                    });
                return result;
            }

            // With a start path, the path is validated against the display meta, and only the
            // object it reaches in obj is processed and transformed. The meta resolved by the path
            // becomes the display meta. If the path reaches no object, the method returns null.
            var startPath = new ObjectPath(StartPath);
            startPath.Validate(displayMeta);
            var newObj = (CDataObject)startPath.GetObject(obj);
            if (newObj == null)
            {
                return null;
            }

            Expressions.Process(newObj);
            var ret = TransformOutbound(newObj, newObj.Meta.Name, startPath.Meta);
            return ret;
        }

        /// <summary>
        /// shd
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        internal static CDataObject shd(IDataObject item)
        {
            // Deep copy that keeps the source's parent link; it gives Flatten, Route and
            // RouteMultiple their own child instances.
            var ret = item.DeepCopy();
            ret.Parent = item.Parent;
            return ret;
        }

        /// <summary>
        /// TransformOutbound
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="path"></param>
        /// <param name="displayMeta"></param>
        /// <returns></returns>
        private IEditableObject TransformOutbound(IEditableObject obj, string path, IMetaObject displayMeta)
        {
            // The display object comes from the context's cache or is created for displayMeta.
            // transform is null when no node transform is registered for this path.
            var displayObj = Context.GetFromCacheOrCreate(displayMeta);
            Transforms.TryGet(path, out var transform);

            // Flatten, Route and RouteMultiple may attach the same child both to a collection and to a
            // referenced slot, so they get deep copies to avoid sharing one instance in two
            // places.
            bool NeedsCopying()
            {
                // transform is a captured variable, so after the reassignment in the child loop it
                // holds the child's transform; this test therefore checks the child collection's
                // transformation type.
                return transform.TransformationType is MetaObjectTransformType.Flatten or MetaObjectTransformType.Route or MetaObjectTransformType.RouteMultiple;
            }

            // This node's own values and messages are copied using the transform for this path,
            // before transform is reused for the children below.
            SetValuesOutbound(obj, displayObj, transform);

            // Referenced objects are matched to the display meta by name, and null slots and names
            // the display meta lacks are skipped. Each match recurses with a dotted path: path
            // "Order" and child "Customer" give "Order.Customer".
            for (int i = 0; i < obj.Meta.Referenced.Count; i++)
            {
                if (obj.IsReferencedNull(i))
                {
                    continue;
                }

                var child = obj.Meta.GetReferencedAt(i);
                var displayIndex = displayMeta.GetReferencedIndex(child.Name);

                if (displayIndex < 0)
                {
                    continue;
                }

                var displayChild = displayMeta.Referenced[displayIndex];
                var childPath = path + "." + displayChild.Name;
                displayObj.SetReferenced(TransformOutbound((IEditableObject)obj.GetReferenced(i), childPath, displayMeta.GetReferencedAt(displayIndex)), displayIndex);
            }

            for (int i = 0; i < obj.Meta.Children.Count; i++)
            {
                var objChildMeta = obj.Meta.GetChildAt(i);
                var childPath = path + "." + objChildMeta.Name;
                // The collection is materialized into an array, so filtering, sorting and copying
                // work on a separate array.
                var childCollection = obj.GetChild(i).Cast<IDataObject>().ToArray();
                var childName = objChildMeta.Name;
                var displayIndex = displayMeta.GetChildIndex(childName);

                // Child collections the display meta lacks are dropped from the output.
                if (displayIndex < 0)
                {
                    continue;
                }

                var displayChild = displayMeta.Children[displayIndex];

                // A child path with no node transform is copied through as a plain recursive
                // transform of each item.
                if (!Transforms.Contains(childPath))
                {
                    TransformAndCopyOutboundCollection(displayObj, displayChild, childPath, childCollection);
                    continue;
                }

                transform = Transforms[childPath];
                // Hide drops the whole collection from the display object.
                if (transform.TransformationType == MetaObjectTransformType.Hide)
                {
                    continue;
                }

                //filter/sort the child collection here
                childCollection = SortAndFilter(childCollection, transform);

                // Copies are made only for non-empty collections under Flatten, Route or
                // RouteMultiple; other kinds reuse the filtered, sorted array.
                var copiedCollection = childCollection.Length > 0 && NeedsCopying() ? childCollection.Select(shd).Cast<IDataObject>().ToArray() : childCollection;

                switch (transform.TransformationType)
                {
                    case MetaObjectTransformType.Flatten:
                        // A Flatten with no item slots skips this collection entirely, including
                        // the plain collection copy.
                        if (transform.ItemCount <= 0)
                        {
                            continue;
                        }

                        TransformOutboundFlatten(displayObj, transform, displayChild, childPath, copiedCollection);
                        break;

                    case MetaObjectTransformType.Route:
                        TransformOutboundRoute(displayObj, transform, displayChild, childPath, copiedCollection);
                        break;

                    case MetaObjectTransformType.RouteMultiple:
                        TransformOutboundRouteMultiple(displayObj, transform, displayChild, childPath, copiedCollection);
                        break;

                    case MetaObjectTransformType.Merge:
                        // Merge reads the source's referenced items instead of the child
                        // collection, so the parent obj is passed rather than copiedCollection.
                        TransformOutboundMerge(displayObj, transform, objChildMeta, childPath, obj);
                        break;

                    default:
                        TransformAndCopyOutboundCollection(displayObj, displayChild, childPath, copiedCollection);
                        break;
                }
            }

            return displayObj;
        }

        /// <summary>
        /// TransformOutboundMerge
        /// </summary>
        /// <param name="displayObj"></param>
        /// <param name="transform"></param>
        /// <param name="objChildMeta"></param>
        /// <param name="childPath"></param>
        /// <param name="input"></param>
        private void TransformOutboundMerge(RecordObject displayObj, MetaObjectNodeTransform transform, IMetaObject objChildMeta, string childPath, IDataObject input)
        {
            // For each of the transform's ItemCount flattened names, the referenced item on input
            // is transformed and appended to the display collection, which rebuilds a collection
            // from numbered slots. For example, ItemCount 3 with the middle slot null yields two
            // items.
            int displayIndex = displayObj.Meta.GetChildIndex(objChildMeta.Name);
            var displayChild = displayObj.Meta.GetChildAt(displayIndex);
            for (int i = 0; i < transform.ItemCount; i++)
            {
                string itemName = transform.GetFlattenedName(i);
                // An item is skipped when it is null or when every value of the item is
                // null.
                if (input.IsReferencedNull(itemName) || input.GetReferenced(itemName).AreAllValuesNull())
                {
                    continue;
                }

                IEditableObject inObj = (IEditableObject)input.GetReferenced(itemName);
                IEditableObject child = TransformOutbound(inObj, childPath, displayChild);
                displayObj.Children[displayIndex].Add(child);
            }
        }

        /// <summary>
        /// TransformAndCopyOutboundCollection
        /// </summary>
        /// <param name="displayObj"></param>
        /// <param name="displayChildMeta"></param>
        /// <param name="childPath"></param>
        /// <param name="childCollection"></param>
        private void TransformAndCopyOutboundCollection(RecordObject displayObj, IMetaObject displayChildMeta, string childPath, IDataObject[] childCollection)
        {
            // Each item is transformed recursively into the display child meta and appended in
            // input order; the transformed result is stored, not the item.
            var displayIndex = displayObj.Meta.GetChildIndex(displayChildMeta.Name);
            foreach (var child in childCollection.Cast<IEditableObject>())
            {
                displayObj.Children[displayIndex].Add(TransformOutbound(child, childPath, displayChildMeta));
            }
        }

        /// <summary>
        /// TransformOutboundRoute
        /// </summary>
        /// <param name="displayObj"></param>
        /// <param name="transform"></param>
        /// <param name="displayChildMeta"></param>
        /// <param name="childPath"></param>
        /// <param name="childCollection"></param>
        private void TransformOutboundRoute(RecordObject displayObj, MetaObjectNodeTransform transform, IMetaObject displayChildMeta, string childPath, IDataObject[] childCollection)
        {
            // Adds the item itself, not a transformed copy, to the display collection and
            // reparents it. A negative index means the display meta has no such collection, and
            // nothing is added.
            void AddChildToCollection(int i, IEditableObject child)
            {
                if (i >= 0)
                {
                    displayObj.Children[i].Add(child);
                    child.Parent = displayObj;
                }
            }

            var displayIndex = displayObj.Meta.GetChildIndex(displayChildMeta.Name);

            // Each item goes to the slot named by the first matching condition, or by the default.
            // With no match and no default, the item only joins the collection. A slot is filled
            // once: a later item routed to a filled slot is skipped and is also left out of the
            // collection.
            foreach (var child in childCollection.Cast<IEditableObject>())
            {
                var conditionIndex = GetConditionOrDefaultIndex(child, transform);
                if (conditionIndex < 0)
                {
                    AddChildToCollection(displayIndex, child);
                    continue;
                }

                // The condition index picks the flattened name, so conditions and flattened names
                // share one index; condition 1 fills the slot named by GetFlattenedName(1).
                var name = transform.GetFlattenedName(conditionIndex);
                var flattenIndex = displayObj.Meta.GetReferencedIndex(name);
                var newMeta = displayObj.Meta.GetReferencedAt(flattenIndex);

                if (!displayObj.IsReferencedNull(name))
                {
                    continue;
                }

                // The slot receives a transform of the item into the slot's meta, and the item
                // itself is then added to the collection.
                var obj = TransformOutbound(child, childPath, newMeta);
                displayObj.SetReferenced(obj, flattenIndex);
                AddChildToCollection(displayIndex, child);
            }
        }

        /// <summary>
        /// TransformOutboundRouteMultiple
        /// </summary>
        /// <param name="displayObj"></param>
        /// <param name="transform"></param>
        /// <param name="displayChildMeta"></param>
        /// <param name="childPath"></param>
        /// <param name="childCollection"></param>
        private void TransformOutboundRouteMultiple(RecordObject displayObj, MetaObjectNodeTransform transform, IMetaObject displayChildMeta, string childPath, IDataObject[] childCollection)
        {
            // Unlike Route, every item joins the display collection. Each item that matches a
            // condition is also transformed and appended to the child collection named by that
            // condition's flattened name, so several items can land in one routed collection.
            var displayIndex = displayObj.Meta.GetChildIndex(displayChildMeta.Name);

            foreach (var child in childCollection.Cast<IEditableObject>())
            {
                if (displayIndex >= 0)
                {
                    displayObj.Children[displayIndex].Add(child);
                    child.Parent = displayObj;
                }

                var conditionIndex = GetConditionOrDefaultIndex(child, transform);

                if (conditionIndex < 0)
                {
                    continue;
                }

                var name = transform.GetFlattenedName(conditionIndex);
                var flattenIndex = displayObj.Meta.GetChildIndex(name);
                var newMeta = displayObj.Meta.GetChildAt(flattenIndex);
                var obj = TransformOutbound(child, childPath, newMeta);
                displayObj.Children[flattenIndex].Add(obj);
            }
        }

        /// <summary>
        /// GetConditionOrDefaultIndex
        /// </summary>
        /// <param name="child"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        private int GetConditionOrDefaultIndex(IEditableObject child, MetaObjectNodeTransform transform)
        {
            // A fresh runtime interpreter is built for each item, so the conditions are evaluated
            // against that item.
            IRuntimeInterpreter conditionInterpreter = CreateRuntimeInterpreter(child);

            // Conditions are tried in list order, and the first active one whose expression
            // returns true wins; null expressions never match. Otherwise the method returns the
            // first active default, or -1. For example, [inactive, active and false, active
            // default] gives 2.
            for (int i = 0; i < transform.RouteConditions.Count; i++)
            {
                DataflowRouteCondition condition = transform.RouteConditions[i];
                if (!condition.IsActive)
                {
                    continue;
                }

                if (transform.RouteExpressions?[i]?.RunBoolean(conditionInterpreter) == true)
                {
                    return i;
                }
            }

            return transform.RouteConditions.FindIndex(item => item.IsDefault && item.IsActive);
        }

        /// <summary>
        /// TransformOutboundFlatten
        /// </summary>
        /// <param name="displayObj"></param>
        /// <param name="transform"></param>
        /// <param name="displayChildMeta"></param>
        /// <param name="childPath"></param>
        /// <param name="childCollection"></param>
        private void TransformOutboundFlatten(CDataObject displayObj, MetaObjectNodeTransform transform, IMetaObject displayChildMeta, string childPath, IDataObject[] childCollection)
        {
            // Every item joins the display collection, and the first ItemCount items are also
            // transformed into the referenced slots named by GetFlattenedName(i). For example,
            // ItemCount 2 with 3 items fills two slots and lists all three. Sorting and filtering
            // run earlier, so they decide which items take the slots.
            var displayIndex = displayObj.Meta.GetChildIndex(displayChildMeta.Name);

            for (int i = 0; i < childCollection.Length; i++)
            {
                IEditableObject child = (IEditableObject)childCollection[i];

                if (displayIndex >= 0)
                {
                    displayObj.Children[displayIndex].Add(child);
                    child.Parent = displayObj;
                }

                if (i >= transform.ItemCount)
                {
                    continue;
                }

                var name = transform.GetFlattenedName(i);
                var flattenIndex = displayObj.Meta.GetReferencedIndex(name);
                var newMeta = displayObj.Meta.GetReferencedAt(flattenIndex);
                var flattenedChild = TransformOutbound(child, childPath, newMeta);
                displayObj.SetReferenced(flattenedChild, flattenIndex);
            }
        }

        /// <summary>
        /// SortAndFilter
        /// </summary>
        /// <param name="childCollection"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        private IDataObject[] SortAndFilter(IDataObject[] childCollection, MetaObjectNodeTransform transform)
        {
            // Filtering runs before sorting, so only kept items are compared. Array.Sort reorders
            // the array in place and is not stable, so items with equal keys may change order.
            childCollection = FilterChildCollection(childCollection, transform);

            if (transform.Comparer != null)
            {
                Array.Sort(childCollection, transform.Comparer);
            }

            return childCollection;
        }

        /// <summary>
        /// FilterChildCollection
        /// </summary>
        /// <param name="childCollection"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        private IDataObject[] FilterChildCollection(IDataObject[] childCollection, MetaObjectNodeTransform transform)
        {
            //If the filter expression is valid, we filter
            if (transform.FilterExpressionTransformation == null)
            {
                return childCollection;
            }

            // Each item gets its own runtime interpreter, with the item also declared under its
            // meta name. The item is kept only if the filter returns true, and the result is a new
            // array.
            var filteredResult = new List<IDataObject>();
            foreach (var item in childCollection)
            {
                var interpreter = CreateRuntimeInterpreter(item);
                interpreter.Declare(item.Meta.Name, item, true);
                var result = transform.FilterExpressionTransformation.RunBoolean(interpreter);
                if (result)
                {
                    filteredResult.Add(item);
                }
            }

            return filteredResult.ToArray();
        }

        /// <summary>
        /// SetValuesOutbound
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="displayObj"></param>
        /// <param name="transform"></param>
        private void SetValuesOutbound(IEditableObject obj, RecordObject displayObj, MetaObjectNodeTransform transform)
        {
            // With no transform or no element mappings, all values and messages are copied
            // wholesale and the parent link is carried over.
            if (transform == null || transform.Elements.Count == 0)
            {
                displayObj.SetValues(obj.GetValues());

                if (obj is CDataObject cdataobj && cdataobj.HasMessages)
                {
                    displayObj.Messages.AddRange(cdataobj.Messages);
                }
                displayObj.Parent = obj.Parent;
                return;
            }

            // Otherwise values are mapped by element name. Record-level messages (FieldIndex -1)
            // are copied first. Each display element then takes the value and field messages of
            // the source element with the same name, and display elements with no source match are
            // left as they are.
            CDataObject cDataobj = obj as CDataObject;
            bool hasMessages = cDataobj?.HasMessages ?? false;

            if (hasMessages)
            {
                displayObj.Messages.AddRange(cDataobj.Messages.Where(item => item.FieldIndex == -1));
            }

            for (int i = 0; i < displayObj.Meta.Elements.Count; i++)
            {
                var element = displayObj.Meta.Elements[i];
                var objIndex = obj.Meta.Elements.IndexOf(element.Name);
                if (objIndex < 0)
                {
                    continue;
                }
                displayObj.SetValue(i, obj.GetValue(objIndex));
                if (hasMessages)
                {
                    displayObj.Messages.AddRange(cDataobj.Messages.Where(item => item.FieldIndex == objIndex));
                }
            }
        }
    }
}
