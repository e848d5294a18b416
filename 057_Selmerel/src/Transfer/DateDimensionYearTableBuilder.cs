/*
 * Produces a year-grain date dimension, either as SQL statements or as a CSV file. Both paths step
 * one year at a time from the start date while it is not past the end date, making one
 * DimensionDateYear row per step. Build writes to OutputFile, in order, a drop when the table
 * exists, the create, and then the inserts from AddDates, while GetTableFillStatements returns
 * only those inserts. BuildDbLayout shapes the table from DimensionDateYear and marks YearKey as
 * the business key.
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
    /// Builder for a date dimension at year grain; create, drop, layout and inserts use
    /// DimensionDateYear.
    /// </summary>
    public class DateDimensionYearTableBuilder : DateDimensionDateTableBuilder
    {
        public DateDimensionYearTableBuilder(DatabaseInfo dbInfo, TableInfo tableInfo, string outputFile = "")
            : base(dbInfo, tableInfo, outputFile)
        {
        }
        public DateDimensionYearTableBuilder(string outputFile)
            : base(outputFile)
        {
        }

        public override SqlCreateTable BuildCreateTable()
        {
            var builder = new PersisterSqlCodeDomBuilder(typeof(DimensionDateYear), DbInfo);
            return builder.BuildCreateTable(typeof(DimensionDateYear), TableInfo.Name);
        }

        public override SqlBase BuildDropTable()
        {
            var builder = new PersisterSqlCodeDomBuilder(typeof(DimensionDateYear), DbInfo);
            return builder.BuildDropTable(typeof(DimensionDateYear), TableInfo.Name);
        }

        public override DbLayout BuildDbLayout()
        {
            // A missing or empty schema becomes "dbo".
            var dimTable = new PersisterSqlCodeDomBuilder(typeof(DimensionDateYear), DbInfo)
                .BuildTable(typeof(DimensionDateYear), TableInfo.Name,
                            string.IsNullOrEmpty(TableInfo.Schema) ? "dbo" : TableInfo.Schema);
            // The columns pass through the provider's ChangeProvider before DbLayoutBuilder reads
            // them.
            DbInfo.GetProvider().ChangeProvider(dimTable.Columns, TableInfo);

            var layoutBuilder = new DbLayoutBuilder(DbInfo, dimTable);
            // build layout without append
            var layout = (DbLayout)layoutBuilder.BuildRecordLayout();
            SetDateDimensionFieldType(layout);

            return layout;
        }
        public override void SetDateDimensionFieldType(DbLayout layout)
        {
            // Returns the name as given unless the provider is case-insensitive and upper-cases
            // names, so YearKey is looked up as YEARKEY only in that case.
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

            // Marks the year key as the business key on the layout field found by the mapped name.
            var dateDimensionYear = (DbLayoutField)layout.Fields[GetFieldName(nameof(DimensionDateYear.YearKey))];
            dateDimensionYear.ScdFieldType = ScdFieldType.BusinessKey;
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
                // The statements are produced lazily, so the table-exists check happens only after
                // the output file is opened.
                foreach (var sql in GetTableCreateStatements(dim))
                {
                    WriteToFile(writer, sql);
                }
            }
        }
        /// <summary>
        /// includeDrop is not read; only inserts are returned.
        /// </summary>
        public override IEnumerable<SqlBase> GetTableFillStatements(DataModelItemDataDateDimension dim, bool includeDrop = true)
        {
            return AddDates(dim.FromDate, dim.ToDate, dim.FiscalYearStartMonth);
        }


        private IEnumerable<SqlBase> GetTableCreateStatements(DataModelItemDataDateDimension dim, bool includeDrop = true)
        {
            // The drop is yielded before the create, so the create meets no existing table.
            if (includeDrop && DbInfo.GetProvider().DoesTableExist(DbInfo, TableInfo))
                yield return BuildDropTable();
            yield return BuildCreateTable();

            // One insert per year from fromDate through toDate inclusive.
            foreach (var sqlInsert in AddDates(dim.FromDate, dim.ToDate, dim.FiscalYearStartMonth))
            {
                yield return sqlInsert;
            }
        }

        // generates a csv file
        public static void WriteToFile(string path, int fiscalYearStartMonth, DateTime fromDate, DateTime toDate)
        {
            DateTime tempDate = fromDate;

            // FileMode.Create replaces any existing file at path.
            using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (var writer = new StreamWriter(fs))
            {
                var header = ObjectToDelimited.GetDelimitedHeader(typeof(DimensionDateYear), false, ",");
                writer.WriteLine(header);


                // The steps keep the start date's month and day: from 1900-04-01 with an end of
                // 1902-01-01 the rows are 1900-04-01 and 1901-04-01, since 1902-04-01 is past the
                // end.
                while (tempDate <= toDate)
                {
                    var dateDim = new DimensionDateYear(tempDate, fiscalYearStartMonth);
                    var str = ObjectToDelimited.GetDelimitedData(dateDim, true, ",");
                    writer.WriteLine(str);
                    // AddYears moves February 29 to February 28, and later steps stay on the 28th.
                    tempDate = tempDate.AddYears(1);
                }
            }
        }

        /// <summary>
        /// Same stepping as the CSV writer, yielded lazily, with each insert pointed at TableInfo's
        /// table; a fromDate after toDate yields nothing.
        /// </summary>
        IEnumerable<SqlInsert> AddDates(DateTime fromDate, DateTime toDate, int fiscalYearStartMonth)
        {
            var persister = new DbPersister2<DimensionDateYear>(DbInfo);
            var date = fromDate;
            while (date <= toDate)
            {
                var model = new DimensionDateYear(date, fiscalYearStartMonth);
                var insert = persister.BuildInsert(model);
                insert.Table = new SqlTable(TableInfo);
                yield return insert;

                date = date.AddYears(1);
            }
        }
    }
}
