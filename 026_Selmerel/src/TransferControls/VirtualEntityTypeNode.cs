/*
 * Tree node for a virtual entity type. Its image key is the template name of Action and is reset
 * each time Action is set; with no action the key is null.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public class VirtualEntityTypeNode: BaseNode
	{
		public DataModelVirtualEntityType EntityType;
		public VirtualEntityTypeNode(DataModelVirtualEntityType entityType) 
			: base(entityType.ToString())
		{
			EntityType = entityType;
		}
		
		private FlowDocumentItemAction _action;
		public FlowDocumentItemAction Action
		{
			get => _action;
			set
			{
				_action = value;
				AssignImages();
			}
		}

		public override void AssignImages()
		{
			ImageKey = SelectedImageKey = Action?.ActionTemplate.Name;
		}
	}
}
