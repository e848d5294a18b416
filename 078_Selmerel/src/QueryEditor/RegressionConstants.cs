/*
 * Shared names and limits for the regression views: result table names, the command names for
 * refreshing and counting results, the range and default of the data validation number control,
 * and the zero-based column positions of the results grid.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor
{
    class RegressionConstants
    {
        public const string RegressionResultsTableName = "RegressionResults";
        public const string FlowRegressionResultsTableName = "FlowRegressionResults";
        public const string FlowMonitoringInfoTableName = "FlowMonotoringInfo";
        public const string RefreshRegressionResultsCommandName = "Regression.RefreshRegressionResults";
        public const string NumberOfRegressionResultsCommandName = "Regression.NumberOfRegressionResults";
        public const string DataValidationSummaryTableName = "dataValidationSummary";
        public const string DataValidationRecordViewTableName = "dataValidationErrorRecordsResults";
        /// <summary>
        /// The data validation control runs from 1 up to long.MaxValue and starts at 50; the
        /// maximum is a long while the minimum and default are ints.
        /// </summary>
        public const int DataValidationNumericUpDownMinimum = 1;
        public const long DataValidationNumericUpDownMaximum = long.MaxValue;
        public const int DataValidationNumericUpDownValue = 50;
        /// <summary>
        /// Zero-based positions 0 to 11, one per column, pairing baseline and current values for
        /// duration, status, error and trace.
        /// </summary>
        public const int ColumnJobIdPosition = 0;
        public const int ColumnParentIdPosition = 1;
        public const int ColumnFilePathPosition = 2;
        public const int ColumnBaselineJobDurationPosition = 3;
        public const int ColumnCurrentJobDurationPosition = 4;
        public const int ColumnRegressionResultPosition = 5;
        public const int ColumnBaselineStatusPosition = 6;
        public const int ColumnCurrentStatusPosition = 7;
        public const int ColumnBaselineErrorPosition = 8;
        public const int ColumnCurrentErrorPosition = 9;
        public const int ColumnBaselineTracePosition = 10;
        public const int ColumnCurrentTracePosition = 11;
    }
}
