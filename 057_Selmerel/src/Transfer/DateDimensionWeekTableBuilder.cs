/*
 * Produces a week-grain date dimension, either as SQL statements or as a CSV file. Both paths walk
 * one day at a time from a start date to an end date and emit a DimensionDateWeek row only when
 * the day's key, the year followed by GetWeekOfMonth, differs from the key of the last row
 * written. Build writes to OutputFile, in order, a drop when the table exists, the create, then
 * those inserts; GetTableFillStatements returns the inserts alone. BuildDbLayout shapes the table
 * from DimensionDateWeek and marks WeekKey as the business key.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Builder for a date dimension at week grain; create, drop and layout use DimensionDateWeek,
    /// and inserts are built from DimensionDateWeek rows.
    /// </summary>
    public class DateDimensionWeekTableBuilder : DateDimensionDateTableBuilder
    {
        public DateDimensionWeekTableBuilder(DatabaseInfo dbInfo, TableInfo tableInfo, string outputFile = "")
            : base(dbInfo, tableInfo, outputFile)
        {
        }
        public DateDimensionWeekTableBuilder(string outputFile)
            : base(outputFile)
        {
        }

        public override SqlCreateTable BuildCreateTable()
        {
            var builder = new PersisterSqlCodeDomBuilder(typeof(DimensionDateWeek), DbInfo);
            return builder.BuildCreateTable(typeof(DimensionDateWeek), TableInfo.Name);
        }

        public override SqlBase BuildDropTable()
        {
            var builder = new PersisterSqlCodeDomBuilder(typeof(DimensionDateWeek), DbInfo);
            return builder.BuildDropTable(typeof(DimensionDateWeek), TableInfo.Name);
        }

        public override DbLayout BuildDbLayout()
        {
            // Schema defaults to "dbo" when TableInfo.Schema is null or empty.
            var dimTable = new PersisterSqlCodeDomBuilder(typeof(DimensionDateWeek), DbInfo)
                .BuildTable(typeof(DimensionDateWeek), TableInfo.Name,
                            string.IsNullOrEmpty(TableInfo.Schema) ? "dbo" : TableInfo.Schema);
            // The columns pass through the provider's ChangeProvider before DbLayoutBuilder reads
            // dimTable, so the layout is built from the columns after that call.
            DbInfo.GetProvider().ChangeProvider(dimTable.Columns, TableInfo);

            var layoutBuilder = new DbLayoutBuilder(DbInfo, dimTable);
            // build layout without append
            var layout = (DbLayout)layoutBuilder.BuildRecordLayout();
            SetDateDimensionFieldType(layout);

            return layout;
        }
        public override void SetDateDimensionFieldType(DbLayout layout)
        {
            // Upper-cases the name only when the provider neither allows case-sensitive names nor
            // skips upper-casing; WeekKey then becomes WEEKKEY.
            string GetFieldName(string fieldName)
            {
                var provider = layout.DbInfo.GetProvider();

                if (provider.AllowsCaseSensitiveFieldNames
                    || !provider.UseUpperCaseFieldNames)
                {
                    return fieldName;
                }

                return fieldName.ToUpper();
            }

            var dateDimensionWeek = (DbLayoutField)layout.Fields[GetFieldName(nameof(DimensionDateWeek.WeekKey))];
            dateDimensionWeek.ScdFieldType = ScdFieldType.BusinessKey;
        }

        private void WriteToFile(TextWriter writer, SqlBase sql)
        {
            var sqlCodeGen = DbInfo.CreateSqlCodeGenerator(sql);
            var str = sqlCodeGen.GenerateSql();
            writer.WriteLine(str);
        }
        // generates and writes sql create and insert statements
        public override void Build(DataModelItemDataDateDimension dim)
        {
            using (var fs = CPFileStream.CreateWrite(OutputFile))
            using (var writer = new StreamWriter(fs))
            {
                // GetTableCreateStatements is lazy, so the provider's table-exists check runs
                // after the output file has been opened.
                foreach (var sql in GetTableCreateStatements(dim))
                {
                    WriteToFile(writer, sql);
                }
            }
        }
        /// <summary>
        /// Gives inserts only; the includeDrop flag is not read here.
        /// </summary>
        public override IEnumerable<SqlBase> GetTableFillStatements(DataModelItemDataDateDimension dim, bool includeDrop = true)
        {
            return AddDates(dim.FromDate, dim.ToDate, dim.FiscalYearStartMonth);
        }


        private IEnumerable<SqlBase> GetTableCreateStatements(DataModelItemDataDateDimension dim, bool includeDrop = true)
        {
            if (includeDrop && DbInfo.GetProvider().DoesTableExist(DbInfo, TableInfo))
                yield return BuildDropTable();
            yield return BuildCreateTable();

            // One insert per week from fromDate through toDate inclusive, at its first day in the range.
            foreach (var sqlInsert in AddDates(dim.FromDate, dim.ToDate, dim.FiscalYearStartMonth))
            {
                yield return sqlInsert;
            }
        }

        // generates a csv file
        public static void WriteToFile(string path, int fiscalYearStartMonth, DateTime fromDate, DateTime toDate)
        {
            DateTime tempDate = fromDate;

            using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (var writer = new StreamWriter(fs))
            {
                var header = ObjectToDelimited.GetDelimitedHeader(typeof(DimensionDateWeek), false, ",");
                writer.WriteLine(header);
                // Key of the last written row; the first day's key differs from it, so the first
                // day in range is written.
                string lastpk = "";

                while (tempDate <= toDate)
                {
                    var dateDim = new DimensionDateWeek(tempDate, fiscalYearStartMonth);
                    // A day whose key matches the last written row is skipped after only advancing
                    // the date; the model built above is not written.
                    if (lastpk == tempDate.Year.ToString() + tempDate.GetWeekOfMonth())
                    {
                        tempDate = tempDate.AddDays(1);
                        continue;
                    }
                    lastpk = tempDate.Year.ToString() + tempDate.GetWeekOfMonth();
                    var str = ObjectToDelimited.GetDelimitedData(dateDim, true, ",");
                    writer.WriteLine(str);
                    tempDate = tempDate.AddDays(1);
                }
            }
        }

        /// <summary>
        /// Compares each day only with the key of the last inserted row, so a key that reappears
        /// after a different key yields another row. Keys are strings: year 1900 with week 2 gives
        /// "19002".
        /// </summary>
        IEnumerable<SqlInsert> AddDates(DateTime fromDate, DateTime toDate, int fiscalYearStartMonth)
        {
            var persister = new DbPersister2<DimensionDateWeek>(DbInfo);
            var date = fromDate;
            string lastpk = "";
            while (date <= toDate)
            {
                // The key carries no month, so whether the last day of one month and the first day
                // of the next share a row depends only on what GetWeekOfMonth returns for them.
                var pk = date.Year.ToString() + date.GetWeekOfMonth();
                if (pk != lastpk)
                {
                    lastpk = pk;
                    var model = new DimensionDateWeek(date, fiscalYearStartMonth);
                    var insert = persister.BuildInsert(model);
                    insert.Table = new SqlTable(TableInfo);
                    yield return insert;
                }

                // Steps by one day so every date in the range is checked, the end date included.
                date = date.AddDays(1);
            }
        }
    }
}
