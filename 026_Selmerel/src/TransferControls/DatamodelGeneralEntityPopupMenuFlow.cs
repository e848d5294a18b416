/*
 * Flow-side entity popup menu that overrides only the database step of the base builder.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.UserInterface;

namespace Selmerel.TransferControls
{
	internal class DatamodelGeneralEntityPopupMenuFlow : DataModelGeneralEntityPopupMenuBuilderBase
	{
		protected override void AddDatabaseCommands()
		{
			// This builds the same table submenu as the browser menu, but with no leading null
			// entry and no rename-to-table-name command. The query window command depends only on
			// database info being present.
			if (_Action?.ItemData is ISupportsViewTableDataAndSchema)
			{
				var dbTable = new DataModel2CommandDatabaseTable();
				_Commands.Add(dbTable);
				dbTable.SubCommands.Add(new DataModel2CommandShowTableInDbBrowser() {Action = _Action, Actions = _Actions});
				dbTable.SubCommands.Add(new DataModel2CommandViewTable() {Action = _Action, Actions = _Actions});
				dbTable.SubCommands.Add(new DataModel2CommandViewSchema() {Action = _Action, Actions = _Actions});
				dbTable.SubCommands.Add(new DataModel2CommandCreateTable() {Action = _Action, Actions = _Actions});
				dbTable.SubCommands.Add(new DataModel2CommandTruncateTable() {Action = _Action, Actions = _Actions});
				_Commands.Add(null);
			}
			if (_Action?.ItemData is IHasDbInfo)
			{
				_Commands.Add(new DataModel2CommandOpenQueryWindow() {Action = _Action, Actions = _Actions});
			}
		}
	}
}
