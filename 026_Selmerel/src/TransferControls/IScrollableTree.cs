/*
 * Tree contract for scrolling: it raises events on collapse, expand and resize, reports viewable
 * and container heights, and maps between viewable nodes and their indexes.
 */
using System;

namespace Selmerel.TransferControls
{
	internal interface IScrollableTree
	{
		event EventHandler NodeCollapsed;
		event EventHandler NodeExpanded;
		event EventHandler Resized;

		int         ViewableTreeHeight { get;}
		int         ContainerHeight { get;}

		GoTreeNode TopVisibleNode { get; set; }

		GoTreeNode GetviewableNode(int viewableNodeindex);
		int        GetviewableNodeIndex(GoTreeNode node);
	}
}
