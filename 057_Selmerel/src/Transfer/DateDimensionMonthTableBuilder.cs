/*
 * Builds a table with one row per month, modelled on DimensionDateMonth, either as a SQL script or
 * as a CSV file. It follows the same steps as the daily builder, except that its rows advance by
 * whole months and only MonthKey is marked as a key. Table, drop and layout definitions are
 * derived from the DimensionDateMonth type with the stored DbInfo and TableInfo, and only the
 * three-argument constructor sets those.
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
    public class DateDimensionMonthTableBuilder: DateDimensionDateTableBuilder
    {
        public DateDimensionMonthTableBuilder(DatabaseInfo dbInfo, TableInfo tableInfo, string outputFile = "")
            : base(dbInfo, tableInfo, outputFile) { }

        public DateDimensionMonthTableBuilder(string outputFile): base(outputFile)
        {
        }

    
        public override SqlCreateTable BuildCreateTable()
        {
            var provider = new PersisterSqlCodeDomBuilder(typeof(DimensionDateMonth), DbInfo);
            return provider.BuildCreateTable(typeof (DimensionDateMonth), TableInfo.Name);
        }

        public override SqlBase BuildDropTable()
        {
            var provider = new PersisterSqlCodeDomBuilder(typeof(DimensionDateMonth), DbInfo);
            return provider.BuildDropTable(typeof(DimensionDateMonth), TableInfo.Name);
        }

        public override DbLayout BuildDbLayout()
        {
            var provider = new PersisterSqlCodeDomBuilder(typeof(DimensionDateMonth), DbInfo);
            var table = provider.BuildTable(typeof(DimensionDateMonth), TableInfo.Name, string.IsNullOrEmpty(TableInfo.Schema) ? "dbo" : TableInfo.Schema);

            FullSyncIfTableIdColumnIsMissing(ref table);

            var layoutBuilder = new DbLayoutBuilder(DbInfo, table);
            var layout = (DbLayout)layoutBuilder.BuildRecordLayout(null, true);
            SetDateDimensionFieldType(layout);
            return layout;
        }
        public override void SetDateDimensionFieldType(DbLayout layout)
        {
            // Upper-cases the name only for providers that disallow case-sensitive names and use
            // upper-case names, so the lookup becomes "MONTHKEY" there.
            string GetFieldName(string fieldName)
            {
                var dbProvider = layout.DbInfo.GetProvider();
                if (dbProvider.AllowsCaseSensitiveFieldNames || !dbProvider.UseUpperCaseFieldNames)
                    return fieldName;

                return fieldName.ToUpper();
            }

            // Only MonthKey is set, as the primary key; unlike the daily layout, no business key
            // is assigned.
            var dateField = (DbLayoutField)layout.Fields[GetFieldName("MonthKey"), true];
            dateField.ScdFieldType = ScdFieldType.PrimaryKey;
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
                // Writes, in order, a drop when the table exists, the create, then one insert per
                // month, each turned into provider-specific SQL text.
                foreach (var stmt in GetTableCreateStatements(dim))
                    WriteToFile(sw, stmt);
            }
        }

        /// <summary>
        /// Returns just the monthly inserts, with no drop or create statement.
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
        /// Writes a DimensionDateMonth header, then one row per month starting at fromDate itself,
        /// for as long as the date does not pass toDate. The day of month carries along. From the
        /// 15th of January to the 10th of March gives rows for January 15 and February 15 only,
        /// since March 15 is past toDate. Starting on the 31st, AddMonths clamps to a shorter
        /// month's last day, and later steps keep that smaller day.
        /// </summary>
        public static void WriteToFile(string path, int fiscalYearStartMonth, DateTime fromDate, DateTime toDate)
        {
            var curDate = fromDate;
            using (var stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
            using (var sw = new StreamWriter(stream))
            {
                var header = ObjectToDelimited.GetDelimitedHeader(typeof(DimensionDateMonth), false, ",");
                sw.WriteLine(header);

                while (curDate <= toDate)
                {
                    var row = new DimensionDateMonth(curDate, fiscalYearStartMonth);
                    sw.WriteLine(ObjectToDelimited.GetDelimitedData(row, true, ","));
                    curDate = curDate.AddMonths(1);
                }
            }
        }

        /// <summary>
        /// Lazily yields one insert per month, stepping the same way as WriteToFile, each pointed
        /// at the table described by TableInfo.
        /// </summary>
        private IEnumerable<SqlInsert> AddDates(DateTime fromDate, DateTime toDate, int fiscalYearStartMonth)
        {
            var persister = new DbPersister2<DimensionDateMonth>(DbInfo);
            var date = fromDate;
            while (date <= toDate)
            {
                var dimDate = new DimensionDateMonth(date, fiscalYearStartMonth);
                var sql = persister.BuildInsert(dimDate);
                sql.Table = new SqlTable(TableInfo);
                yield return sql;
                date = date.AddMonths(1);
            }
        }

        /// <summary>
        /// Passes the built columns and TableInfo to the provider's ChangeProvider before the
        /// layout is created.
        /// </summary>
        private void FullSyncIfTableIdColumnIsMissing(ref Table table)
        {
            DbInfo.GetProvider().ChangeProvider(table.Columns, TableInfo);
        }
    }
}
