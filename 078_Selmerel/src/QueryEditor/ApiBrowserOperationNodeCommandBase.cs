/*
 * Shared step for operation-editing commands: it copies the edited RestOperation into the node's
 * Tag, but only for a RestOperationNode, and returns the node in every case.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    internal abstract class ApiBrowserOperationNodeCommandBase : ApiBrowserCommandBase
    {
        protected TreeNode UpdateOperationNode(OpenApiSetting openApiSetting)
        {
            if (openApiSetting.TreeNode is RestOperationNode)
                openApiSetting.TreeNode.Tag = openApiSetting.RestOperation;

            return openApiSetting.TreeNode;
        }
    }
}
