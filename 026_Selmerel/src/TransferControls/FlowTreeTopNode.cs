/*
 * Top tree node whose child collections are FlowTreeNodeCollection instances, which in turn create
 * FlowTreeNode items.
 */
using Northwoods.Go;
using Selmerel.Core;
using TreeNodeCollection = Selmerel.TransferControls.GoTreeNodeCollection;

namespace Selmerel.TransferControls
{
	public class FlowTreeTopNode : GoTreeTopNode
	{
		protected override TreeNodeCollection CreateNodeCollection(IMetaObject meta)
		{
			return new FlowTreeNodeCollection(meta);
		}
	}
}
