/*
 * Records trace items in a SQL Server CE database file at the given path. Initialization creates
 * the file, then the trace table with its index, then opens one connection and one transaction
 * that every later write reuses. Each write inserts an item inside that shared transaction. The
 * rows are committed only when the processor closes. Terminate and dispose both lead to Close.
 */
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Oql
{
	public class TraceDb : Processor
	{
		public TraceDb(string filePath)
		{
			this.FilePath = filePath;
			DbInfo = new DatabaseInfo();
		    DbInfo.DataProvider = DataProviderType.SqlServerCe;
			DbInfo.Database = this.FilePath;
			this.Provider = DbInfo.GetProvider();
		}

		public void Write(TraceItem item)
		{
			// All writers share one connection and one transaction, so the lock lets only one
			// insert run at a time. A write before initialization fails on the missing insert
			// command and is reported, not thrown.
			lock(this._Locker)
			{
			    try
			    {
			        this.Insert.ExecuteNonQuery(item, this.Connection, this.Transaction);
			    }
			    catch (System.Exception ex)
			    {
			        this.RaiseUnhandledException(ex);
			    }
			}

		}

		protected override void OnInitialize()
		{
		    try
		    {
		        base.OnInitialize();
		        // Order matters: the file and tables must exist before the long-lived connection
		        // opens and the insert command is built against them.
		        this.CreateDatabase();
		        this.Connection = DbInfo.CreateAndOpenConnection(-1, HostConnectionUsage.Other);
		        // This transaction stays open until OnClose, so inserted rows are committed only
		        // then.
		        this.Transaction =
		            this.Provider.BeginTransaction(Connection, "Tracer", IsolationLevel.Unspecified);
		        this.CreateInsertCommand();
		    }
			catch (System.Exception ex)
			{
				RaiseUnhandledException(ex);
			}
		}

		private void CreateInsertCommand()
		{
			Insert = new SqlCommandWithParamInsert(typeof(TraceItem), this.DbInfo);
		}

		private void CreateDatabase()
		{
			((ICreatesDatabase)this.Provider).CreateDatabase(this.FilePath, null, true);
			CreateTables();
		}

		private void CreateTables()
		{
			var ddls = GetDDls();
			var persister = DbInfo.GetProvider();
			// Tables are built on a separate, short-lived connection whose transaction commits
			// before the writer connection is opened.
			using (var connection = DbInfo.CreateAndOpenConnection(-1, HostConnectionUsage.Other))
			{
				using (var transaction = connection.BeginTransaction())
				{
					foreach (var ddl in ddls)
						persister.ExecuteNonQuery(ddl, connection, transaction);
					transaction.Commit();
				}
			}
		}

		private IEnumerable<string> GetDDls()
		{
			List<string> ddls = new List<string>();
			ddls.AddRange(GetDDls(typeof(TraceItem)));
			return ddls.ToArray();
		}

		private IEnumerable<string> GetDDls(System.Type type)
		{
			PersisterSqlCodeDomBuilder builder = new PersisterSqlCodeDomBuilder(type, DbInfo);
			var createTable = builder.BuildCreateTable(type, null, null);
			string ddl = DbInfo.CreateSqlCodeGenerator(createTable).GenerateSql();
			var tableInfo = PersisterSqlCodeDomBuilder.GetTableInfo(type, DbInfo, null);
			// The index is named "IDX" plus the table name and covers the Id and JobId columns.
			Selmerel.Core.Index index = new Selmerel.Core.Index {Name = "IDX" + tableInfo.Name, TableName = tableInfo.Name, TableSchema = tableInfo.Schema};
			index.AddColumn("Id,JobId", false);
			string indexCreationDdl = DbInfo.GetProvider().GetCreateIndexScript(index);
			return new string[] { ddl, indexCreationDdl };
		}

		protected override void OnClose()
		{
			// Commits every row written since initialization; it is skipped if setup failed before
			// a transaction began.
			if (Transaction != null)
			    Provider.CommitTransaction(Transaction,"Tracer");
			Connection?.Close();
	        base.OnClose();
		}

		protected override void OnTerminate()
		{
			Close();
			base.OnTerminate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
			base.Dispose(disposing);
		}


		private readonly string FilePath;
		private readonly DatabaseInfo DbInfo;
		private readonly IDbProvider Provider;
		private readonly object _Locker = new object();
		private SqlCommandWithParamInsert Insert;
		private IDbConnection Connection;
		private IDbTransaction Transaction;
	}
}
