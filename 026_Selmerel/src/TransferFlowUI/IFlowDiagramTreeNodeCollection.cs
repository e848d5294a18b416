/*
 * Header casts the first element to IDiagramHasHeader and returns its HeaderNode; it is null when
 * the collection is empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI;

public interface IFlowDiagramTreeNodeCollection : IEnumerable<IFlowDiagramTreeNode>, IEnumerable
{
	public IFlowDiagramTreeNode Header => (IFlowDiagramTreeNode)((IDiagramHasHeader)this.FirstOrDefault())?.HeaderNode;
}
