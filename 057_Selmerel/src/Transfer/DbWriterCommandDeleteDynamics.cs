using DynamicsCrm.Ado.Net;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Deletes one CRM record per execution, found by its primary key.
	/// </summary>
	internal class DbWriterCommandDeleteDynamics : DbWriterCommandSingleDynamics
	{
		public DbWriterCommandDeleteDynamics(CommandSetBase commandSet) : base(commandSet)
		{
		}

		protected override DatabaseAction DatabaseAction => DatabaseAction.Deleted;

		protected override void Write(SingleLoad loader, DynConnection connection, RecordObject record)
		{
			loader.Delete(connection, record);
		}
	}
}
