/*
 * Produces a quarter-grain date dimension, either as SQL statements or as a CSV file. Both paths
 * walk from a start date to an end date in three-month steps and make one DimensionDateQuarter row
 * per step. Build opens OutputFile and writes the generated statements in order: a drop when the
 * table already exists, then the create, then the inserts from AddDates; GetTableFillStatements
 * returns only those inserts. BuildDbLayout builds the table shape from DimensionDateQuarter and
 * marks QuarterKey as the business key.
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
    /// Builder for a date dimension at quarter grain; create, drop and layout use
    /// DimensionDateQuarter, as do the SQL inserts.
    /// </summary>
    public class DateDimensionQuarterTableBuilder : DateDimensionDateTableBuilder
    {
        public DateDimensionQuarterTableBuilder(DatabaseInfo dbInfo, TableInfo tableInfo, string outputFile = "")
            : base(dbInfo, tableInfo, outputFile)
        {
        }
        public DateDimensionQuarterTableBuilder(string outputFile)
            : base(outputFile)
        {
        }

        public override SqlCreateTable BuildCreateTable()
        {
            var builder = new PersisterSqlCodeDomBuilder(typeof(DimensionDateQuarter), DbInfo);
            return builder.BuildCreateTable(typeof(DimensionDateQuarter), TableInfo.Name);
        }

        public override SqlBase BuildDropTable()
        {
            var builder = new PersisterSqlCodeDomBuilder(typeof(DimensionDateQuarter), DbInfo);
            return builder.BuildDropTable(typeof(DimensionDateQuarter), TableInfo.Name);
        }

        public override DbLayout BuildDbLayout()
        {
            // An empty or null schema falls back to "dbo".
            var dimTable = new PersisterSqlCodeDomBuilder(typeof(DimensionDateQuarter), DbInfo)
                .BuildTable(typeof(DimensionDateQuarter), TableInfo.Name,
                            string.IsNullOrEmpty(TableInfo.Schema) ? "dbo" : TableInfo.Schema);
            // The columns go through the provider's ChangeProvider with TableInfo before
            // DbLayoutBuilder reads them, so the layout is built from the columns as they stand
            // after that call.
            DbInfo.GetProvider().ChangeProvider(dimTable.Columns, TableInfo);

            var layoutBuilder = new DbLayoutBuilder(DbInfo, dimTable);
            // build layout without append
            var layout = (DbLayout)layoutBuilder.BuildRecordLayout();
            SetDateDimensionFieldType(layout);

            return layout;
        }
        public override void SetDateDimensionFieldType(DbLayout layout)
        {
            // Maps a property name to the layout's key: unchanged when the provider allows
            // case-sensitive names or does not upper-case them, otherwise upper-cased, so
            // QuarterKey becomes QUARTERKEY.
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

            var dateDimensionQaurter = (DbLayoutField)layout.Fields[GetFieldName(nameof(DimensionDateQuarter.QuarterKey))];
            dateDimensionQaurter.ScdFieldType = ScdFieldType.BusinessKey;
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
                // The statements come from a lazy iterator, so the table-exists check runs only
                // once the output file is open and enumeration starts.
                foreach (var sql in GetTableCreateStatements(dim))
                {
                    WriteToFile(writer, sql);
                }
            }
        }
        /// <summary>
        /// Returns only the inserts; includeDrop is not read, and no drop or create statement is
        /// included.
        /// </summary>
        public override IEnumerable<SqlBase> GetTableFillStatements(DataModelItemDataDateDimension dim, bool includeDrop = true)
        {
            return AddDates(dim.FromDate, dim.ToDate, dim.FiscalYearStartMonth);
        }


        private IEnumerable<SqlBase> GetTableCreateStatements(DataModelItemDataDateDimension dim, bool includeDrop = true)
        {
            // The drop comes first and only when the provider reports that the table exists, so
            // the create that follows meets no existing table.
            if (includeDrop && DbInfo.GetProvider().DoesTableExist(DbInfo, TableInfo))
                yield return BuildDropTable();
            yield return BuildCreateTable();

            // One insert per three-month step from fromDate through toDate inclusive, so a year
            // gives four rows.
            foreach (var sqlInsert in AddDates(dim.FromDate, dim.ToDate, dim.FiscalYearStartMonth))
            {
                yield return sqlInsert;
            }
        }

        // generates a csv file
        public static void WriteToFile(string path, int fiscalYearStartMonth, DateTime fromDate, DateTime toDate)
        {
            DateTime tempDate = fromDate;

            // FileMode.Create overwrites any existing file at path.
            using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (var writer = new StreamWriter(fs))
            {
                var header = ObjectToDelimited.GetDelimitedHeader(typeof(DimensionDateQuarter), false, ",");
                writer.WriteLine(header);

                // The end date is inclusive; a fromDate after toDate gives a header-only file.
                while (tempDate <= toDate)
                {
                    var dateDim = new DimensionDateQuarter(tempDate, fiscalYearStartMonth);
                    var str = ObjectToDelimited.GetDelimitedData(dateDim, true, ",");
                    writer.WriteLine(str);
                    tempDate = tempDate.AddMonths(3);
                }
            }
        }

        /// <summary>
        /// Yields lazily, one insert per three-month step, with the table target set from
        /// TableInfo; for 1900-04-01 to 1901-01-01 the dates are April, July, October and January,
        /// giving four rows.
        /// </summary>
        IEnumerable<SqlInsert> AddDates(DateTime fromDate, DateTime toDate, int fiscalYearStartMonth)
        {
            var persister = new DbPersister2<DimensionDateQuarter>(DbInfo);
            var date = fromDate;
            while (date <= toDate)
            {
                var model = new DimensionDateQuarter(date, fiscalYearStartMonth);
                var insert = persister.BuildInsert(model);
                insert.Table = new SqlTable(TableInfo);
                yield return insert;

                // AddMonths clamps to the month's last day, so a start of January 31 gives April
                // 30, then July 30, and the day stays shifted.
                date = date.AddMonths(3);
            }
        }
    }
}
