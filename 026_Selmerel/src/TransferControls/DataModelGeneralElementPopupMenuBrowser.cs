/*
 * Extends the shared element menu for the browser: after the base commands it adds a group with
 * rename and delete for the table, then a group that replaces it with a date- or time-dimension
 * relationship, with null entries between the groups.
 */
using System.Collections.Generic;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	internal class DataModelGeneralElementPopupMenuBrowser : DataModelGeneralElementPopupMenuBuilderBase
	{
		public override List<ICommand> GetElementPopupCommands(IFlowItemData table, List<IMetaElementWithKey> elements)
		{
			var commands = base.GetElementPopupCommands(table, elements);
			commands.Add(null);
			commands.Add(new DataModelBrowserEntityRename() {Table = table});
			commands.Add(new DataModelBrowserEntityDelete() {Table = table});
			commands.Add(null);
			commands.Add(new DataModelBrowserReplaceWithDateDimRelationship() { Table = table });
			commands.Add(new DataModelBrowserReplaceWithTimeDimRelationship() { Table = table });
			return commands;
		}
	}
}
