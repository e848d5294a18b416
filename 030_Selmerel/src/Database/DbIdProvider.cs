/*
 * Hands out ascending ids backed by a database identity or sequence. Initialize reads the stored
 * current value into CurrentNumber, each claim increments that counter in memory, and close writes
 * the last claimed value back; terminate writes it back only when RollbackOnTerminate is false.
 * Subclasses supply the SQL that reads and sets the value. Each read or write opens its own
 * connection and rethrows any failure as a DbProviderException with the original message.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Database
{
	
	public abstract class DbIdProvider : Processor, IDbIdProvider
	{
		/// <summary>
		/// This is a field because Interlocked.Increment needs it by ref; it holds the last number
		/// handed out, not the next one.
		/// </summary>
		public long CurrentNumber;

		protected abstract string CommandTextGetCurrentValue
		{
			get;
		}

		protected abstract string CommandTextSetCurrentValue(long number);

		public bool RollbackOnTerminate { get; set; } = true;

		protected DbIdProvider(DatabaseInfo dbInfo, TableInfo tableInfo, string columnName = null)
		{
			DbInfo = dbInfo;
			TableOrSequence = tableInfo;
			ColumnName = columnName;
		}

		protected TableInfo TableOrSequence { get; }

		protected DatabaseInfo DbInfo { get; }

		protected IDbProvider Provider => DbInfo.GetProvider();

		protected string ColumnName { get; }

		public long GetCurrentNumber()
		{
			return CurrentNumber = RunFunction(OnGetNextNumber);
		}
			
		public void SetCurrentNumber(long number)
		{
			try
			{
				using (IDbConnection connection = DbInfo.CreateAndOpenConnection())
				{
					OnSetNextNumber(connection, number);
				}

				CurrentNumber = number;
			}
			catch (Exception ex)
			{
				throw new DbProviderException(ex.Message, ex);
			}
		}

		public long ClaimNextNumber()
		{
			// The increment is atomic, so concurrent callers each get a distinct number: after a
			// read of 100, the first claim returns 101 and the next returns 102.
			return System.Threading.Interlocked.Increment(ref CurrentNumber);
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			GetCurrentNumber();
		}

		private long RunFunction(Func<IDbConnection, long> func)
		{
			try
			{
				using (IDbConnection connection = DbInfo.CreateAndOpenConnection())
				{
					return func(connection);
				}
			}
			catch (Exception ex)
			{
				throw new DbProviderException(ex.Message, ex);
			}
		}

		protected long RunScalar(IDbConnection connection, string commandText, string description)
		{
			var retVal = SqlCommandWithDescription.RunScalar(DbInfo, commandText, description, TraceWriter, connection, null);
			// A null scalar is treated as 0, so claims then start at 1.
			if (retVal != null)
				return Convert.ToInt64(retVal);
			return 0L;
		}

		protected void RunNonQuery(IDbConnection connection, string commandText, string description)
		{
			SqlCommandWithDescription.Run(DbInfo, commandText, description, TraceWriter, connection, null);
		}

		protected long OnGetNextNumber(IDbConnection connection)
		{
			return RunScalar(connection, CommandTextGetCurrentValue, string.Format(Localizable.Strings.GettingCurrentValue_TableP0, TableOrSequence));
		}

		protected void OnSetNextNumber(IDbConnection connection, long number)
		{
			RunNonQuery(connection, CommandTextSetCurrentValue(number), string.Format(Localizable.Strings.SettingCurrentValue_TableP0_ValueP1, TableOrSequence, number));
		}

		protected override void OnClose()
		{
			base.OnClose();

			SetCurrentNumber(CurrentNumber);
		}

		protected override void OnTerminate()
		{
			base.OnTerminate();

			if (!RollbackOnTerminate)
				SetCurrentNumber(CurrentNumber);
		}
	}
}
