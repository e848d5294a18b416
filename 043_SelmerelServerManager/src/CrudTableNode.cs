/*
 * Tree node for one table that delays loading its schema until Fill, which then adds one method
 * node per CRUD operation built from this node's CrudDbInfo.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public class CrudTableNode : TreeNode
    {
        private readonly CrudDbInfo CrudInfo = new CrudDbInfo();
        public bool NeedsFilling { get; private set; }

        /// <summary>
        /// Labelled with the table's name, falling back to ActionName when the name is null.
        /// </summary>
        public CrudTableNode(TableInfo table, DatabaseInfo dbInfo) : base(table.Name ?? table.ActionName)
        {
            // CrudDbInfo is filled field by field here; every method node copies its values into
            // its own endpoint info.
            CrudInfo.DbInfo = dbInfo;
            ImageKey = SelectedImageKey = "Table";

            NeedsFilling = true;

            CrudInfo.TableInfo = table;
            // Placeholder child so the node shows an expand marker before Fill runs.
            Nodes.Add("<Empty>");
        }

        public void Fill()
        {
            try
            {
                var provider = CrudInfo.DbInfo.GetProvider();
                var table = provider.GetTableSchema(CrudInfo.TableInfo, CrudInfo.DbInfo);
                // A table with no columns keeps its placeholder and NeedsFilling stays true, so
                // the next expand or check tries again. A thrown error leaves the node in the same
                // state.
                if (table.Columns.Count == 0)
                    return;

                CrudInfo.Table = table;

                Nodes.Clear();
                // The five method nodes start with the table's own check state.
                Nodes.Add(new CrudMethodNode(CrudInfo, CrudOperationType.Post) { Checked = Checked });
                Nodes.Add(new CrudMethodNode(CrudInfo, CrudOperationType.GetById) { Checked = Checked });
                Nodes.Add(new CrudMethodNode(CrudInfo, CrudOperationType.GetAll) { Checked = Checked });
                Nodes.Add(new CrudMethodNode(CrudInfo, CrudOperationType.PutById) { Checked = Checked });
                Nodes.Add(new CrudMethodNode(CrudInfo, CrudOperationType.DeleteById) { Checked = Checked });
                NeedsFilling = false;
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
            }
        }
    }
}
