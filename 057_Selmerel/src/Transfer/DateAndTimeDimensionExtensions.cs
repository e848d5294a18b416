/*
 * Defines persistable year and time dimension rows, tests that write dimension rows to CSV, and a
 * builder that turns a time range into SQL for a time dimension table. DimensionTime derives every
 * column from one DateTime. TimeDimensionTableBuilder creates one such row per second, passes it
 * to a persister to build an insert, and builds the CREATE and DROP statements from the
 * DimensionTime type. Build writes a drop (only when the table exists), the create, then the
 * inserts, to the output file in that order. Only the three-argument constructor sets the DbInfo
 * and TableInfo the builder needs.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.Transfer.Dataflow;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer;

/// <summary>
/// Holds date dimension data
/// </summary>
[Serializable]
[PersistableTable("DateDimension")]
public class DimensionDateYear
{
    // Constructors
    public DimensionDateYear()
    {
    }

    /// <summary>
    /// Sets only the calendar-year and fiscal-start columns. FiscalDayOfYear, FiscalWeekOfYear and
    /// FiscalMonth stay 0. FiscalYearName is the year of whatever StartOfYear returns for the
    /// fiscal start month.
    /// </summary>
    public DimensionDateYear(DateTime dt, int fiscalStartMonth)
    {
        // Formatting as "yyyy" and parsing back gives the same number as Year, for example 2024
        // gives 2024 and 999 gives "0999", then 999.
        YearKey = Convert.ToInt32(dt.ToString("yyyy"));
        Year = dt.Year;
        IsLeapYear = DateTime.IsLeapYear(dt.Year);
        YearName = dt.Year.ToString();

        FirstDayOfYear = new DateTime(dt.Year, 1, 1);
        FiscalFirstDayOfYear = dt.StartOfYear(fiscalStartMonth);
        FiscalYearName = FiscalFirstDayOfYear.Year.ToString();
    }

    // Regular column properties

    /// <summary>
    /// Key in yyyy format
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated,
        DbType = CoreDbType.Int32)]
    public int YearKey { get; set; }

    /// <summary>
    /// Year in number
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int Year { get; set; }

    /// <summary>
    /// True if leap year
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public bool IsLeapYear { get; set; }

    /// <summary>
    /// Year as string
    /// </summary>
    [PersistableColumn(7, ColumnFlags = PersistableColumnFlags.NotNull)]
    public string YearName { get; set; }

    /// <summary>
    /// First day of year
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DateTime FirstDayOfYear { get; set; }

    /// <summary>
    /// The numerical day number counting from start of fiscal year
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int FiscalDayOfYear { get; set; }

    /// <summary>
    /// The numerical day number of week counting from start of fiscal year
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int FiscalWeekOfYear { get; set; }

    /// <summary>
    /// The numerical month counting from start of fiscal year
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int FiscalMonth { get; set; }

    /// <summary>
    /// First day of fiscal year
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public DateTime FiscalFirstDayOfYear { get; set; }

    /// <summary>
    /// The year name according to fiscal year
    /// </summary>
    [PersistableColumn(7, ColumnFlags = PersistableColumnFlags.NotNull)]
    public string FiscalYearName { get; set; }

    /// <summary>
    /// Days 11 to 13 take "th", the other days ending in 1, 2 or 3 take "st", "nd" or "rd", and the
    /// rest take "th". For example, 1 gives "st", 12 gives "th", 22 gives "nd" and 23 gives "rd".
    /// </summary>
    private string GetSuffix(int day)
    {
        switch (day % 10)
        {
            case 1: return day == 11 ? "th" : "st";
            case 2: return day == 12 ? "th" : "nd";
            case 3: return day == 13 ? "th" : "rd";
            default: return "th";
        }
    }
}

/// <summary>
/// Holds time dimension data
/// </summary>
[Serializable]
[PersistableTable("TimeDimension")]
public class DimensionTime
{
    /// <summary>
    /// For 14:35:07 this gives Key 143507, Hour12 2, MinuteOfDay 875, SecondOfHour 2107,
    /// SecondOfDay 52507, HalfHour 1, HalfHourOfDay 29, QuarterHour 2, QuarterHourOfDay 58 and PM.
    /// The date part is ignored.
    /// </summary>
    public DimensionTime(DateTime dt)
    {
        // Parsing drops leading zeros, so 00:05:09 gives 509 and midnight gives 0.
        Key = Convert.ToInt32(dt.ToString("HHmmss"));
        // The "tt" designator follows the current culture. The column length of 11 fits the 9
        // characters of "HH:mm:ss:" plus a two-character designator.
        Time = dt.ToString("HH:mm:ss:tt");
        // Noon and midnight both give 0.
        Hour12 = dt.Hour % 12;
        Hour24 = dt.Hour;
        Minute = dt.Minute;
        // Subtracting the same day's midnight and flooring gives whole minutes elapsed, from 0 to
        // 1439. SecondOfDay below works the same way and runs from 0 to 86399.
        MinuteOfDay = Convert.ToInt32(Math.Floor((dt - new DateTime(dt.Year, dt.Month, dt.Day)).TotalMinutes));
        Second = dt.Second;
        SecondOfHour = dt.Minute * 60 + dt.Second;
        SecondOfDay = Convert.ToInt32(Math.Floor((dt - new DateTime(dt.Year, dt.Month, dt.Day)).TotalSeconds));
        HalfHour = dt.Minute >= 30 ? 1 : 0;
        HalfHourOfDay = dt.Hour * 2 + HalfHour;
        QuarterHour = dt.Minute / 15;
        // HalfHour is 0 or 1, HalfHourOfDay runs from 0 to 47, QuarterHour from 0 to 3 and
        // QuarterHourOfDay from 0 to 95.
        QuarterHourOfDay = MinuteOfDay / 15;

        // Unlike the "tt" in Time, this uses fixed English text whatever the culture.
        AmOrPm = dt.Hour < 12 ? "AM" : "PM";
    }

    // Regular column properties
    [PersistableColumn(
        ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.SystemGenerated,
        DbType = CoreDbType.Int32)]
    public int Key { get; set; }

    /// <summary>
    /// "HH:mm:ss:tt"
    /// </summary>
    [PersistableColumn(11, ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Time { get; set; }

    /// <summary>
    /// Hour in 12 hr format
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int Hour12 { get; set; }

    /// <summary>
    /// Hour in 24 hr format
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int Hour24 { get; set; }

    /// <summary>
    /// Minute
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int Minute { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int MinuteOfDay { get; set; }

    /// <summary>
    /// Seconds
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int Second { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int SecondOfHour { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int SecondOfDay { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int HalfHour { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int HalfHourOfDay { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int QuarterHour { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public int QuarterHourOfDay { get; set; }

    /// <summary>
    /// AM or PM according to time
    /// </summary>
    [PersistableColumn(2)]
    public string AmOrPm { get; set; }
}

/// <summary>
/// Each test writes a CSV to a fixed folder on drive C:, which must already exist. OpenOrCreate
/// opens an existing file without truncating it, and writing starts at its beginning.
/// </summary>
[TestClass()]
public class TimeDimensionBuilderTest
{
    [TestMethod]
    public void WriteTimeDimensionToFileWithFiscalYearStartingInJan()
    {
        int fiscalYearStartMonth = 1; // January
        string path = @"c:\Test Data\TimeDimensionJan.csv";
        WriteTimeDimensionToFile(path, fiscalYearStartMonth);
    }

    /// <summary>
    /// Writes a header line, then one line per day from 1 April 1900 through 1 January 1902
    /// inclusive. Each line is built by DimensionDate from the day and the fiscal start month.
    /// </summary>
    private static void WriteTimeDimensionToFile(string path, int fiscalYearStartMonth)
    {
        DateTime startDate = new DateTime(1900, 4, 1);
        DateTime endDate = new DateTime(1902, 1, 1);
        DateTime currentDate = startDate;

        using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
        {
            using (StreamWriter writer = new StreamWriter(fs))
            {
                string header = ObjectToDelimited.GetDelimitedHeader(typeof(DimensionTime));
                writer.WriteLine(header);

                while (currentDate <= endDate)
                {
                    DimensionDate dimDate = new DimensionDate(currentDate, fiscalYearStartMonth);
                    writer.WriteLine(ObjectToDelimited.GetDelimitedData(dimDate));
                    currentDate = currentDate.AddDays(1);
                }
            }
        }
    }

    [TestMethod]
    public void WriteDateDimensionToFileWithFiscalYearStartingInJuly()
    {
        // Same helper as the January test, with the fiscal year starting in month 7.
        int fiscalYearStartMonth = 7; // July
        string path = @"c:\Test Data\DateDimensionJul.csv";
        WriteTimeDimensionToFile(path, fiscalYearStartMonth);
    }


    /// <summary>
    /// Writes one row per second of today's date, starting at midnight. The loop stops when
    /// AddSeconds crosses into the next day, which gives 86,400 rows.
    /// </summary>
    [TestMethod]
    public void WriteTimeDimensionToFile()
    {
        string path = @"c:\Test Data\TimeDimension.csv";
        using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
        {
            using (StreamWriter writer = new StreamWriter(fs))
            {
                string header = ObjectToDelimited.GetDelimitedHeader(typeof(DimensionTime));
                writer.WriteLine(header);

                DateTime dt = DateTime.Now;
                DateTime currentDate = new DateTime(dt.Year, dt.Month, dt.Day);
                do
                {
                    DimensionTime dimTime = new DimensionTime(currentDate);
                    writer.WriteLine(ObjectToDelimited.GetDelimitedData(dimTime));

                    currentDate = currentDate.AddSeconds(1);
                } while (currentDate.Day == dt.Day);
            }
        }
    }
}

public class TimeDimensionTableBuilder
{
    /// <summary>
    /// These stay null when the builder is made with only an output file. Every method that builds
    /// SQL or a layout reads them.
    /// </summary>
    private readonly DatabaseInfo DbInfo;
    private readonly string OutputFile;
    private readonly TableInfo TableInfo;

    public TimeDimensionTableBuilder(DatabaseInfo dbInfo, TableInfo tableInfo, string outputFile = null)
    {
        DbInfo = dbInfo;
        TableInfo = tableInfo;
        OutputFile = outputFile;
    }

    public TimeDimensionTableBuilder(string outputFile)
    {
        OutputFile = outputFile;
    }

    private SqlCreateTable BuildCreateTable()
    {
        // The table's columns come from the DimensionTime type, and the table is named from
        // TableInfo.
        var pb = new PersisterSqlCodeDomBuilder(typeof(DimensionTime), DbInfo);
        return pb.BuildCreateTable(typeof(DimensionTime), TableInfo.Name);
    }

    private SqlBase BuildDropTable()
    {
        var pb = new PersisterSqlCodeDomBuilder(typeof(DimensionTime), DbInfo);
        return pb.BuildDropTable(typeof(DimensionTime), TableInfo.Name);
    }

    /// <summary>
    /// Builds the table in TableInfo's schema, or "dbo" when none is set, and lets the provider
    /// adjust its columns before the layout is read from it. It then marks Time as an SCD type 2
    /// field and Key as the business key.
    /// </summary>
    public DbLayout BuildDbLayout()
    {
        var pb = new PersisterSqlCodeDomBuilder(typeof(DimensionTime), DbInfo);
        var table = pb.BuildTable(typeof(DimensionTime), TableInfo.Name, string.IsNullOrEmpty(TableInfo.Schema) ? "dbo" : TableInfo.Schema);

        ChangeChemaForTable();

        UiSupport.DbLayoutBuilder lb = new UiSupport.DbLayoutBuilder(DbInfo, table);
        DbLayout layout = (DbLayout)lb.BuildRecordLayout();

        // Time is an SCD Type 2 field as this dimension can be refreshed
        DbLayoutField timeField = (DbLayoutField)layout.Fields[GetFieldName("Time"), true];
        timeField.ScdFieldType = ScdFieldType.Scd2;

        // Key holds the HHmmss value described above.
        DbLayoutField keyField = (DbLayoutField)layout.Fields[GetFieldName("Key"), true];
        keyField.ScdFieldType = ScdFieldType.BusinessKey;

        return layout;

        void ChangeChemaForTable()
        {
            DbInfo.GetProvider().ChangeProvider(table.Columns, TableInfo);
        }

        // The field lookups above pass true as their second argument, which is named
        // isCaseSensitive elsewhere in this code, so the name must match the provider's casing. A
        // provider that uses upper-case names and does not allow case-sensitive ones gets "TIME";
        // every other provider gets "Time".
        string GetFieldName(string fieldName)
        {
            var provider = layout.DbInfo.GetProvider();
            if (provider.AllowsCaseSensitiveFieldNames || !provider.UseUpperCaseFieldNames)
                return fieldName;

            return fieldName.ToUpper();
        }
    }

    private void WriteToFile(TextWriter writer, SqlBase sql)
    {
        // Each statement gets its own generator and is written as one text line.
        ISqlCodeGenerator codeGenerator = DbInfo.CreateSqlCodeGenerator(sql);
        string sqlText = codeGenerator.GenerateSql();
        writer.WriteLine(sqlText);
    }

    /// <summary>
    /// Statements are pulled one at a time from the lazy sequence, so the inserts for a long range
    /// are never all held in memory.
    /// </summary>
    public void Build(DataModelItemDataTimeDimension dim)
    {
        // Open a stream for writing to an output file.
        using (Stream outputStream = CPFileStream.CreateWrite(OutputFile))
        using (StreamWriter writer = new StreamWriter(outputStream))
        {
            // Generate SQL code for building the time dimension.
            foreach (var sqlCodeGen in GetTableCreateStatements(dim))
            {
                // Write SQL code to the output file.
                WriteToFile(writer, sqlCodeGen);
            }
        }
    }

    /// <summary>
    /// Returns only the insert statements, one per second from FromTime to ToTime inclusive,
    /// produced lazily.
    /// </summary>
    public IEnumerable<SqlBase> GetTableFillStatements(DataModelItemDataTimeDimension dim, bool includeDrop = true)
    {
        var sqlInserts = AddTimes(dim.FromTime, dim.ToTime).Cast<SqlBase>();
        return sqlInserts;
    }

    /// <summary>
    /// Because this is an iterator, the table-exists check runs when enumeration starts, not when
    /// the method is called. The drop is emitted only when it is requested and the table exists.
    /// </summary>
    IEnumerable<SqlBase> GetTableCreateStatements(DataModelItemDataTimeDimension dim, bool includeDrop = true)
    {
        if (includeDrop)
        if (DbInfo.GetProvider().DoesTableExist(DbInfo, TableInfo))
            yield return BuildDropTable();

        yield return BuildCreateTable();
        foreach (var sql in AddTimes(dim.FromTime, dim.ToTime))
            yield return sql;
    }

    /// <summary>
    /// Yields one insert per second, both ends included. For example, 00:00:00 to 00:00:02 yields 3
    /// inserts, and a fromTime later than toTime yields none.
    /// </summary>
    public IEnumerable<SqlInsert> AddTimes(DateTime fromTime, DateTime toTime)
    {
        var table = TableInfo;
        var persister = new DbPersister2<DimensionTime>(DbInfo);

        for (var dim = fromTime; dim <= toTime; dim = dim.AddSeconds(1))
        {
            var newDim = new DimensionTime(dim);
            var sqlInsert = persister.BuildInsert(newDim);
            // Replaces the table set by BuildInsert with one built from TableInfo, so every insert
            // targets the configured table.
            sqlInsert.Table = new SqlTable(table);
            yield return sqlInsert;
        }
    }

    /// <summary>
    /// Writes a header line, then one row for each of the 86,400 seconds of today's date, starting
    /// at midnight.
    /// </summary>
    public static void WriteToFile(string path)
    {
        using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
        {
            using (StreamWriter writer = new StreamWriter(fs))
            {
                string header = ObjectToDelimited.GetDelimitedHeader(typeof(DimensionTime));
                writer.WriteLine(header);

                DateTime dt = DateTime.Now;
                DateTime currentDate = new DateTime(dt.Year, dt.Month, dt.Day);
                do
                {
                    DimensionTime dimTime = new DimensionTime(currentDate);
                    writer.WriteLine(ObjectToDelimited.GetDelimitedData(dimTime));

                    currentDate = currentDate.AddSeconds(1);
                } while (currentDate.Day == dt.Day);
            }
        }
    }
}
