/*
 * Builds the plain-text error message and error details that go into failed regression test cases.
 * GetErrorDetailsString chooses by result type. For a data difference it loads baseline and
 * current monitoring info and renders monitoring, profiling-trace and data-validation tables for
 * each action; for different error info it lists both stack traces; otherwise it uses the current
 * error. GetErrorMessageString gives the short message, adding a baseline/current error table only
 * for different error info, and all tables are ConsoleTables rendered in minimal form under a
 * heading with the row count footer turned off.
 */
using System;
using System.Linq;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using ConsoleTables;
using static Selmerel.Core.ArrayExtensionMethods;

namespace Selmerel.Transfer;

internal static class RegressionResultsStringTableBuilder
{
    internal static string GetErrorDetailsString(DataflowRegressionResults regresult, RegressionProperties regproperties)
    {
        if (regresult.ResultType == DataflowRegressionResultTypes.DataDifferent)
        {

            // Both lookups run before the file type check. Each returns null instead of failing
            // when the properties raise CPException.
            FlowMonitoringInfoBase baselineMonitoringInfo = GetFlowMonitoringInfo(regproperties, RegressionType.Baseline,
                regresult.DataflowFilePath);
            FlowMonitoringInfoBase currentMonitoringInfo = GetFlowMonitoringInfo(regproperties, RegressionType.Current,
                regresult.DataflowFilePath);

            // Files of type Df or Wf get a fixed unsupported message instead of tables.
            if (InspectWorkflowSupport(regresult.DataflowFilePath))
            {   
                return Messages.WorkflowRegressionUnsupported.Text;
            }

            // If either job is missing or not Completed, the details are empty, which also means
            // no attachment is written for the test case. The casts give null for monitoring info
            // of another type, and the monitoring rows then show zeros.
            return JobsCompleted(baselineMonitoringInfo, currentMonitoringInfo)? 
                GetDataflowActionResultsTables
                (
                    regresult,
                    baselineMonitoringInfo as DataflowMonitoringInfo,
                    currentMonitoringInfo as DataflowMonitoringInfo
                ) : string.Empty;
        }

        if (regresult.ResultType == DataflowRegressionResultTypes.DifferentErrorInfo)
        {
            return GetDifferentErrorInfoStackTrace(regresult);
        }

        // Used for every other result type; with no current error the result is just a newline.
        return regresult.CurrentError?.Message + "\n" + regresult.CurrentError?.StackTrace;
    }

    private static string GetDataflowActionResultsTables(
        DataflowRegressionResults regresult, DataflowMonitoringInfo baselineMonitoringInfo, DataflowMonitoringInfo currentMonitoringInfo)
    {
        var actionResultsBuilder = new StringBuilder();
        foreach (DataflowActionRegressionResults actionResult in regresult.Actions)
        {
            actionResultsBuilder.Append("Action: ");
            actionResultsBuilder.AppendLine(actionResult.Name);
            actionResultsBuilder.Append("Result: ");
            actionResultsBuilder.AppendLine(actionResult.ResultType.ToString());

            ConsoleTable monitoringTable = GetMonitoringTable(
                actionResult, baselineMonitoringInfo, currentMonitoringInfo);

            ConsoleTable profileTraceTable = GetProfileTraceTable(actionResult.TraceFilePath);

            ConsoleTable dataValidationTable = GetDataValidationTable(actionResult.ErrorRecords);

            // The monitoring table always has two rows, so the blank separator line and the
            // monitoring section are printed for every action. The other two tables appear only
            // when they have rows.
            int tablesCount =
                monitoringTable.Rows.Count +
                profileTraceTable.Rows.Count +
                dataValidationTable.Rows.Count;

            if (tablesCount > 0)
            {
                actionResultsBuilder.AppendLine();
            }

            if (monitoringTable.Rows.Count > 0)
            {
                actionResultsBuilder.AppendLine(GetTableWithName(monitoringTable, "Monitoring Information:"));
            }

            if (profileTraceTable.Rows.Count > 0)
            {
                actionResultsBuilder.AppendLine(GetTableWithName(profileTraceTable, "Profiling Trace:"));
            }

            if (dataValidationTable.Rows.Count > 0)
            {
                actionResultsBuilder.AppendLine(GetTableWithName(dataValidationTable, "Data Validation Trace:"));
            }

            actionResultsBuilder.AppendLine();
        }

        return actionResultsBuilder.ToString();
    }

