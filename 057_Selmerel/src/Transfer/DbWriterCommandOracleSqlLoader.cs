/*
 * Oracle SQL*Loader bulk command. The table-writer context from the base gets the SQL*Loader batch
 * size and the direct-load flag. It gets the UNC form of the log file path only when error logging
 * is enabled.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	internal class DbWriterCommandOracleSqlLoader : DbWriterCommandBulkLoadWithTableWriter
	{
		public DbWriterCommandOracleSqlLoader(CommandSetBase commandSet) : base(commandSet)
		{ }

		protected override ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context)
		{
			return new TableWriterOracleSqlLoader(context);
		}

		protected override TableWriterContext CreateTableWriterContext()
		{
			var context = base.CreateTableWriterContext();
			context.BatchSize = WriterOptions.SQLLoaderBatchSize;
			if (WriterOptions.LogSQLLoaderErrors)
			{
				context.LogFilePath = WriterOptions.SQLLoaderLogFilePath.UncPath;
			}
			context.DirectLoad = WriterOptions.DirectLoad;
			return context;
		}
	}
}
