namespace Selmerel.Transfer
{
	/// <summary>
	/// Base for commands that write the records of each batch to the database in one array
	/// operation; batching and the writer thread come from DbWriterCommandBatch.
	/// </summary>
	internal abstract class DbWriterCommandArrayWrite : DbWriterCommandBatch
	{
		protected DbWriterCommandArrayWrite(CommandSetBase commandSet) : base(commandSet)
		{
		}
	}
}
