using System.Windows;
using System.Windows.Media;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Can be a node of a diagram represented by a tree structure
/// </summary>
public interface IDiagramTreeNode : IDiagramNode, IHaveLinks, IDiagramObject
{
	public IFlowTree Tree => GetTree();

	private IFlowTree GetTree()
	{
		// Walks up the visual tree to the nearest IFlowTree; returns null if there is none or the
		// node is not a FrameworkElement.
		DependencyObject dependencyObject = VisualTreeHelper.GetParent(this as System.Windows.FrameworkElement);
		while (dependencyObject != null && !(dependencyObject is IFlowTree))
		{
			dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
		}
		return dependencyObject as IFlowTree;
	}
}
