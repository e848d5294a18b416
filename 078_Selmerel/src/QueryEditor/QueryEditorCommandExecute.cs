/*
 * Runs the SQL batches of the selected query editor on a worker thread and is bound to F5 and
 * Ctrl+E. It connects first when the editor has connection details but no open connection.
 */
using Selmerel.Core;
using System.Windows.Media;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
	public class QueryEditorCommandExecute : QueryEditorCommandBase
	{
		
		public QueryEditorCommandExecute()
		{
			this.Name = "ExecuteQuery";
			this.Descriptor = Localizable.Commands.QueryEditorCommandExecute;

			this.ShortcutKeys.Add(AKeys.F5);
			this.ShortcutKeys.Add(AKeys.Control | AKeys.E);
			ImageSource smallImage = IconManager.GetImage(Localizable.Images.Run16);
			object largeImage = smallImage;

			ToolbarImage =  smallImage;
			MenuImage = largeImage;
		}

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		
		protected override void Perform()
		{
			if (ExecutionControl == null || ExecutionControl.DbInfo == null)
				return;
			
			// The terminator is set before CommandBatches is read, so the batches are read from
			// the editor after the current provider's terminator has been set.
			Editor.sqlEditor.BatchTerminatorToken = ExecutionControl.DbInfo.GetProvider().CommandTerminator;

			var commands = Editor.CommandBatches;

			if (commands == null || commands.Length == 0)
				return;

			if (ExecutionControl.Connection == null)
			{
				// Asks for details again. A cancelled dialog sets DbInfo to null and stops the
				// run, even though details were set before.
				ExecutionControl.DbInfo = GetDbInfo(true);
				if(ExecutionControl.DbInfo != null)
					ExecutionControl.Connection = OpenConnection(ExecutionControl.DbInfo);

				if (ExecutionControl.Connection == null)
					return;
			}

			// The context carries the editor's own connection, so the worker leaves it open after
			// the run.
			ExecuteAsync(new QueryContext(commands, ExecutionControl.Controller, ExecutionControl.Connection) {DbInfo = ExecutionControl.DbInfo});
		}
	}
}
