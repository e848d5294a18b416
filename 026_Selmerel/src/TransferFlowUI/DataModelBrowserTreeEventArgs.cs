/*
 * Event data for data model browser tree events, with one constructor for each shape: a name, a
 * set of tree items, an action with an entity node, or a table with an entity node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Each constructor fills only its own fields and leaves the rest at their defaults, so a
    /// handler must know which shape it was given.
    /// </summary>
    public class DataModelBrowserTreeEventArgs : EventArgs
    {
        public FlowDocumentItemAction Action;
        public string EntityName;
        public EntityNode EntityNode;
        public IList<TreeViewItem> Nodes;
        public IDbMetaObject Table;

        public DataModelBrowserTreeEventArgs(string name)
        {
            EntityName = name;
        }

        public DataModelBrowserTreeEventArgs(IList<TreeViewItem> nodes)
        {
            Nodes = nodes;
        }

        public DataModelBrowserTreeEventArgs(FlowDocumentItemAction action, EntityNode node)
        {
            Action = action;
            EntityNode = node;
        }

        public DataModelBrowserTreeEventArgs(IDbMetaObject table, EntityNode node)
        {
            Table = table;
            EntityNode = node;
        }
    }
}
