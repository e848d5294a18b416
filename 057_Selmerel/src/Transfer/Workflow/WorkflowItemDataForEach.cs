/*
 * Defines a "ForEach" workflow item whose outbound record is the item's layout plus a leading
 * integer "LoopIndex" element. That outbound meta is built on first read and cached, and it also
 * serves as the display meta. After a rename, the cached meta is renamed in place rather than
 * rebuilt. Path usage is resolved against the same meta: "LoopIndex" is outbound-only and every
 * other element is both inbound and outbound.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Workflow
{
    [FlowTemplateName("ForEach")]
    public class WorkflowItemDataForEach : DataflowItemDataWithLayout
    {
        /// <summary>
        /// Null until OutboundMeta is first read. After that it holds the built meta, which
        /// OnRenamed keeps in step with the item's name.
        /// </summary>
        private MetaObject _OutboundMeta;

        public WorkflowItemDataForEach() : base() 
        {
            Layout = new RecordLayout();
        }

        public override IMetaObject DisplayMeta => OutboundMeta;
        public override IMetaObject OutboundMeta
        {
            get
            {
                // Built only once, so later reads return the same object with "LoopIndex" already
                // in place.
                if (_OutboundMeta is null)
                {
                    _OutboundMeta = MetaObjectBuilder.Build(Layout.Meta, Name, true);
                    // Inserted at index 0, so "LoopIndex" always comes before the layout's own
                    // elements.
                    _OutboundMeta.Elements.Insert(
                        0, new MetaElement("LoopIndex", DataType.Integer)
                    );
                }

                return _OutboundMeta;
            }
        }

        /// <summary>
        /// This item produces no output object.
        /// </summary>
        public object CreateOutput(ITaskMonitoringInfo info) => null;

        protected override void OnRenamed(string oldName, string newName)
        {
            base.OnRenamed(oldName, newName);
            // If OutboundMeta was never read, the cached field is still null and the new name is
            // picked up when it is first built.
            if (_OutboundMeta != null)
                _OutboundMeta.Name = newName;
        }

        public override bool CanAddElement(string objectPath)
        {
            return true;
        }

        public override MetaUsage GetPathUsage(string path)
        {
            ObjectPath op = new ObjectPath(path);
            // Validate is run against OutboundMeta, so reading the getter here builds the cache if
            // it does not exist yet.
            op.Validate(OutboundMeta);

            // For example, a path naming the "LoopIndex" element gives Outbound, while a layout
            // field gives Both.
            return op.IsElement && op.MetaElement.Name == "LoopIndex" ? 
                MetaUsage.Outbound : MetaUsage.Both;
        }
    }
}
