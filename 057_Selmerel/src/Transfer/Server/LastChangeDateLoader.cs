/*
 * Polls the database for the latest change time of nine tables plus the database's current UTC
 * time, at most once per poll interval, and publishes them as LastUpdateDates. Pulse is the entry
 * point: it throttles, calls GetLastChangeDates and records when it polled. The query is built
 * once by chaining one MAX query per table through Union links and appending a row with the
 * database clock. Rows are read back in that same order, so build order and read order must match.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server
{

	internal class LastChangeDateLoader
	{
		private readonly IServerComponentHost Host;
		private readonly int PollTimeInMiliseconds;
		IDbProvider _provider;
		public IDbProvider Provider => _provider ??= Host.DbInfo.GetProvider();
		private string _ChangeDateQuery;

		public LastChangeDateLoader(IServerComponentHost host, int pollTimeInMiliseconds)
		{
			Host = host;
			PollTimeInMiliseconds = pollTimeInMiliseconds;
			// Starting a day in the past makes the first Pulse poll at once for any interval
			// shorter than a day.
			LastPoll = DateTime.UtcNow.AddDays(-1);
		}
		string CurrentUtcDateFunction => Provider.CurrentUtcDateFunction;

		public LastUpdateDates LastUpdateDates { get; private set; }

		string ChangeDateQuery => _ChangeDateQuery ?? (_ChangeDateQuery = BuildChangeDateQuery());

		public void Pulse()
		{
			if ((DateTime.UtcNow - LastPoll).TotalMilliseconds < PollTimeInMiliseconds)
				return;
			try
			{
				LastUpdateDates = GetLastChangeDates();
			}
			catch (Exception ex)
			{
				Host.RaiseErrorEvent(new ErrorInfo(ex), null);
			}
			finally
			{
				// Set in finally so a failed poll also waits a full interval before the next try.
				LastPoll = DateTime.UtcNow;
			}
		}
		DateTime LastPoll;

		private LastUpdateDates GetLastChangeDates()
		{
			try
			{
				using (var conn = Host.CreateAndOpenConnection(HostConnectionUsage.Calculation))
				using (var cmd = Provider.CreateCommand(ChangeDateQuery))
				using (var reader = Provider.ExecuteReader(cmd, conn))
				{
					DateTime GetDate()
					{
						// MAX over a table with no rows yields NULL, which maps to the current
						// time minus a day.
						if (reader[0] is DBNull)
						{
							return DateTime.Now.AddDays(-1);
						}
						return reader.GetDateTime(0);
					}

					var dates = new LastUpdateDates();
					reader.Read();

					dates.JobQueue = GetDate();

					reader.Read();
					dates.JobInfo = GetDate();

					reader.Read();
					dates.ServerEvent = GetDate();

					reader.Read();
					dates.PendingFileDrop = GetDate();

					reader.Read();
					dates.ScheduledTask = GetDate();

					reader.Read();
					dates.ClusterSettings = GetDate();

					reader.Read();
					dates.ServerProfile = GetDate();

					reader.Read();
					dates.ServerRequestQueue = GetDate();

					reader.Read();
					dates.VirtualDataModelInfo = GetDate();

					reader.Read();
					// The tenth row is the appended current-date row, used below to measure clock
					// skew.
					dates.LastCheckDbCurrentDate = GetDate();

					AdjustForDatabaseAndServerTimeDifference(dates);
					return dates;
				}
			}
			catch (Exception ex)
			{
				Host.RaiseErrorEvent(new ErrorInfo(ex), null);
				return new LastUpdateDates();
			}
		}

		private void AdjustForDatabaseAndServerTimeDifference(LastUpdateDates dates)
		{
			// Example: the database reports 12:00:05 while the server clock reads 12:00:00, so
			// difference is 5 s and a JobInfo of 12:00:05 becomes 12:00:00. Only these four dates
			// are shifted; the others stay in database time.
			var difference = dates.LastCheckDbCurrentDate - DateTime.UtcNow;
			dates.JobInfo -= difference;
			dates.ServerEvent -= difference;
			dates.PendingFileDrop -= difference;
			dates.ScheduledTask -= difference;
		}

		private string BuildChangeDateQuery()
		{
			SqlQuery first = Build("JobQueue", "CreateDtTm", null);
			SqlQuery q = Build("JobInfo", "UpdateDtTm", first);
			q = Build("ServerEvent", "CreateDtTm", q);
			q = Build("PendingFileDrop", "LastMonitored", q);
			q = Build("ScheduledTask", "UpdateDtTm", q);
			q = Build("ClusterSettings", "UpdateDtTm", q);
			q = Build("ServerProfile", "UpdateDtTm", q);
			q = Build("ServerRequestQueue", "CreateDtTm", q);
			q = Build("VirtualDataModelInfo", "UpdateDtTm", q);

			SqlQuery q1 = new SqlQuery();
			// This last branch selects the database's own UTC time and becomes the tenth row.
			q1.Select.AddColumn(new SqlSnippet(CurrentUtcDateFunction), null);
			q.Union = new SqlUnion { UnionQuery = q1 };


			return Host.DbInfo.GenerateSql(first);
		}

		private SqlQuery Build(string tableName, string columnName, SqlQuery previous)
		{
			SqlQuery q = new SqlQuery(tableName);
			// Adds NOLOCK and READUNCOMMITTED hints to the FROM clause so the poll reads without
			// waiting on row locks.
			q.From.AddHints("NOLOCK", "READUNCOMMITTED");
			q.Select.AddColumn(new SqlFunction("MAX", new SqlColumn(columnName)));
			if (previous != null)
			{
				previous.Union = new SqlUnion { UnionQuery = q };
			}
			return q;
		}
	}
}
