/*
 * Builds a table with one row per calendar day, modelled on DimensionDate, either as SQL or as a
 * CSV file. BuildCreateTable, BuildDropTable and BuildDbLayout derive table definitions from the
 * DimensionDate type through PersisterSqlCodeDomBuilder, using the stored DbInfo and TableInfo.
 * Build writes a script of drop, create and insert statements to OutputFile. The static
 * WriteToFile writes the same rows as comma-delimited text without touching a database. The
 * database-facing members need the constructor that takes DbInfo and TableInfo, because the
 * outputFile-only one leaves them null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer.UiSupport;
using Table = Selmerel.Core.Table;

namespace Selmerel.Transfer
{
    public class DateDimensionDailyTableBuilder : DateDimensionDateTableBuilder
    {
        public DateDimensionDailyTableBuilder(DatabaseInfo dbInfo, TableInfo tableInfo, string outputFile = "")
            : base(dbInfo, tableInfo, outputFile) { }

        public DateDimensionDailyTableBuilder(string outputFile): base(outputFile)
        {
        }

    
        public override SqlCreateTable BuildCreateTable()
        {
            var provider = new PersisterSqlCodeDomBuilder(typeof(DimensionDate), DbInfo);
            return provider.BuildCreateTable(typeof (DimensionDate), TableInfo.Name);
        }

        public override SqlBase BuildDropTable()
        {
            var provider = new PersisterSqlCodeDomBuilder(typeof(DimensionDate), DbInfo);
            return provider.BuildDropTable(typeof(DimensionDate), TableInfo.Name);
        }

        public override DbLayout BuildDbLayout()
        {
            var provider = new PersisterSqlCodeDomBuilder(typeof(DimensionDate), DbInfo);
            var table = provider.BuildTable(typeof(DimensionDate), TableInfo.Name, string.IsNullOrEmpty(TableInfo.Schema) ? "dbo" : TableInfo.Schema);

            FullSyncIfTableIdColumnIsMissing(ref table);

            var layoutBuilder = new DbLayoutBuilder(DbInfo, table);
            var layout = (DbLayout)layoutBuilder.BuildRecordLayout(null, true);
            SetDateDimensionFieldType(layout);
            return layout;
        }
        public override void SetDateDimensionFieldType(DbLayout layout)
        {
            // Field names are upper-cased only when the provider both disallows case-sensitive
            // names and uses upper-case names, so "Date" becomes "DATE" there and stays "Date"
            // everywhere else.
            string GetFieldName(string fieldName)
            {
                var dbProvider = layout.DbInfo.GetProvider();
                if (dbProvider.AllowsCaseSensitiveFieldNames || !dbProvider.UseUpperCaseFieldNames)
                    return fieldName;

                return fieldName.ToUpper();
            }

            var dateField = (DbLayoutField)layout.Fields[GetFieldName("Date"), true];
            dateField.ScdFieldType = ScdFieldType.BusinessKey;

            var keyField = (DbLayoutField)layout.Fields[GetFieldName("Key"), true];
            keyField.ScdFieldType = ScdFieldType.PrimaryKey;
        }

        private void WriteToFile(TextWriter writer, SqlBase sql)
        {
            var sqlGen = DbInfo.CreateSqlCodeGenerator(sql);
            var create = sqlGen.GenerateSql();
            writer.WriteLine(create);
        }

        public override void Build(DataModelItemDataDateDimension dim)
        {
            using (var stream = CPFileStream.CreateWrite(OutputFile))
            using (var sw = new StreamWriter(stream))
            {
                // Statements come out in this order: a drop only if the table already exists, then
                // the create, then one insert per day, each rendered as text by the database's own
                // SQL generator.
                foreach (var stmt in GetTableCreateStatements(dim))
                    WriteToFile(sw, stmt);
            }
        }

        /// <summary>
        /// Returns only the per-day inserts, with no drop or create statement ahead of them.
        /// </summary>
        public override IEnumerable<SqlBase> GetTableFillStatements(DataModelItemDataDateDimension dim, bool includeDrop = true)
            => AddDates(dim.FromDate, dim.ToDate, dim.FiscalYearStartMonth);

        private IEnumerable<SqlBase> GetTableCreateStatements(DataModelItemDataDateDimension dim, bool includeDrop = true)
        {
            if (includeDrop && DbInfo.GetProvider().DoesTableExist(DbInfo, TableInfo))
                yield return BuildDropTable();

            yield return BuildCreateTable();

            foreach (var item in AddDates(dim.FromDate, dim.ToDate, dim.FiscalYearStartMonth))
                yield return item;
        }

        /// <summary>
        /// Writes a header taken from DimensionDate, then one row per day from fromDate through
        /// toDate inclusive. For example, a range from the 1st to the 3rd of a month gives the
        /// header plus three rows, and a toDate earlier than fromDate gives the header alone.
        /// </summary>
        public static void WriteToFile(string path, int fiscalYearStartMonth, DateTime fromDate, DateTime toDate)
        {
            var curDate = fromDate;
            using (var stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
            using (var sw = new StreamWriter(stream))
            {
                var header = ObjectToDelimited.GetDelimitedHeader(typeof(DimensionDate), false, ",");
                sw.WriteLine(header);

                while (curDate <= toDate)
                {
                    var row = new DimensionDate(curDate, fiscalYearStartMonth);
                    sw.WriteLine(ObjectToDelimited.GetDelimitedData(row, true, ","));
                    curDate = curDate.AddDays(1);
                }
            }
        }

        /// <summary>
        /// Lazily yields one insert per day, each given a SqlTable built from TableInfo so it
        /// targets the configured table; nothing is built until the sequence is enumerated.
        /// </summary>
        private IEnumerable<SqlInsert> AddDates(DateTime fromDate, DateTime toDate, int fiscalYearStartMonth)
        {
            var persister = new DbPersister2<DimensionDate>(DbInfo);
            var date = fromDate;
            while (date <= toDate)
            {
                var dimDate = new DimensionDate(date, fiscalYearStartMonth);
                var sql = persister.BuildInsert(dimDate);
                sql.Table = new SqlTable(TableInfo);
                yield return sql;
                date = date.AddDays(1);
            }
        }
        /// <summary>
        /// Hands the built columns and TableInfo to the provider's ChangeProvider before the layout
        /// is created from that table.
        /// </summary>
        private void FullSyncIfTableIdColumnIsMissing(ref Table table)
        {
            DbInfo.GetProvider().ChangeProvider(table.Columns, TableInfo);
        }
    }
}
