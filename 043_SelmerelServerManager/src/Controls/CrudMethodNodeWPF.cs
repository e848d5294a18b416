/*
 * Tree node for one CRUD operation on a table. It wraps an endpoint description built from the
 * shared table info and exposes the endpoint's resource, its description as the tooltip, and a
 * method icon.
 */
using System;
using Selmerel.Core;
using Selmerel.BaseControls;

namespace Selmerel.ServerManager.Controls
{
    public class CrudMethodNodeWPF : TreeViewNodeViewModel
    {
        private readonly DbEndpointCrudInfo CrudEndpointInfo;
        public string Resource { get; private set; }

        public CrudMethodNodeWPF(CrudDbInfo info, CrudOperationType method, TreeViewBaseWPF treeView) : base(treeView)
        {
            CrudEndpointInfo = new DbEndpointCrudInfo(info, method);
            Resource = CrudEndpointInfo.Resource;
            ToolTip = CrudEndpointInfo.Description;

            // The icon key is the operation's enum description in upper case.
            ImageKey = TreeImageManager.GetSyncMethodImage(EnumProcessor.GetDescription(CrudEndpointInfo.Method).ToUpper());
        }

        public DbEndpointCrudInfo GetEndpointInfo()
        {
            return CrudEndpointInfo;
        }
    }
}
