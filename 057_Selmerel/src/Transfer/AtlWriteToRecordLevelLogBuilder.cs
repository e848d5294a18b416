/*
 * Adds a record-level log destination with the current action's layout. It copies the log file
 * path, error limit, log level and new-file flag from the command's file info.
 */
using System;
using Selmerel.Core;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class AtlWriteToRecordLevelLogBuilder : AtlCommandFlowBuilder
    {
        public AtlWriteToRecordLevelLogBuilder(AtlCommand command) : base(command)
        {
        }

        protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
        {
            var command = (AtlWriteToRecordLevelLog)Command;
            var destination = context.AddActionWithSameLayout(command, "Log", context.GetUniqueActionNameFromActionNameProvider(command), true);
            var destinationDetail = (DataflowItemDataRecordLevelLog)destination.ItemData;
            var recordLevelFileInfo = (AtlRecordLevelLogFileInfo)command.FileInfo;

            // Maps the script's log type onto the destination's level. Any value other than the
            // three listed becomes Error.
            LogLevelType GetLogType() => recordLevelFileInfo.RecordLogType switch
            {
                LogType.All => LogLevelType.All,
                LogType.Warning => LogLevelType.Warnings,
                LogType.ErrorAndWarning => LogLevelType.ErrorsAndWarnings,
                _ => LogLevelType.Error
            };

            destinationDetail.FilePath = new SharedResourceFilePath(recordLevelFileInfo.FilePath.ComputedValue.ToString());
            // Convert.ToInt32 throws when the limit cannot be converted, and a null object becomes
            // 0.
            destinationDetail.StopAfterErrorCount = Convert.ToInt32(recordLevelFileInfo.Limit.Value);
            destinationDetail.LogLevel = GetLogType();
            // When set, the file name gets a date-time appended.
            destinationDetail.AppendDateTimeToFileName = recordLevelFileInfo.GenerateNewFile;

            return destination;
        }
    }
}
