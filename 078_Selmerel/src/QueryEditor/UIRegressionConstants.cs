/*
 * Names and zero-based column positions for the UI regression results table: the table name, a
 * command name, and columns running from file path (0) to error trace (5).
 */
namespace Selmerel.QueryEditor
{
    class UIRegressionConstants
    {
        #region Constants

        public const string RegressionResultsTableName = "UIRegressionResults";

        public const string NumberOfRegressionResultsCommandName = "Regression.NumberOfRegressionResults";

        public const int ColumnFilePathPosition = 0;
        public const int ColumnRegressionResultPosition = 1;
        public const int ColumnJobDurationPosition = 2;
        public const int ColumnStartTimePosition = 3;
        public const int ColumnErrorMessagePosition = 4;
        public const int ColumnErrorTracePosition = 5;

        #endregion Constants
    }
}
