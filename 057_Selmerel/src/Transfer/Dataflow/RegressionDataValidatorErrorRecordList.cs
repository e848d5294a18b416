/*
 * A named list of error records, with a helper that joins the distinct column names that have
 * errors, in first-seen order, separated by " , ". For records in columns A, B, A it returns "A ,
 * B".
 */
using System;
using System.Linq;
using System.Text;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public class RegressionDataValidatorErrorRecordList : NamedObjectList<RegressionDataValidatorErrorRecord>
    {
        public static string GetAllColumnsWithError(RegressionDataValidatorErrorRecordList recordList)
        {
            var sb = new StringBuilder();

            foreach (var record in recordList.Cast<RegressionDataValidatorErrorRecord>().Select(record => new {record, Columns = sb.ToString()}).Select(@t => @t.record))
            {
                // Duplicates are found by a substring test on the joined text, so a name contained
                // in one already added, such as Id after OrderId, is not appended.
                if (!sb.ToString().Contains(record.ColumnName))
                {
                    if (sb.Length != 0)
                    {
                        sb.Append(" , ");
                    }

                    sb.Append(record.ColumnName);
                }
            }

            return sb.ToString();
        }
    }
}
