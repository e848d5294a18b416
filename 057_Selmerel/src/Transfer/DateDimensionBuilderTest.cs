/*
 * Test methods that write dimension CSV files into the test data folder; each passes when the
 * write finishes without an exception, since none of them checks the file contents.
 */
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Rules;
using Selmerel.Transfer.UiSupport;
using System;
using System.Data.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer
{
    [TestClass]
    public class DateDimensionBuilderTest
    {
        [TestMethod]
        public void WriteDateDimensionToFileWithFiscalYearStartingInJan()
        {
            int fiscalYearStartMonth = 1;
            string path = FilePath.Combine(JaldaLinContext.Paths.TestData, "DateDimensionJan.csv");
            WriteTimeDimensionToFile(path, fiscalYearStartMonth);

        }

        /// <summary>
        /// Shared by the two date tests so both cover the same range, 1900-04-01 through
        /// 1902-01-01, and differ only in the fiscal start month and the output file name.
        /// </summary>
        static void WriteTimeDimensionToFile(string path, int fiscalYearStartMonth)
        {
            var fromDate = new DateTime(1900, 4, 1);
            var toDate = new DateTime(1902, 1, 1);
            DateDimensionDailyTableBuilder.WriteToFile(path, fiscalYearStartMonth, fromDate, toDate);
        }

        [TestMethod]
        public void WriteDateDimensionToFileWithFiscalYearStartingInJuly()
        {
            int fiscalYearStartMonth = 7;
            string path = FilePath.Combine(JaldaLinContext.Paths.TestData, "DateDimensionJul.csv");
            WriteTimeDimensionToFile(path, fiscalYearStartMonth);
        }


        [TestMethod]
        public void WriteToFile()
        {
            string path = FilePath.Combine(JaldaLinContext.Paths.TestData, "TimeDimension.csv");
            // Writes with no date range or fiscal month, unlike the other two tests.
            TimeDimensionTableBuilder.WriteToFile(path);
        }
    }
}
