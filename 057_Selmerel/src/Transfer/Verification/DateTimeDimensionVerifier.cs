/*
 * Warns when a date or time dimension table exists but lacks the row for its fixed check key.
 * Verify first returns silently if the connection info is invalid or the table is missing, then
 * calls the six per-type checks. Each check returns at once unless the table's DimensionType
 * matches, so at most one query runs. A check selects 1 from the provider-quoted table where the
 * quoted key column equals its integer key, and adds a warning, not an error, when nothing comes
 * back.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Verification
{
    public class DateTimeDimensionVerifier : DimensionalModelEntityVerifier
    {
        public DateTimeDimensionVerifier(FlowDocumentVerifier verifier, DataModelItemDataEntityTable table, DatabaseInfo dbInfo)
            :base(verifier, table.Name, dbInfo, table.Layout)
        {            
            DimensionType = table.DimensionType;
            TableInfo = table.TableInfo;
            // The key column is the first layout field flagged IsPrimaryKey, and First throws
            // during construction if the layout has none.
            PkName = table.Layout.Fields.Cast<DbLayoutField>().Where(item => item.IsPrimaryKey).First().Name;
        }

        private DimensionType DimensionType { get; set; }
        private TableInfo TableInfo { get; set; }
        /// <summary>
        /// Resolved from DbInfo on every access rather than cached.
        /// </summary>
        private IDbProvider Provider => DbInfo.GetProvider();
        /// <summary>
        /// Fixed key values the checks look for, one per dimension type, written into the query
        /// text as integer literals.
        /// </summary>
        private int DatePkValue => 19010101;
        private int WeekPkValue => 1901101;
        private int MonthPkValue => 190101;
        private int YearPkValue => 1901;
        private int QuarterPkValue => 19011;
        private int TimePkValue => 0;
        private string PkName { get; set; }

        public void Verify()
        {
            // An invalid connection or a missing table skips all checks without adding any
            // message.
            if (!DbInfo.IsValid(true) || !Provider.DoesTableExist(DbInfo, TableInfo))
            {
                return;
            }

            VerifyDateDimension();
            VerifyTimeDimension();
            VerifyWeekDimension();
            VerifyMonthDimension();
            VerifyYearDimension();
            VerifyQuarterDimension();
        }

        private void VerifyDateDimension()
        {
            if (DimensionType != DimensionType.Date)
            {
                return;
            }

            // For a Date table the query is SELECT 1 FROM the quoted schema and table WHERE the
            // quoted key column equals 19010101. The other checks differ only in the dimension
            // type they test and the key value.
            var query = $"SELECT 1 FROM {Provider.BuildTableName(TableInfo.Schema, TableInfo.Name)} " +
                $"WHERE {Provider.BuildColumnName(PkName)}={DatePkValue}";

            if (!DoesRecordExists(query))
            {
                Verifier.AddMessage(Name, Localization.Localizable.Messages.PleasePopulateDateDimension.Text, MessageType.Warning);
            }
        }

        private void VerifyTimeDimension()
        {
            if (DimensionType != DimensionType.Time)
            {
                return;
            }

            var query = $"SELECT 1 FROM {Provider.BuildTableName(TableInfo.Schema, TableInfo.Name)} " +
                $"WHERE {Provider.BuildColumnName(PkName)}={TimePkValue}";

            if (!DoesRecordExists(query))
            {
                Verifier.AddMessage(Name, Localization.Localizable.Messages.PleasePopulateTimeDimension.Text, MessageType.Warning);
            }
        }

        private void VerifyWeekDimension()
        {
            if (DimensionType != DimensionType.Week)
            {
                return;
            }

            var query = $"SELECT 1 FROM {Provider.BuildTableName(TableInfo.Schema, TableInfo.Name)} " +
                $"WHERE {Provider.BuildColumnName(PkName)}={WeekPkValue}";

            if (!DoesRecordExists(query))
            {
                Verifier.AddMessage(Name, Localization.Localizable.Messages.PleasePopulateWeekDimension.Text, MessageType.Warning);
            }
        }

        private void VerifyMonthDimension()
        {
            if (DimensionType != DimensionType.Month)
            {
                return;
            }

            var query = $"SELECT 1 FROM {Provider.BuildTableName(TableInfo.Schema, TableInfo.Name)} " +
                $"WHERE {Provider.BuildColumnName(PkName)}={MonthPkValue}";

            if (!DoesRecordExists(query))
            {
                Verifier.AddMessage(Name, Localization.Localizable.Messages.PleasePopulateMonthDimension.Text, MessageType.Warning);
            }
        }

        private void VerifyYearDimension()
        {
            if (DimensionType != DimensionType.Year)
            {
                return;
            }

            var query = $"SELECT 1 FROM {Provider.BuildTableName(TableInfo.Schema, TableInfo.Name)} " +
                $"WHERE {Provider.BuildColumnName(PkName)}={YearPkValue}";

            if (!DoesRecordExists(query))
            {
                Verifier.AddMessage(Name, Localization.Localizable.Messages.PleasePopulateYearDimension.Text, MessageType.Warning);
            }
        }

        private void VerifyQuarterDimension()
        {
            if (DimensionType != DimensionType.Quarter)
            {
                return;
            }

            var query = $"SELECT 1 FROM {Provider.BuildTableName(TableInfo.Schema, TableInfo.Name)} " +
                $"WHERE {Provider.BuildColumnName(PkName)}={QuarterPkValue}";
            
            if (!DoesRecordExists(query))
            {
                Verifier.AddMessage(Name, Localization.Localizable.Messages.PleasePopulateQuarterDimension.Text, MessageType.Warning);
            }
        }

        /// <summary>
        /// A null result from ExecuteScalar is taken as no matching row. Any non-null value, here
        /// the constant 1, means the row exists.
        /// </summary>
        private bool DoesRecordExists(string queryText)
        {
            return Provider.ExecuteScalar(queryText, DbInfo) != null;
        }
    }
}
