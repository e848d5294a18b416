/*
 * Tree node for one CRUD operation on a table. It holds its own DbEndpointCrudInfo, and its label,
 * tooltip and icon are taken from that info.
 */
using Selmerel.Core;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public class CrudMethodNode : TreeNode
    {
        private DbEndpointCrudInfo CrudEndpointInfo;

        public CrudMethodNode(CrudDbInfo info, CrudOperationType method)
        {
            CrudEndpointInfo = new DbEndpointCrudInfo(info, method);
            Text = CrudEndpointInfo.Resource;
            ToolTipText = CrudEndpointInfo.Description;
            ImageKey = SelectedImageKey = TreeImageManager.GetSyncMethodImage(CrudEndpointInfo.Method.GetDescription().ToUpper());
        }

        public DbEndpointCrudInfo GetEndpointInfo()
        {
            // Returns the same instance on every call, so edits made through it stay on the node.
            return CrudEndpointInfo;
        }
    }
}
