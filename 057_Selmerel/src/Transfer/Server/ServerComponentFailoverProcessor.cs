using System;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server
{
	/// <summary>
	/// Periodic component that unassigns queued jobs whose server is no longer running, unless
	/// failover is delayed.
	/// </summary>
	internal class ServerComponentFailoverProcessor : ServerComponentBase
	{
		#region Members

		private string _presumedFailureSql;
		
		#endregion

		#region Constructors

		public ServerComponentFailoverProcessor(IServerComponentHost host) : base(host)
		{
			PulseCount = 30;
			// Built once here, so the cutoff time in the WHERE clause is fixed at construction and
			// does not move with later pulses.
			BuildPresumedFailedSql();
		}

		#endregion

		#region Props

		private readonly int _inactivitySeconds = 600;
		public DateTime DelayFailoverTill { get; set; }

		protected override ServerComponentTypes ComponentType => ServerComponentTypes.FailoverProcessor;

		#endregion

		#region Methods

		private void BuildPresumedFailedSql()
		{
			var persister = new PersisterSqlCodeDomBuilder(typeof (ServerHealthInfo), Host.DbInfo);
			var serverInfo = new ServerHealthInfo {Status = ServerStatus.PresumedFailed};
			var sqlUpdate = persister.BuildUpdateCodeDom(serverInfo, new[] { "READPAST", "ROWLOCK", "UPDLOCK" });

			sqlUpdate.Where.AddBinaryExpression("Status", Host.Name, SqlBinaryOperatorType.Equal);
			// Cutoff is construction time minus 600 seconds; a server built at 12:10:00 matches
			// rows checked in before 12:00:00.
			sqlUpdate.Where.AddBinaryExpression("LastCheckIn", DateTime.UtcNow.AddSeconds(-_inactivitySeconds), SqlBinaryOperatorType.LessThan);

			_presumedFailureSql = persister.GenerateSqlText(sqlUpdate);
		}

		protected override void Pulse()
		{
			// skip execution till timeout
			if (DateTime.Now < DelayFailoverTill) return;

			ManageServerFailure();
			UnassignOrphanJobs();
		}

		private void ManageServerFailure()
		{
		}

		// NOTE:
		// Although PG has "SKIP LOCKED" option that offers multi-tasking with SELECT statements, it is not
		// implemented in our persister. Adding it to the persister is a substantial change. The only place
		// on the application where this feature would be useful is the orphan job handling below, and a
		// lock timeout exception could easily be handled there.
		//
		// Please note that, "https://www.postgresql.org/docs/11/sql-select.html" say, 'SKIP LOCKED ... Thus,
		// it is not suitable for general purpose work, but can be used to avoid lock contention with multiple
		// consumers accessing a queue-like table.'
		private void UnassignOrphanJobs()
		{
			try
			{
				using (var conn = Host.CreateAndOpenConnection(HostConnectionUsage.Persistence))
				using (var trans = conn.BeginTransaction())
				{
					var persister = new JobQueuePersister(Host);
					// Runs inside the transaction so the unassignment is only kept if Commit is
					// reached.
					int unassignCount = persister.UnassignOrphanJobs(conn, trans);
					if (unassignCount > 0)
					{
						RaiseInfoEvent("{0} jobs were unassigned. These jobs were queued on servers that are not running.", unassignCount);
					}

					// Commit follows the event, so a failure while raising it rolls back the
					// unassignment.
					trans.Commit();
				}
			}
			catch (Exception e)
			{
				// Errors are reported and swallowed so the next pulse simply tries again.
				var errorInfo = new ErrorInfo(e)
				{
					Message = string.Format(Localization.Localizable.Messages.ErrorOccurredDuringFailoverProcessing_P0.Text, e.Message)
				};

				RaiseErrorEvent(errorInfo);
			}
		}

		#endregion
	}
}
