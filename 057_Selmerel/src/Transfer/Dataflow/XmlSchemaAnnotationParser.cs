/*
 * Classifies the object paths of a flow item's metadata as inbound, outbound or unused, and sorts
 * the maps of a multi-input action into groups by the inbound reference they target. The path
 * helpers compare a path against the "Input" or "Output" child of DisplayMeta, and treat any
 * non-root node that belongs to MessagesMetaObject.Instance as message data.
 * GetMapGroupsForMultiInputOneOutput builds one MapGroup per InboundMeta reference and places each
 * map through GetReferencedIndex. It then runs CheckCardinality on every group, which sets the
 * group's Anchor to the common ancestor of its source paths. A debugger view class shows the
 * item's name, template, metas and parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Schema;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    [System.Diagnostics.DebuggerTypeProxy(typeof(DataflowItemdataWithDualMetaDebugView))]
    public abstract partial class DataflowItemDataWithDualMeta : DataflowItemDataBase, IFlowItemDataWithDualMetas
    {
        public abstract IProcessor CreateProcessor(DataflowRuntimeContext context);

        // Keep previous behaviour, overridden by implementing classes...
        protected virtual MetaUsage SingleMetaUsage => MetaUsage.Both;

        /// <summary>
        /// For items with several inputs and one output: the outbound node and anything below it
        /// are Outbound, and the display meta root is None. Other non-message paths are Inbound,
        /// and message paths are None. Any exception raised while comparing paths yields None
        /// instead of propagating.
        /// </summary>
        protected MetaUsage GetMultiInputSingleOutputPathUsage(ObjectPath path, string outboundName = "Output")
        {
            try
            {
                var outboundPath = new ObjectPath(DisplayMeta, outboundName);
                // With the default outboundName, both DisplayMeta/Output and DisplayMeta/Output/Id
                // match here and return Outbound.
                if (outboundPath == path || outboundPath.IsAncestorOf(path))
                {
                    return MetaUsage.Outbound;
                }

                if (path.Meta == DisplayMeta)
                {
                    //The display meta itself is only used for display purposes
                    return MetaUsage.None;
                }

                if (!IsMessagePath(path))
                {
                    return MetaUsage.Inbound;
                }

                return MetaUsage.None;
            }
            catch
            {
                return MetaUsage.None;
            }
        }

        /// <summary>
        /// For items with one input and many outputs: the Input node, and non-message paths below
        /// it, are Inbound, and other paths outside Input are Outbound. Unlike the multi-input
        /// variant, exceptions are not caught here.
        /// </summary>
        protected MetaUsage GetSingleInputMultiOutputPathUsage(ObjectPath path)
        {
            var inboundPath = new ObjectPath(DisplayMeta, "Input");
            // && binds tighter than ||, so the message check applies only to descendants of Input,
            // never to the Input path itself.
            if (inboundPath == path || inboundPath.IsAncestorOf(path) && !IsMessagePath(path))
            {
                return MetaUsage.Inbound;
            }

            if (path.Meta == DisplayMeta)
            {
                //The display meta itself is only used for display purposes
                return MetaUsage.None;
            }

            // Message paths below Input skip this branch and fall through to None.
            if (!inboundPath.IsAncestorOf(path))
            {
                return MetaUsage.Outbound;
            }

            return MetaUsage.None;
        }

        /// <summary>
        /// The meta object takes the item's own Name, while its single element takes the name
        /// argument.
        /// </summary>
        protected MetaObject CreateSingleValueMeta(string name, DataType elementDataType = DataType.String, string description = null)
        {
            var outbound = new MetaObject()
            {
                Name = Name,
            };

            var element = CreateOutboundElement(name, elementDataType, description);
            outbound.Elements.Add(element);

            return outbound;
        }

        protected static MetaElement CreateOutboundElement(string name, DataType elementDataType, string description = null)
        {
            var element = new MetaElement(name, elementDataType)
            {
                Description = description,
            };

            return element;
        }

        /// <summary>
        /// Walks nodes from the last one down to index 1, so the root node at index 0 is never
        /// tested.
        /// </summary>
        protected bool IsMessagePath(ObjectPath path)
        {
            for (int i = path.Nodes.Count - 1; i > 0; i--)
            {
                if (IsMessagePath(path.Nodes[i]))
                {
                    return true;
                }
            }
            return false;
        }

        protected bool IsMessagePath(ObjectPathNode pathNode)
        {
            return pathNode.Meta == MessagesMetaObject.Instance;
        }

        public virtual MetaUsage GetPathUsage(ObjectPath path)
        {
            // Message paths are Outbound whatever SingleMetaUsage an override returns.
            if (IsMessagePath(path)) return MetaUsage.Outbound;

            return SingleMetaUsage;
        }

        public virtual void RefreshMetaObjects(DesignerContext context)
        {
        }

        public virtual bool SupportsTreeLayout => false;

        /// <summary>
        /// Null or empty input returns SingleMetaUsage without parsing. A path that is not valid
        /// against DisplayMeta throws a TransferException carrying the localized message and the
        /// item name.
        /// </summary>
        public virtual MetaUsage GetPathUsage(string objectPath)
        {
            if (string.IsNullOrEmpty(objectPath))
            {
                return SingleMetaUsage;
            }

            var path = new ObjectPath(objectPath);
            if (!path.IsValid(DisplayMeta))
            {
                throw new TransferException(string.Format(Localizable.Messages.PathP0IsInvalid.Text, path), Name);
            }

            return GetPathUsage(path);
        }

        /// <summary>
        /// True only when the path is none of these: the item name itself, the Output node, a
        /// descendant of Output, or a message path.
        /// </summary>
        protected bool IsNotOutboundPath(string objectPath)
        {
            var path = new ObjectPath(objectPath);
            path.Validate(DisplayMeta);

            var outbound = new ObjectPath(DisplayMeta, "Output");

            return path.ToString() != Name && path != outbound && !outbound.IsAncestorOf(path) && !IsMessagePath(path);
        }

        protected bool IsInboundPath(string objectPath)
        {
            var path = new ObjectPath(objectPath);
            path.Validate(DisplayMeta);

            var inbound = new ObjectPath(DisplayMeta, "Input");

            return path == inbound || inbound.IsAncestorOf(path) && !IsMessagePath(path);
        }

        protected bool IsOutboundPath(string objectPath)
        {
            // Adds one more exclusion to IsNotOutboundPath's negation: a path whose last node
            // equals the item name.
            return objectPath.GetLastNode() != Name && !IsNotOutboundPath(objectPath);
        }

        /// <summary>
        /// Gives the position in InboundMeta.Referenced that a path belongs to. It first asks
        /// InboundMeta by the path's meta name. Otherwise it reparses the ToStringWithoutDefault
        /// form against InboundMeta and returns the first reference whose root path is an ancestor,
        /// or -1 when none matches.
        /// </summary>
        protected int GetReferencedIndex(ObjectPath path)
        {
            var refIndex = InboundMeta.GetReferencedIndex(path.Meta.Name);
            if (refIndex >= 0) return refIndex;

            var endPath = path.ToStringWithoutDefault();
            var epp = new ObjectPath(endPath);
            epp.Validate(InboundMeta);

            for (int i = 0; i < InboundMeta.Referenced.Count; i++)
            {
                var iRef = InboundMeta.GetReferencedAt(i);
                var mPath = new ObjectPath(InboundMeta, iRef.Name);

                if (mPath.IsAncestorOf(epp))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Gathers the source paths every map in the group depends on, keeping only the first map
        /// seen for each distinct path.
        /// </summary>
        protected void CheckCardinality(IDataflowDocumentContext verifier, MapGroup mapGroup, VerificationMessageList messages)
        {
            var objectPaths = new ObjectPathDictionary<FlowDocumentItemMap>();

            foreach (var map in mapGroup.Maps)
            {
                var sourcePaths = verifier.GetDependsOnSetPaths(map.EndPath);
                foreach (var path in sourcePaths)
                {
                    path.Validate(verifier.SourceMeta);
                    objectPaths.AddIfNotPresent(path, map);
                }
            }

            // With no source paths and no errors, Anchor keeps its previous value; with any
            // recorded error the method stops before the comparison loop.
            if (objectPaths.Count > 0 && messages.ErrorCount == 0)
            {
                mapGroup.Anchor = ObjectPath.FindCommonAncestor(objectPaths.Keys, true);
            }
            else if (messages.ErrorCount > 0)
            {
                return;
            }

            ObjectPath refPath = null;
            // The first path is held as refPath, and every later path is passed to the Anchor's
            // IsCardinalityConsistent whenever an Anchor exists.
            foreach (var kvp in objectPaths)
            {
                if (refPath == null)
                {
                    refPath = kvp.Key; continue;
                }

                if (mapGroup.Anchor == null)
                {
                    continue;
                }

                mapGroup.Anchor.IsCardinalityConsistent(kvp.Key);
            }

        }

        /// <summary>
        /// Records, for each distinct non-null anchor, the index of the first group that uses it;
        /// later groups with the same anchor are skipped.
        /// </summary>
        protected void CheckReverseCardinality(VerificationMessageList messages, List<MapGroup> toReturn)
        {
            var anchorDict = new ObjectPathDictionary<int>();
            for (int i = 0; i < toReturn.Count; i++)
            {
                var anchor = toReturn[i].Anchor;
                if (anchor == null)
                {
                    continue;
                }

                if (anchorDict.ContainsKey(anchor))
                {
                    continue;
                }

                anchorDict.Add(anchor, i);
            }
        }

        protected MapGroup[] GetMapGroupsForMultiInputOneOutput(IDataflowDocumentContext verifier,
            VerificationMessageList messages, bool checkReverse = true, bool excludeContextOrSingleton = true)
        {
            var toReturn = new List<MapGroup>();
            // Pre-creating one empty group per referenced inbound meta makes a group's list
            // position equal the index returned by GetReferencedIndex.
            for (int i = 0; i < InboundMeta.Referenced.Count; i++)
            {
                toReturn.Add(new MapGroup());
            }

            // When excludeContextOrSingleton is true, maps with a non-null ContextOrSingleton are
            // left out; when it is false, all maps for this action are kept.
            foreach (var item in verifier.GetMapsForAction(Name)
                         .Where(item => !excludeContextOrSingleton || item.ContextOrSingleton == null))
            {
                var objectPath = item.EndPath;
                // Maps without a resolved EndPath are parsed from their End string and validated
                // against the document's map-end meta.
                if (objectPath == null)
                {
                    objectPath = new ObjectPath(item.End);
                    objectPath.Validate(verifier.DocumentContext.Document.MapEndMeta, verifier.DocumentContext.Document.MapEndMeta.Name, true);
                }

                var refIndex = GetReferencedIndex(objectPath);
                toReturn[refIndex].Maps.Add(item);
            }

            foreach (var mapGroup in toReturn)
            {
                CheckCardinality(verifier, mapGroup, messages);
            }

            // The reverse check runs only when no errors have been recorded and checkReverse is
            // set; & evaluates both operands.
            if (messages.ErrorCount == 0 & checkReverse)
            {
                CheckReverseCardinality(messages, toReturn);
            }

            return toReturn.ToArray();
        }

        /// <summary>
        /// Appends the inbound, then the outbound element descriptions, each under its own label,
        /// framed by blank lines; a null meta is skipped.
        /// </summary>
        public override void AppendDescriptor(StringBuilder sb)
        {
            sb.AppendLine();

            if (InboundMeta != null)
            {
                sb.Append($"Inbound Elements: \n");
                sb.Append(InboundMeta?.GetAIDescription());
            }

            if (OutboundMeta != null)
            {
                sb.Append($"Outbound Elements: \n");
                sb.Append(OutboundMeta?.GetAIDescription());
            }

            sb.AppendLine();
        }
    }

    /// <summary>
    /// The debugger shows this in place of the item because of the DebuggerTypeProxy attribute on
    /// DataflowItemDataWithDualMeta.
    /// </summary>
    public class DataflowItemdataWithDualMetaDebugView
    {
        public readonly DataflowItemDataWithDualMeta ItemDataWithDualMeta;

        public DataflowItemdataWithDualMetaDebugView(DataflowItemDataWithDualMeta itemData)
        {
            ItemDataWithDualMeta = itemData;
        }

        public string Name => ItemDataWithDualMeta.Name;

        public string ActionTemplateName => ItemDataWithDualMeta.GetTemplateName();

        public IMetaObject OutboundMeta => ItemDataWithDualMeta.OutboundMeta;
        public IMetaObject InboundMeta => ItemDataWithDualMeta.InboundMeta;

        public FlowActionTemplateType TemplateType => ItemDataWithDualMeta.TemplateType;

        /// <summary>
        /// Calls GetParameters each time the debugger reads it and copies the result into a new
        /// array.
        /// </summary>
        public ParameterInfoBase[] Parameters => ItemDataWithDualMeta.GetParameters().Parameters.ToArray();
    }
}
