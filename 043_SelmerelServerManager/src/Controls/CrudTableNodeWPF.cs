/*
 * Tree node for a database table that expands lazily into five CRUD operation nodes. Fill loads
 * the table schema through the database's provider and stores it in the CrudDbInfo shared by all
 * child nodes. It returns the new nodes instead of adding them itself.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager.Controls
{
    public class CrudTableNodeWPF : TreeViewNodeViewModel
    {
        public bool NeedsFilling { get; private set; } = true;
        private readonly CrudDbInfo _crudInfo = new CrudDbInfo();

        public CrudTableNodeWPF(TableInfo table, DatabaseInfo dbInfo, TreeViewBaseWPF treeView) : base(treeView)
        {
            _crudInfo.DbInfo = dbInfo;
            _crudInfo.TableInfo = table;
            // Falls back to the action name when the table has no name.
            HeaderText = table.Name ?? table.ActionName;
            Tag = _crudInfo;

            NeedsFilling = true;
            IsExpanded = true;
        }

        public List<TreeViewNodeViewModel> Fill()
        {
            try
            {
                var schema = _crudInfo.DbInfo.GetProvider().GetTableSchema(_crudInfo.TableInfo, _crudInfo.DbInfo);
                var treeViewNodes = new List<TreeViewNodeViewModel>();
                // A null or empty schema yields an empty list.
                if (schema == null || schema.Columns.Count == 0)
                    return new List<TreeViewNodeViewModel>();

                _crudInfo.Table = schema;
                // Existing children are cleared only after a usable schema is found; an empty
                // schema leaves them in place.
                TreeItems.Clear();
                treeViewNodes.Add(AddCrudMethodNode(CrudOperationType.Post));
                treeViewNodes.Add(AddCrudMethodNode(CrudOperationType.GetById));
                treeViewNodes.Add(AddCrudMethodNode(CrudOperationType.PutById));
                treeViewNodes.Add(AddCrudMethodNode(CrudOperationType.DeleteById));
                treeViewNodes.Add(AddCrudMethodNode(CrudOperationType.Upsert));
                // Set only on success, so an empty schema or an exception leaves the node marked
                // for another fill.
                NeedsFilling = false;
                return treeViewNodes;
            }
            catch (Exception exception)
            {
                // Any exception is shown to the user and turned into an empty list.
                InfoBoxWPF.ShowError(exception);
                return new List<TreeViewNodeViewModel>();
            }
        }

        private TreeViewNodeViewModel AddCrudMethodNode(CrudOperationType operationType)
        {
            return new CrudMethodNodeWPF(_crudInfo, operationType, TreeView);
        }
    }
}
