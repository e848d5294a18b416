/*
 * Configures a two-input merge step whose two inputs and output all mirror one shared layout, and
 * hands runtime work to MergeProcessor. The inbound, outbound and display metas and the join-key
 * list are built from Layout on first access and cached in private fields. ActionModified and each
 * add or remove of an element or object call ClearMetas, so the next access rebuilds them from the
 * changed layout. Join keys pair each primary-key field with itself, and GetComparers builds one
 * comparer per input. Verify runs GetMapGroups, which also records the left and right anchors.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Collections.Concurrent;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("Merge")]
    public class DataflowItemDataMerge
        : DataflowItemDataJoinMergeBase, IBuildsMapGroups
    {
        private MetaObject _DisplayMeta;

        private MetaObject _InboundMeta;

        private JoinMergeKeyList _joinKeys;

        private MetaObject _OutboundMeta;

        public override string TransformationType =>
            Localizable.Strings.Merge;

        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                return new[]
                {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.PrimaryKey,
                    FieldPropertyTypes.Description
                };
            }
        }

        public override IMetaObject InboundMeta
        {
            get
            {
                // Built once: Referenced holds Input_1 then Input_2, both generated from the same
                // Layout.Meta, so the two inputs expose the same fields.
                if (_InboundMeta == null)
                {
                    _InboundMeta = new MetaObject(Name);

                    AddInboundMetas(_InboundMeta);
                }

                return _InboundMeta;
            }
        }

        public override JoinMergeKeyList JoinKeys
        {
            get
            {
                // An empty list is cached as well, so a layout without primary-key fields keeps
                // yielding no join keys until ClearMetas runs.
                if (_joinKeys != null)
                    return _joinKeys;

                _joinKeys = new JoinMergeKeyList();

                // Each primary-key field joins to the field of the same name on the other input;
                // for example, fields Id (key), Code (key) and Amount give the pairs Id=Id and
                // Code=Code.
                foreach (var left in Layout.Fields.Cast<BaseField>().Where(item => item.IsPrimaryKey))
                {
                    _joinKeys.Add(new JoinMergeKey
                    {
                        LeftKey = left.Name,
                        RightKey = left.Name,
                    });
                }

                return _joinKeys;
            }
        }

        public override IMetaObject OutboundMeta
        {
            get
            {
                if (_OutboundMeta != null)
                    return _OutboundMeta;

                _OutboundMeta = new MetaObject(Name);
                _OutboundMeta.Referenced.Add(BuildOutboundMeta());

                return _OutboundMeta;
            }
        }

        public override IMetaObject DisplayMeta
        {
            get
            {
                if (_DisplayMeta != null)
                    return _DisplayMeta;

                _DisplayMeta = new MetaObject(Name);
                _DisplayMeta.Referenced.Add(BuildOutboundMeta());
                // The output comes first and the two inputs follow, so Referenced[0] is the output
                // here, as it is in OutboundMeta.
                AddInboundMetas(_DisplayMeta);

                return _DisplayMeta;
            }
        }

        public override bool SupportsTreeLayout => true;

        public override void ActionModified(DesignerContext context)
        {
            base.ActionModified(context);
            ClearMetas();
        }

        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            var messages = new VerificationMessageList();
            // The verifier is cast to DataflowVerifier, and the collected messages are filed under
            // the item's Name.
            GetMapGroups((DataflowVerifier)verifier, messages);

            verifier.AddMessages(Name, messages);
        }

        #region IBuildsMapGroups

        public bool IsUsingMirrorLayouts => true;

        public virtual string ScopeInboundPath => $"{Name}.Input_1";

        public ScopedTransformationOutputCount OutputCount =>
            ScopedTransformationOutputCount.ZeroOrMorePerAnchor;
        protected virtual MetaObject BuildOutboundMeta()
        {
            return MetaObjectBuilder.Build(Layout.Meta, "Output", true);
        }

        #endregion IBuildsMapGroups

        public override BaseLayout GetLayout(string objectPath)
        {
            // The object path is resolved with node 1 removed, and that node's Meta is returned as
            // the layout.
            return (BaseLayout)RemoveNode(objectPath, 1).Meta;
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            return new MergeProcessor(context, this);
        }

        protected void ClearMetas()
        {
            _InboundMeta = _OutboundMeta = _DisplayMeta = null;

            _joinKeys = null;
        }

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);

            // Only the metas are reset here because they are named after the item; join keys come
            // from field names, so they stay cached.
            _InboundMeta = _OutboundMeta = _DisplayMeta = null;
        }

        protected virtual void AddInboundMetas(MetaObject meta)
        {
            meta.Referenced.Add(MetaObjectBuilder.Build(Layout.Meta, "Input_1", true));
            meta.Referenced.Add(MetaObjectBuilder.Build(Layout.Meta, "Input_2", true));
        }

        public override KeyComparer[] GetComparers()
        {
            var leftKeys = GetLeftKeyIndexes();
            // The last argument is 0 for the left input and 1 for the right, the same numbering
            // MergeProcessor uses for map groups and referenced slots.
            var leftComparer = KeyComparer.Create(leftKeys, this.IsCaseSensitive = IsCaseSensitive, default, 0);

            var rightKeys = GetRightKeyIndexes();
            var rightComparer = KeyComparer.Create(rightKeys, IsCaseSensitive, default, 1);

            return [leftComparer, rightComparer];
        }
        public MapGroup[] GetMapGroups(IDataflowDocumentContext verifier, VerificationMessageList messages)
        {
            var groups = GetMapGroupsForMultiInputOneOutput(verifier, messages, true, true);

            // Anchors are taken only when the base step reported no problems. The empty-input
            // checks below run afterwards, so anchors can already be set when an input turns out
            // to have no maps.
            if (messages.Count == 0)
            {
                LeftAnchor = groups[0].Anchor;
                RightAnchor = groups[1].Anchor;
            }

            // Messages number inputs from 1: group 0 is reported as input 1 and group 1 as input
            // 2.
            if (groups[0].Maps.Count == 0)
                messages.Add(Name, string.Format(Localizable.Messages.Input_P0DoesNotHaveAnyIncomingMaps.Text, 1));

            if (groups[1].Maps.Count == 0)
                messages.Add(Name, string.Format(Localizable.Messages.Input_P0DoesNotHaveAnyIncomingMaps.Text, 2));

            return groups;
        }

        public virtual bool BuildMapGroups => true;

        public override bool CanAddElement(string objectPath)
        {
            return IsNotOutboundPath(objectPath);
        }

        public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
        {
            var element = base.AddElement(objectPath, template, prefix);
            ClearMetas();
            return element;
        }

        public override IMetaObject AddObject(string containerPath, IMetaObject sourceMeta, AddObjectOptions options)
        {
            var myMeta = base.AddObject(containerPath, sourceMeta, options);
            ClearMetas();
            return myMeta;
        }

        public override void RemoveElement(string elementPath)
        {
            base.RemoveElement(elementPath);
            ClearMetas();
        }

        public override bool CanAddObject(string containerPath)
        {
            // Only paths with more than two nodes accept objects, so the item root and the nodes
            // directly under it cannot.
            return containerPath.GetNodeCount() > 2;
        }

        public override void RemoveObject(string objectPath)
        {
            base.RemoveObject(objectPath.RemoveNode(1));
            ClearMetas();
        }
    }
}
