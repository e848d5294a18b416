/*
 * Two profile processors that differ only in the writer they create and in how they feed it. One
 * writes a data profile with the chosen field statistics, and the other writes record-level log
 * details with no statistics, up to a record limit.
 */
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Log;
using Newtonsoft.Json;

namespace Selmerel.Transfer
{
    internal class ProfileProcessor : ProfileProcessorBase
    {
        public ProfileProcessor(DataflowRuntimeContext context, string profileActionName, DataflowItemDataProfile profile, FieldLevelStatisticsType statisticsType)
            : base(context, profileActionName, profile)
        {
            StatisticsType = statisticsType;
        }

        public FieldLevelStatisticsType StatisticsType { get; set; }

        protected override TransferLogWriter CreateWriter()
        {
            return new TransferLogWriter(FilePath, Name, FilePath, StatisticsType, RecordType.Unknown) { Context = Context };
        }

        protected override void Process(IDataObject obj)
        {
            Writer.ProcessProfile(obj);
        }
    }

    internal class LogRecordProfileProcessor : ProfileProcessorBase
    {
        private readonly int MaxLogItems;
        private int LoggedSoFar;

        public LogRecordProfileProcessor(DataflowRuntimeContext context, string profileActionName, DataflowItemDataRecordLevelLog log, LogLevelType logLevel)
            : base(context, profileActionName, log)
        {
            LogLevel = logLevel;
            // The limit is taken from the log item's StopAfterErrorCount once, at construction.
            MaxLogItems = log.StopAfterErrorCount;
        }

        private LogLevelType LogLevel { get; }

        protected override TransferLogWriter CreateWriter()
        {
            return new TransferLogWriter(FilePath, Name, FilePath, LogLevel,
                FieldLevelStatisticsType.NoStatistics) { Context = Context };
        }

        /// <summary>
        /// Stops writing once MaxLogItems records have been written; e.g. with StopAfterErrorCount
        /// 3, the fourth and later objects are ignored. Objects the writer declines do not count,
        /// and a limit of 0 or less writes nothing.
        /// </summary>
        protected override void Process(IDataObject obj)
        {
            if (LoggedSoFar >= MaxLogItems)
            {
                return;
            }

            var wasWritten = Writer.ProcessDetail(obj);
            
            // Interlocked keeps the counter update atomic.
            if (wasWritten)
                Interlocked.Increment(ref LoggedSoFar);
        }
    }

}
