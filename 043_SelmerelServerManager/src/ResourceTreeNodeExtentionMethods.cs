/*
 * Extension methods that read and write a resource tree node's check state and resolve its header
 * and tooltip text. When a node has no header or tooltip of its own, the text comes from the
 * ResourceTreeNode stored in its Tag. If Tag holds no such node, the result is null.
 */
using Selmerel.Core;

namespace Selmerel.ServerManager
{
    public static class ResourceTreeNodeExtentionMethods
    {
        public static bool IsChecked(this ResourceTreeNode resourceTreeNode)
        {
            return resourceTreeNode.IsChecked;
        }

        public static void SetChecked(this ResourceTreeNode resourceTreeNode, bool checkedValue)
        {
            resourceTreeNode.IsChecked = checkedValue;
        }

        public static string GetHeaderText(this ResourceTreeNode resourceTreeNode)
        {
            if (resourceTreeNode.HeaderText != null)
            {
                return resourceTreeNode.HeaderText;
            }
            else
            {
                var tag = resourceTreeNode.Tag as ResourceTreeNode;
                // The fallback reads Text, not HeaderText, of the tagged node.
                return tag?.Text;
            }
        }

        public static string GetToolTipText(this ResourceTreeNode resourceTreeNode)
        {
            if (resourceTreeNode.ToolTip != null)
            {
                return resourceTreeNode.ToolTip.ToString();
            }
            else
            {
                var tag = resourceTreeNode.Tag as ResourceTreeNode;
                return tag?.ToolTip?.ToString();
            }
        }
    }
}
