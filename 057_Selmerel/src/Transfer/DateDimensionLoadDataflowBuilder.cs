/*
 * Writes the rows for a date dimension to a temporary .csv file for
 * BuiltInDimensionLoadDataflowBuilder to load. The dimension's concrete type decides which
 * builder's static WriteToFile produces the rows, and each one receives the same fiscal year start
 * month and date range.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class DateDimensionLoadDataflowBuilder: BuiltInDimensionLoadDataflowBuilder
    {
        public DateDimensionLoadDataflowBuilder(AbstractDataModelItemDataDateDimension dim) : base(dim)
        {
           
        }

        protected override string BuildSourceFile()
        { 
            var dim = (AbstractDataModelItemDataDateDimension)Dim;

            var filePath = TempFileManager.GetTempFileName("DateDim", ".csv");

            // Week, month, quarter and year dimensions each get their own granularity. Any other
            // type falls to the default and gets one row per day.
            switch (dim)
            {
                case DataModelItemDataDateWeekDimension:
                    DateDimensionWeekTableBuilder.WriteToFile(filePath, dim.FiscalYearStartMonth, dim.FromDate, dim.ToDate);
                    break;
                case DataModelItemDataDateMonthDimension:
                    DateDimensionMonthTableBuilder.WriteToFile(filePath, dim.FiscalYearStartMonth, dim.FromDate, dim.ToDate);
                    break;
                case DataModelItemDataDateQuarterDimension:
                    DateDimensionQuarterTableBuilder.WriteToFile(filePath, dim.FiscalYearStartMonth, dim.FromDate, dim.ToDate);
                    break;
                case DataModelItemDataDateYearDimension:
                    DateDimensionYearTableBuilder.WriteToFile(filePath, dim.FiscalYearStartMonth, dim.FromDate, dim.ToDate);
                    break;
                default:
                    DateDimensionDailyTableBuilder.WriteToFile(filePath, dim.FiscalYearStartMonth, dim.FromDate, dim.ToDate);
                    break;
            }
            return filePath;
        }
    }
}
