/*
 * Single-record delete command: after base initialization, the helper builds the DELETE text and
 * the parameter-to-object map into the shared command. The resulting SQL is then traced under the
 * LoadInsert trace event.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	internal class DbWriterCommandDelete : DbWriterCommandSingle
	{
		public DbWriterCommandDelete(CommandSetBase commandSet) : base(commandSet)
		{ }

		protected override DatabaseAction DatabaseAction => DatabaseAction.Deleted;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			Helper.BuildDeleteCommand(TableWriterContext, DbCommand, ParamToObjMap);

			TraceWriter.WriteJobTraceSql(TraceEvent.LoadInsert,
				string.Format(Localizable.Messages.CommandCreated_DatabaseActionP0_CommandTextP1.Text, DatabaseAction, DbCommand.CommandText),
				DbCommand.CommandText);
		}
	}
}
