/*
 * Creates a fresh SQLite file holding tables for element, segment, message and composite element
 * records. CreateDb deletes any existing file and stores the DatabaseInfo in DbInfo, which
 * CreateTables and GetDDls read, so CreateDb must run first. For each record type, a create-table
 * script and an index on FullPath are generated, and all of them run in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Oql;

namespace Selmerel.Edi
{
    class EdiDbCreator
    {
        /// <summary>
        /// Set by CreateDb and used by every later step.
        /// </summary>
        private DatabaseInfo DbInfo;

        public void CreateDb(string filePath)
        {
            if (FilePath.FileExists(filePath))
                FilePath.DeleteFile(filePath);

            DbInfo = new DatabaseInfo
            {
                DataProvider = DataProviderType.Sqlite,
                Database = filePath
            };

            var provider = (SqliteDbProvider)DbInfo.GetProvider();

            provider.CreateDatabase(filePath, null, true);
            
           CreateTables();
        }

        private void CreateTables()
        {
            var ddls = GetDDls();

            var provider = DbInfo.GetProvider();

            using (var connection = DbInfo.CreateAndOpenConnection())
            using (var trxn = connection.BeginTransaction())
            {
                foreach (var ddl in ddls)
                    provider.ExecuteNonQuery(ddl, connection, trxn);

                // The commit happens only after every statement has succeeded. If one fails,
                // disposing the transaction without a commit rolls it back, so no partial schema
                // is left behind.
                trxn.Commit();
            }
        }

        private IEnumerable<string> GetDDls()
        {
            var ddls = new List<string>();
            
            ddls.AddRange(GetDDls(typeof(EdiElementDb)));
            ddls.AddRange(GetDDls(typeof(EdiSegmentDb)));
            ddls.AddRange(GetDDls(typeof(EdiMessageDb)));
            ddls.AddRange(GetDDls(typeof(EdiCompositeElementDb)));
            return ddls.ToArray();
        }

        /// <summary>
        /// Returns two scripts per type: the table, and an index named "IDX" plus the table name on
        /// its FullPath key column.
        /// </summary>
        private IEnumerable<string> GetDDls(Type type)
        {
            var createTable = new PersisterSqlCodeDomBuilder(type, DbInfo).BuildCreateTable(type);

            var generator = DbInfo.CreateSqlCodeGenerator(createTable);
            var createText = generator.GenerateSql();


            var tableInfo = PersisterSqlCodeDomBuilder.GetTableInfo(type, DbInfo);
            var index = new Selmerel.Core.Index
            {
                Name = "IDX" + tableInfo.Name,
                TableName = tableInfo.Name,
                TableSchema = tableInfo.Schema
            };
            index.AddColumn("FullPath");

            var createIndexText = DbInfo.GetProvider().GetCreateIndexScript(index);

            return new[] {createText, createIndexText};
        }
    }
}
