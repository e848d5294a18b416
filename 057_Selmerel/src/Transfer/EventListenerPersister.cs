/*
 * Saves an EventListener as an upsert keyed by name. The listener is validated first, including a
 * check that its action file fits its event type as a real-time file. It is then updated when a
 * row with the same Name exists, and inserted through the base persister otherwise.
 */
namespace Selmerel.Transfer
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using Selmerel.Core;
	using Selmerel.DataModel;
	using Selmerel.Localization;
	using Selmerel.Oql;
	using Selmerel.Persistence;

	public class EventListenerPersister : DbPersisterWithParams<EventListener>
	{
		public EventListenerPersister(DatabaseInfo dbInfo) : base(dbInfo, false, false, true)
		{
		}

		/// <summary>
		/// Matches on Name only, not Id, so a listener with a new Id but an existing name counts as
		/// present.
		/// </summary>
		public bool ListenerExists(EventListener listener, IDbConnection connection, IDbTransaction transaction = null)
		{
			var sql = "SELECT 'x' FROM EventListener WHERE Name = @Name";
			using (var command = Provider.CreateCommand(sql))
			{
				command.Connection = connection;
				command.Transaction = transaction;
				command.Parameters.Add(Provider.CreateParameter("Name", CoreDbType.NVarChar));
				Provider.SetParameterValue(command, 0, listener.Name);
				return Provider.ExecuteScalar(command) != null;
			}
		}

		public override int Save(EventListener listener, IDbConnection connection, IDbTransaction transaction = null)
		{

			var messages = listener.Verify();
			// The file consistency check runs only when basic verification found nothing, and only
			// the first message is thrown.
			if (messages.Count == 0)
			{
				messages.AddRange( listener.VerifyEventTypeAndFileConsistency(listener.ActionFilePath, listener.EventType, FileType.RealTime));
			}

			if (messages.Count > 0)
			{
				throw new TransferException(messages[0].Message);
			}

			if (ListenerExists(listener, connection, transaction))
			{
				return Update(listener, connection, transaction);
			}

			return base.Save(listener, connection, transaction);
		}
	}
}
