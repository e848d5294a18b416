/*
 * Single-record update command: after base initialization, the helper builds the UPDATE text and
 * the parameter-to-object map into the shared command. The resulting SQL is then traced under the
 * LoadInsert trace event.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	internal class DbWriterCommandUpdate : DbWriterCommandSingle
	{
		public DbWriterCommandUpdate(CommandSetBase commandSet) : base(commandSet)
		{ }

		protected override DatabaseAction DatabaseAction => DatabaseAction.Updated;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			Helper.BuildUpdateCommand(TableWriterContext, DbCommand, ParamToObjMap);
			TraceWriter.WriteJobTraceSql(TraceEvent.LoadInsert,
				string.Format(Localizable.Messages.CommandCreated_DatabaseActionP0_CommandTextP1.Text, DatabaseAction, DbCommand.CommandText),
				DbCommand.CommandText);
		}
	}
}
