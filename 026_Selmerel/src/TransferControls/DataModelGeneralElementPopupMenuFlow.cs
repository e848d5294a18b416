/*
 * Builds the element popup menu for the flow tree from a single field, which is wrapped in a list
 * for the base builder; the command list and the node are kept on the instance.
 */
using System.Collections.Generic;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface;

namespace Selmerel.TransferControls
{
	internal class DataModelGeneralElementPopupMenuFlow : DataModelGeneralElementPopupMenuBuilderBase
	{
		protected IFlowTreeNode _Node;
		public List<ICommand> GetElementPopupCommands(DataModelItemDataEntityTable table, DbLayoutField element,IFlowTreeNode node)
		{
			var elements =new List<IMetaElementWithKey>() { element };
			_Commands = base.GetElementPopupCommands(table, elements);
			_Node = node;

			// Without a tree node only the base commands are returned; with one, the rename,
			// remove and date/time-dimension replacement commands bound to that node are appended.
			if (_Node == null) return _Commands;

			_Commands.Add(null);
			_Commands.Add(new FlowCommandTreeNodeRenameElement(_Node));
			_Commands.Add(new FlowCommandTreeNodeRemoveElement(_Node));
			_Commands.Add(null);
			_Commands.Add(new DataModelFlowCommandReplaceWithDateDimension(_Node));
			_Commands.Add(new DataModelFlowCommandReplaceWithTimeDimension(_Node));
			return _Commands;
		}
	}
}
