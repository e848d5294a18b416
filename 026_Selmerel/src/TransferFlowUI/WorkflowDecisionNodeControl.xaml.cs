/*
 * Node control for workflow decision nodes. When a tree item gains focus, its TreeViewItemPort is
 * marked focused and recorded as the DiagramControl's selected port; losing focus only clears the
 * flag. GetSelectedNodeControl returns the first selected decision node control.
 */
using System.Windows.Controls.Primitives;
using Selmerel.UserInterface.WPF;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using TreeView = System.Windows.Controls.TreeView;
using TreeViewItem = System.Windows.Controls.TreeViewItem;

namespace Selmerel.TransferFlowUI
{
	public class WorkflowDecisionNodeControl : BaseNodeControl
	{
		public WorkflowDecisionNodeControl()
		{

		}
		void TreeViewItem_GotFocus(object sender, RoutedEventArgs e)
		{
			var treeViewItem = sender as System.Windows.Controls.TreeViewItem;

			// Expects the focused TreeViewItem to contain a TreeViewItemPort.
			var treeViewItemPort = CustomPartManager.FindVisualChild<TreeViewItemPort>(treeViewItem);

			treeViewItemPort.IsTreeViewItemFocused = true;

			AddItemToDiagramSelectedParts(treeViewItemPort);

			e.Handled = true;
		}

		/// <summary>
		/// Unlike TreeViewControl, this only sets the selected-port reference; the port is not
		/// added to Selection or scrolled into view, and a null DiagramControl is skipped.
		/// </summary>
		private void AddItemToDiagramSelectedParts(TreeViewItemPort treeViewItemPort)
		{
			var diagram = GetDiagramControl();

			if (diagram != null)
			{
				diagram.SelectedTreeViewItemPort = treeViewItemPort;
			}

		}

		void TreeViewItem_LostFocus(object sender, RoutedEventArgs e)
		{
			var treeViewItem = sender as System.Windows.Controls.TreeViewItem;

			CustomPartManager.FindVisualChild<TreeViewItemPort>(treeViewItem).IsTreeViewItemFocused = false;

			e.Handled = true;
		}

		/// <summary>
		/// Returns null when Selection is null or holds no WorkflowDecisionNodeControl.
		/// </summary>
		public override WorkflowDecisionNodeControl GetSelectedNodeControl()
		{
			return Selection?.OfType<WorkflowDecisionNodeControl>().FirstOrDefault();
        }
    }
}