    private static string GetTableWithName(ConsoleTable table, string tableName)
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.AppendLine(tableName);
        stringBuilder.AppendLine();
        stringBuilder.Append(table.ToMinimalString());
        return stringBuilder.ToString();
    }

    private static ConsoleTable GetMonitoringTable(
        DataflowActionRegressionResults actionResult, DataflowMonitoringInfo baselineMonitoringInfo,
        DataflowMonitoringInfo currentMonitoringInfo)
    {
        var actionBaselineMonitoringInfo =
            baselineMonitoringInfo?.Actions?.FirstOrDefault(action => action.Name.Equals(actionResult.Name));

        var actionCurrentMonitoringInfo =
            currentMonitoringInfo?.Actions?.FirstOrDefault(action => action.Name.Equals(actionResult.Name));

        var monitoringTable = new ConsoleTable(Strings.RegressionType, Strings.Input,
            Strings.Output, Strings.Error, Strings.Time, "#/Sec", "IntTime")
        {
            Options = { EnableCount = false }
        };

        // The baseline row comes first and the current row second, and both are always added.
        monitoringTable.AddRow(GetActionMonitoringRow(actionBaselineMonitoringInfo,
            Strings.Baseline));

        monitoringTable.AddRow(GetActionMonitoringRow(actionCurrentMonitoringInfo,
            Strings.Current));

        return monitoringTable;
    }

    private static object[] GetActionMonitoringRow(ActionMonitoringInfo actionMonitoringInfo, string regType)
    {
        // Null monitoring info gives a zero span.
        var runtimeSpan = new TimeSpan(
            actionMonitoringInfo?.TimeTakenTicks ?? 0);

        // The rate column is the processed count divided by seconds, truncated and made
        // non-negative; e.g. 500 processed in 20,000,000 ticks (2 s) gives 250. Spans under 0.01
        // s, including the zero span for null info, give 0 and skip the division, so
        // ProcessedCount is only read when info is present. The last column is empty when the
        // initialize time is zero or the info is null.
        var value = new object[]
        {
            regType,
            actionMonitoringInfo?.InputCount ?? 0,
            actionMonitoringInfo?.ProcessedCount ?? 0,
            actionMonitoringInfo?.ErrorCount ?? 0,
            runtimeSpan.GetDisplayString(),
            runtimeSpan.TotalSeconds < 0.01? 0 : Math.Abs((long)(actionMonitoringInfo.ProcessedCount / runtimeSpan.TotalSeconds)),
            (actionMonitoringInfo?.InitalizeTimeTicks ?? 0) == 0? string.Empty : new TimeSpan(actionMonitoringInfo.InitalizeTimeTicks).GetDisplayString()
        };

        return value;
    }

    private static ConsoleTable GetProfileTraceTable(string traceFilePath)
    {
        var traceItems = LoadTraceItems(traceFilePath);

        var table = new ConsoleTable(Strings.Field_Name, Strings.Metric,
            Strings.BaseLine_Count, Strings.Current_Count)
        {
            Options = { EnableCount = false }
        };

        // A message that does not match the expected layout throws while being parsed, and that
        // row is skipped.
        foreach (TraceItem traceItem in traceItems)
        {
            try
            {
                table.AddRow(GetTraceRow(traceItem));
            }
            catch
            {
                // ignored
            }
        }

        return table;
    }

    private static string[] GetTraceRow(TraceItem traceItem)
    {
        var traceRow = new string[4];
        // Column 0 is the text after the Strings.Field12 marker, then its first space-separated
        // word, then the last dot-separated part of that; e.g. a word 'x.y.Amount' gives 'Amount'.
        // A message without the marker throws here.
        traceRow[0] = traceItem.Message.Split(Strings.Field12)[1].Split(" ")[0].Split(".").Last();

        // Column 1 is the text after the first ': ', with the tail starting at the last
        // Strings.values occurrence removed.
        traceRow[1] = traceItem.Message.GetRightOf(": ")
            .RemoveString(traceItem.Message[traceItem.Message.LastIndexOf(Strings.values, StringComparison.Ordinal)..],
                StringComparison.CurrentCulture);

        // Columns 2 and 3 take the text after the baseline and current markers. They are cut at
        // the first and the last ')' respectively, with '(' stripped.
        traceRow[2] =
            traceItem.Message.GetRightOf(Strings.Baseline1)
                .RemoveString(traceItem.Message[traceItem.Message.IndexOf(")", StringComparison.Ordinal)..],
                    StringComparison.CurrentCulture)
                .Replace("(", "");

        traceRow[3] = traceItem.Message.GetRightOf(Strings.Current1)
            .RemoveString(traceItem.Message[traceItem.Message.LastIndexOf(")", StringComparison.Ordinal)..],
                StringComparison.CurrentCulture)
            .Replace("(", "");

        return traceRow;
    }

    private static TraceItemList LoadTraceItems(string filePath)
    {
        try
        {
            // A missing or unreadable trace file gives an empty list, so the profiling table has
            // no rows and is left out.
            var traceFile = (TraceFile)XmlConverter.XmlFileToClassObject(filePath, typeof(TraceFile));
            return traceFile.TraceItems;
        }
        catch
        {
            return new TraceItemList();
        }
    }

    private static ConsoleTable GetDataValidationTable(RegressionDataValidatorErrorRecordList errorRecords)
    {
        var dataValidationTable = new ConsoleTable(Strings.RecordNumber, "Column Name", "Baseline Value", "Current Value")
        {
            Options = { EnableCount = false }
        };

        // One row per error record, in list order.
        errorRecords.ForEach(record =>
        {
            dataValidationTable.AddRow(
                record.RecordNumber,
                record.ColumnName,
                record.BaselineValue,
                record.CurrentValue);
        });

        return dataValidationTable;
    }

    internal static string GetErrorMessageString(DataflowRegressionResults regresult)
    {
        // Only DifferentErrorInfo gets more than the result type name.
        if (regresult.ResultType != DataflowRegressionResultTypes.DifferentErrorInfo) return regresult.ResultType.ToString();

        var errorMessageBuilder = new StringBuilder();

        errorMessageBuilder.AppendLine(regresult.ResultType.ToString());
        errorMessageBuilder.AppendLine();

        var tableBuilder = new ConsoleTable(Strings.RegressionType, Strings.ErrorMessage1)
        {
            Options = { EnableCount = false }
        };

        // Null errors show as empty messages.
        tableBuilder.AddRow(
            Strings.Baseline,
            regresult.BaselineError?.Message ?? string.Empty);

        tableBuilder.AddRow(
            Strings.Current,
            regresult.CurrentError?.Message ?? string.Empty);

        errorMessageBuilder.Append(GetTableWithName(tableBuilder, "Error Information:"));

        return errorMessageBuilder.ToString();
    }

    private static string GetDifferentErrorInfoStackTrace(DataflowRegressionResults regresult)
    {
        var errorMessageBuilder = new StringBuilder();
        errorMessageBuilder.AppendLine("Baseline Stack Trace:");
        errorMessageBuilder.AppendLine(regresult.BaselineError?.StackTrace ?? string.Empty);
        errorMessageBuilder.AppendLine();
        errorMessageBuilder.AppendLine("Current Stack Trace:");
        errorMessageBuilder.AppendLine(regresult.CurrentError?.StackTrace ?? string.Empty);

        return errorMessageBuilder.ToString();
    }

    private static bool InspectWorkflowSupport(string filePath)
    {
        // True only for the Df and Wf file types.
        if (filePath.GetFileType() != FileType.Df && filePath.GetFileType() != FileType.Wf)
        {
            return false;
        }

        return true;
    }

    private static FlowMonitoringInfoBase GetFlowMonitoringInfo(RegressionProperties regproperties,
        RegressionType regressionType, string dataflowFilePath)
    {
        FlowMonitoringInfoBase baselineMonitoringInfo = null;

        try
        {
            // Only CPException is caught; any other exception reaches the caller.
            baselineMonitoringInfo = regproperties.GetMonitoringInfo(
                regressionType,
                dataflowFilePath);
        }
        catch (CPException)
        {
        }

        return baselineMonitoringInfo;
    }

    private static bool JobsCompleted(FlowMonitoringInfoBase baselineMonitoringInfo, FlowMonitoringInfoBase currentMonitoringInfo)
    {
        // A null info on either side counts as not completed.
        return baselineMonitoringInfo?.Status == JobStatus.Completed &&
               currentMonitoringInfo?.Status == JobStatus.Completed;
    }
}
