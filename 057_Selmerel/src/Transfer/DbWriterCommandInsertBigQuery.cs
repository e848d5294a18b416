using Selmerel.Core;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Inserts one record per execution into BigQuery with the parameterized INSERT that the
	/// BigQuery provider runs as a query job.
	/// </summary>
	internal class DbWriterCommandInsertBigQuery : DbWriterCommandInsert
	{
		public DbWriterCommandInsertBigQuery(CommandSetBase commandSet) : base(commandSet)
		{ }
	}
}
