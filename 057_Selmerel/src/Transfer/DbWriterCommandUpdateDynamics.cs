using DynamicsCrm.Ado.Net;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Updates one CRM record per execution with the fields the writer can update; the record is
	/// found by its primary key.
	/// </summary>
	internal class DbWriterCommandUpdateDynamics : DbWriterCommandSingleDynamics
	{
		public DbWriterCommandUpdateDynamics(CommandSetBase commandSet) : base(commandSet)
		{
		}

		protected override DatabaseAction DatabaseAction => DatabaseAction.Updated;

		protected override void Write(SingleLoad loader, DynConnection connection, RecordObject record)
		{
			loader.Update(connection, record, GetElementFlags((writer, index) => writer.IsUpdateable(index)));
		}
	}
}
