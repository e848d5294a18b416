using System;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using Microsoft.Data.Sqlite;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Packaging;

namespace Selmerel.Database
{
    [DbProvider(FactoryName: "Sqlite", DataProviderType: DataProviderType.Sqlite, DisplayName: "SQLite", IsRemotable = false)]
    public class SqliteDbProviderDriver : DbProviderDriverBase
    {
        public SqliteDbProviderDriver() : base(new SqliteDataTypes(), SQLiteFactory.Instance)
        {            
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new SqliteConnectionStringBuilder();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new SqliteDbProvider(this);
        }

        public override void CreateDatabase(params object[] values)
        {
            // Open a connection to an empty database.

            string databasePath = (string)values[0];
            // values[0] is the path, values[1] an optional DatabaseInfo, and values[2] an optional
            // flag that defaults to true. These casts run before the try, so a missing path or a
            // wrong type throws without being wrapped.
            var dbInfo = (DatabaseInfo)(values.Length > 1 ? values[1] : null);
            bool configureForFasterQuery = values.Length > 2 ? (bool)values[2] : true;

            try
            {
                // The stream is disposed at once; only the act of opening it with FileMode.Create
                // at the path is needed.
                var cpFileStream = CPFileStream.Create(databasePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, null);
                cpFileStream.Dispose();

                // Without a DatabaseInfo, a minimal one naming the path as a SQLite database is
                // used to open the connection.
                var defaultDbInfo = dbInfo ?? new DatabaseInfo
                {
                    Database = databasePath,
                    DataProvider = DataProviderType.Sqlite,
                };

                if (configureForFasterQuery)
                {
                    using (var connection = Provider.CreateAndOpenConnection(defaultDbInfo, null))
                        SetupForFastQuery(connection);
                }              
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        public void SetupForFastQuery(System.Data.IDbConnection connection)
        {
            // synchronous=OFF stops waiting for writes to reach disk, and journal_mode=OFF drops
            // the rollback journal. EXCLUSIVE locking keeps the file held by this connection after
            // first access. cache_size allows 10000 pages of 4096 bytes, about 41 MB. page_size
            // only takes effect while the database is empty, which is true of the file just
            // created.
            string[] sqlStatements = new string[]
            {
                "PRAGMA synchronous=OFF",
                "PRAGMA journal_mode=OFF",
                "PRAGMA count_changes=OFF",
                "PRAGMA temp_store=MEMORY",                
                "PRAGMA page_size = 4096",
                "PRAGMA cache_size=10000",
                "PRAGMA locking_mode=EXCLUSIVE"
            };

            try
            {
                using (var command = this.CreateCommand())
                {
                    foreach (var item in sqlStatements)
                    {
                        // One command is reused for every statement, each run on the given
                        // connection. A failure stops the remaining statements and is rethrown as
                        // DbProviderException.
                        command.Connection = (DbConnection)connection;
                        command.CommandText = item;
                        Provider.ExecuteNonQuery(command);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }
    }


    /// <summary>
    /// Uses the same type list, builder and provider as SqliteDbProviderDriver, but on the
    /// Microsoft.Data.Sqlite factory. It has no DbProvider attribute and no CreateDatabase
    /// override.
    /// </summary>
    public class SqliteDbProviderDriverNetCore : DbProviderDriverBase
    {
        public SqliteDbProviderDriverNetCore() : base(new SqliteDataTypes(), SqliteFactory.Instance)
        {
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new SqliteConnectionStringBuilder();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new SqliteDbProvider(this);
        }
    }
}
