/*
 * Grouping node for a virtual entity type, whose image follows the action it is given.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public class VirtualEntityTypeNode : BaseNode
    {
        public DataModelVirtualEntityType EntityType;

        private FlowDocumentItemAction _action;
        public VirtualEntityTypeNode(DataModelVirtualEntityType entityType)
            : base(entityType.ToString())
        {
            // No image is set at construction; the key stays unset until Action is assigned.
            EntityType = entityType;
        }

        public FlowDocumentItemAction Action
        {
            get => _action;
            set
            {
                _action = value;
                // Each assignment refreshes the image, so the key tracks the current action, and a
                // null action clears it.
                AssignImages();
            }
        }

        public override void AssignImages()
        {
            ImageKey = Action?.ActionTemplate.Name;
        }
    }
}
