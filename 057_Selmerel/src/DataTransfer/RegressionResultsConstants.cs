/*
 * Holds the fixed text used when regression results are compared and reported. It covers labels,
 * column headings, section titles, composite format strings for mismatch messages, and the names
 * and extensions of test result files. It also holds a round-trip date format.
 */
namespace Selmerel.DataTransfer
{
    internal class RegressionResultsConstants
    {
        #region Formatting Strings

        /// <summary>
        /// Prefixes placed before the action and result text in report lines.
        /// </summary>
        public const string STR_ActionColonSpace = "Action: ";
        public const string STR_ResultColonSpace = "Result: ";

        public const string STR_NumPerSec = "#/Sec";
        public const string STR_IntTime = "IntTime";

        public const string STR_ColumnName = "Column Name";
        public const string STR_BaselineValue = "Baseline Value";
        public const string STR_CurrentValue = "Current Value";

        public const string STR_MonitoringInformationColon = "Monitoring Information:";
        public const string STR_ProfilingTraceColon = "Profiling Trace:";
        public const string STR_DataValidationTraceColon = "Data Validation Trace:";
        public const string STR_ErrorInformationColon = "Error Information:";

        public const string STR_BaselineStackTraceColon = "Baseline Stack Trace:";
        public const string STR_CurrentStackTraceColon = "Current Stack Trace:";

        #endregion

        #region Exception Messages

        /// <summary>
        /// The {0} and {1} placeholders take the baseline and current action counts.
        /// </summary>
        public const string BaselineActionCountP0DoesNotMatchCurrentActionCountP1 = "Baseline action count {0} does not match current action count {1}.";
        public const string FieldP0ColonP1ValuesAreDifferentBetweenBaselineP2AndCurrentP3 = "Field {0} : {1} values are different between Baseline ({2}) and Current ({3}).";
        /// <summary>
        /// With "Duration", 5, 7, string.Format gives "Duration values are different between
        /// Baseline (5) and Current (7)."
        /// </summary>
        public const string P0ValuesAreDifferentBetweenBaselineP1AndCurrentP2 = "{0} values are different between Baseline ({1}) and Current ({2}).";
        #endregion

        #region Strings

        /// <summary>
        /// Wildcard pattern for directory searches; it matches every file ending in .prof.
        /// </summary>
        public const string SearchProfFileExtension = "*.prof";

        #endregion

        /// <summary>
        /// The standard "O" specifier writes dates in ISO 8601 form with fractional seconds and
        /// offset, and parsing that text restores the same value.
        /// </summary>
        public const string RoundTripTimeFormat = "O";

        /// <summary>
        /// Copied value from Microsoft.VisualStudio.TestTools.TestTypes.Unit/ExecutionConstants.cs
        /// </summary>
        public const string Set_Mode = "set_Mode";

        #region TestResult Strings

        public const string STR_TestResultsDotTrx = "TestResults.trx";

        public const string STR_TestResultsUnderscore = "TestResults_";

        public const string STR_dotCprj = ".cprj";
        public const string STR_dotTrx = ".trx";

        #endregion

        #region Single Characters

        public const char CHAR_Underscore = '_';

        #endregion
    }
}
