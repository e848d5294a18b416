using DynamicsCrm.Ado.Net;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Creates one CRM record per execution from the fields the writer can create.
	/// </summary>
	internal class DbWriterCommandInsertDynamics : DbWriterCommandSingleDynamics
	{
		public DbWriterCommandInsertDynamics(CommandSetBase commandSet) : base(commandSet)
		{
		}

		protected override DatabaseAction DatabaseAction => DatabaseAction.Inserted;

		protected override void Write(SingleLoad loader, DynConnection connection, RecordObject record)
		{
			loader.Insert(connection, record, GetElementFlags((writer, index) => writer.IsCreatable(index)));
		}
	}
}
