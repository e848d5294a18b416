/*
 * Tree node for an entity type group, labelled with the enum name and given that type's fixed
 * image key.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public class EntityTypeNode: BaseNode
	{
		public DataModelEntityType EntityType;
		public EntityTypeNode(DataModelEntityType entityType) : base(entityType.ToString())
		{
			EntityType = entityType;
			AssignImages();
		}

		public override void AssignImages()
		{
			ImageKey = SelectedImageKey = GetImageKeyFromEntityType(EntityType);
		}
	}
}
