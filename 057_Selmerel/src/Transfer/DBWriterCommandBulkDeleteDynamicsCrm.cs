namespace Selmerel.Transfer
{
	/// <summary>
	/// Deletes for the bulk option. The CRM import the bulk loader uses only creates and updates,
	/// so each record is deleted on its own.
	/// </summary>
	internal class DBWriterCommandBulkDeleteDynamicsCrm : DbWriterCommandDeleteDynamics
	{
		public DBWriterCommandBulkDeleteDynamicsCrm(CommandSetBase commandSet) : base(commandSet)
		{
		}
	}
}
