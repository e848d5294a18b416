/*
 * Extends the SQL query reader with a per-table run flag kept through the CDC provider. Open opens
 * the base reader, then under a process-wide lock fails if the provider reports the table already
 * running, and otherwise sets the flag. On close, the reader stores the run's time window and
 * clears the flag even when that update fails. Termination clears the flag too.
 */
using static Selmerel.Localization.Localizable;
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	internal class SqlQueryCdcReader : SqlQueryReader
	{
		public SqlQueryCdcReader(SqlQueryLayout recordLayout, IFlowRuntimeContext context) : base(recordLayout, context)
		{
		}

		/// <summary>
		/// UpdateLastRunTime reads its CDC time window from Query.
		/// </summary>
		public SqlQueryCdcReader(DataflowItemDataSourceSqlQuery query, IFlowRuntimeContext context) : this(query.Layout as SqlQueryLayout, context)
		{
			Query = query;
		}

		/// <summary>
		/// Static, so every instance in the process shares this one lock.
		/// </summary>
		private static readonly object _Locker = new object();
		public override void Open()
		{
			base.Open();

			// Checking and setting under one lock stops two readers in this process from both
			// passing the check for the same table.
			lock (_Locker)
			{
				CheckTableLock();
				SetTableLockStatus(true);
			}
		}

		private void CheckTableLock()
		{
			var opts = new CdcProviderOptions()
			{
				Table = DbInfo.TableInfo,
				DbInfo = DbInfo
			};

			var cdc = DbInfo.GetProvider().CreateCdcProvider(opts);

			if (cdc.IsTableAlreadyRunning())
			{
				throw new DbProviderException(Messages.CDCTableIsAlreadyInProgress.Text);
			}

		}

		private void SetTableLockStatus(bool status)
		{
			var opts = new CdcProviderOptions()
			{
				Table = DbInfo.TableInfo,
				DbInfo = DbInfo
			};

			var cdc = DbInfo.GetProvider().CreateCdcProvider(opts);

			// The provider's lock statement is turned into SQL and run as a non-query.
			var query = DbInfo.GetProvider().CreateSqlCodeGenerator(cdc.SetTableLock(status), null).GenerateSql();

			DbInfo.GetProvider().ExecuteNonQuery(query, DbInfo);

		}

		private void UpdateLastRunTime()
		{
			// The window runs from the last run's maximum time to the current run's maximum time.
			var opts = new CdcProviderOptions()
			{
				Table = DbInfo.TableInfo,
				DbInfo = DbInfo,
				UpperTime = Query.DbLayout.ReaderOptions.CdcInfo.CurrentRunMaxTime,
				LowerTime = Query.DbLayout.ReaderOptions.CdcInfo.LastRunMaxTime
			};

			var cdc = DbInfo.GetProvider().CreateCdcProvider(opts);

			var query = cdc.GenerateUpdateTimeQuery();

			var cmd = DbInfo.GetProvider().CreateSqlCodeGenerator(query, DbInfo).GenerateSql();

			DbInfo.GetProvider().ExecuteNonQuery(cmd, DbInfo);
		}

		protected override void OnClose()
		{
			try
			{
				base.OnClose();
				// The finally block releases the table flag even if recording the run time throws.
				// Any failure is rethrown as TransferException.
				try
				{
					UpdateLastRunTime();
				}
				finally
				{
					SetTableLockStatus(false);
				}
			}
			catch (Exception ex)
			{
				throw new TransferException(ex.Message, ex);
			}
		}

		protected override void OnTerminate()
		{
			base.OnTerminate();
			SetTableLockStatus(false);
			_Reader?.Close();
		}


	}
}
