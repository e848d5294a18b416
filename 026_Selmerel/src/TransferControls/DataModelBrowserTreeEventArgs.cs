/*
 * Carries data for data model browser tree events. Each constructor fills only its own fields, so
 * the other fields stay null.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class DataModelBrowserTreeEventArgs : EventArgs
	{
		public string EntityName;
		public NodesCollection Nodes;
		public FlowDocumentItemAction Action;
		public IDbMetaObject Table;
		public EntityNode EntityNode;

		public DataModelBrowserTreeEventArgs(string name)
		{
			EntityName = name;
		}

		public DataModelBrowserTreeEventArgs(NodesCollection nodes)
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
