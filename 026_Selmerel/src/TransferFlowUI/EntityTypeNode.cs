/*
 * Grouping node for one entity type, labelled with the enum description and given the matching
 * literal image key.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI
{
    public class EntityTypeNode : BaseNode
    {
        public DataModelEntityType EntityType;

        public EntityTypeNode(DataModelEntityType entityType)
            : base(entityType.GetDescription())
        {
            // AssignImages reads EntityType, so the field must be stored before that call.
            EntityType = entityType;
            AssignImages();
        }

        public override void AssignImages()
        {
            ImageKey = GetImageKeyFromEntityType(EntityType);
        }
    }
}
