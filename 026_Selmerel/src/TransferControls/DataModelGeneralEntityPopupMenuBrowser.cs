/*
 * Builds the browser's entity popup menu by overriding steps of the base entity menu builder: a
 * view-in-document command at the top, delete and clipboard commands after the base edit commands,
 * and database commands for the current action. Two commands appear only while the selected
 * document is a virtual data-model window.
 */
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.UserInterface;

namespace Selmerel.TransferControls
{
	internal class DataModelGeneralEntityPopupMenuBrowser : DataModelGeneralEntityPopupMenuBuilderBase
	{
		protected override void AddTopMenu()
		{
			_Commands.Add(new DataModelBrowserViewInDocument());
		}

		protected override void AddActionPropertiesCommands()
		{
			base.AddActionPropertiesCommands();

			if (IdeManager.SelectedDocument is DocumentWindowDataModelVirtualWpf) _Commands.Add(new DataModelVirtualCommandRefreshLayouts());
		}

		protected override void AddEditCommands()
		{
			base.AddEditCommands();
			_Commands.Add(new DataModelBrowserEntityDelete());
			_Commands.Add(new CommandEditCut());
			_Commands.Add(new CommandEditCopy());
			_Commands.Add(new StandardCommandEditPaste());
		}

		protected override void AddDatabaseCommands()
		{
			_Commands.Add(null);
			// The database-table submenu is added only for item data that supports viewing table
			// data and schema, and each subcommand gets the current action and selection. The
			// query window needs only database info, so it can appear without the submenu.
			if (_Action?.ItemData is ISupportsViewTableDataAndSchema)
			{
				var dbTable = new DataModel2CommandDatabaseTable();
				_Commands.Add(dbTable);

				if (IdeManager.SelectedDocument is DocumentWindowDataModelVirtualWpf) _Commands.Add(new FlowCommandRenameToMatchTableName());

				dbTable.SubCommands.Add(new DataModel2CommandShowTableInDbBrowser() { Action = _Action, Actions = _Actions });
				dbTable.SubCommands.Add(new DataModel2CommandViewTable() { Action = _Action, Actions = _Actions });
				dbTable.SubCommands.Add(new DataModel2CommandViewSchema() { Action = _Action, Actions = _Actions });
				dbTable.SubCommands.Add(new DataModel2CommandCreateTable() { Action = _Action, Actions = _Actions });
				dbTable.SubCommands.Add(new DataModel2CommandTruncateTable() { Action = _Action, Actions = _Actions });
				_Commands.Add(null);
			}
			if (_Action?.ItemData is IHasDbInfo)
			{
				_Commands.Add(new DataModel2CommandOpenQueryWindow() { Action = _Action, Actions = _Actions });
			}
		}
	}
}
