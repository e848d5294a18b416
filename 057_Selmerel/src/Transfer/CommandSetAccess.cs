namespace Selmerel.Transfer
{
	/// <summary>
	/// Commands for Access, Excel and OleDb drivers that take no parameters: inserts are written as
	/// literal INSERTs, or loaded from a delimited file when bulk insert is chosen.
	/// </summary>
	internal class CommandSetAccess : CommandSetBase
	{
		public CommandSetAccess(DbWriterBase writer, DbWriteStrategyBase writeStrategy, DbLayout layout)
			: base(writer, writeStrategy, layout)
		{
		}

		protected override DbWriterCommandBase CreateInsertCommand()
		{
			if (!WriteStrategy.NeedsInsert)
				return new DbWriterCommandNull(this);

			return Options.UseBulkInsert
				? new DBWriterCommandBulkInsertAccess(this)
				: new DbWriterCommandInsertAccess(this);
		}
	}
}
