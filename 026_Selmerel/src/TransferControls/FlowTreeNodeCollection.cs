using Northwoods.Go;
using Selmerel.Core;
using Selmerel.Transfer;

using TreeNodeCollection = Selmerel.TransferControls.GoTreeNodeCollection;
using TreeNode = Selmerel.TransferControls.GoTreeNode;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Collection that builds FlowTreeNode rows and child collections sharing this tree.
	/// </summary>
	public class FlowTreeNodeCollection : TreeNodeCollection
	{
		public FlowTreeNodeCollection(IMetaObject meta) : base(meta)
		{
		}

		protected override TreeNode CreateTreeNode()
		{
			return new FlowTreeNode();
		}

		protected override TreeNodeCollection CreateNodeCollection(IMetaObject meta)
		{
			TreeNodeCollection collection = new FlowTreeNodeCollection(meta);

			// The tree must be set before port direction is resolved, because that step reads the
			// tree's settings.
			collection.Tree = Tree;


			IFlowItemDataWithDualMetas flowDataDualMeta = ((FlowTree)Tree).ItemData as IFlowItemDataWithDualMetas;
		    var objPath = Header.ObjectPath + "." + collection.Header.ObjectPath;
			FlowTreeUtility.SetPortdirection(((FlowTree)Tree).ItemData, collection, objPath, this.PortDirection, meta);
			
			//hide the tree node if the tree node collection does not contain any meta element, and the itemdata does not allows 
			//expandablility
			//hide tree node header
			if (meta.Elements.Count == 0 && meta.Children.Count == 0 && meta.Referenced.Count == 0 && (flowDataDualMeta == null || !flowDataDualMeta.CanAddRemoveElement(objPath)))
			{
				collection.Header.Handle.Visible = false;
			}
            return collection;
		}
	}
}
