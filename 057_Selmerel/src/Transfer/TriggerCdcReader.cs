/*
 * Reads rows from a table tracked by trigger-based change capture, delegating the actual fetching
 * to an inner DbReader. The constructor fetches the current maximum change time and the last
 * recorded run time and places both in the layout's reader options before creating that reader.
 * Open marks the table as in progress, failing if it is already marked. Close records the new
 * last-run time and clears the mark, while Terminate only clears it. Every step builds a fresh CDC
 * provider from the same DbInfo.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;

namespace Selmerel.Transfer
{
    internal class TriggerCdcReader : BaseReader
    {
        private readonly DbReader _Reader;

        private DbReaderOptions _DbReaderOptions;
        private DateTime CurrentMaxTime;
        private DateTime LastRunMaxTime;
        private readonly DatabaseInfo DbInfo;
        /// <summary>
        /// Static, so the check-and-set in Open is serialized across every instance in the process,
        /// not just this reader.
        /// </summary>
        private static readonly object _Locker = new();

        public TriggerCdcReader(DbLayout layout, IFlowRuntimeContext context) : base(layout, context)
        {
            Layout = layout;
            // Must be assigned before SetCdcInformation, which reads it.
            DbInfo = layout.DbInfo;
            // Runs before the inner DbReader is created, so that reader is built with the CDC
            // window already in ReaderOptions.
            SetCdcInformation(layout);

            _DbReaderOptions = layout.ReaderOptions;
            _Reader = new(layout, context, null);
            // Errors from the inner reader are re-raised as this reader's own unhandled-exception
            // events.
            _Reader.UnhandledException += (_, info) => RaiseUnhandledException(info);
        }

        public override void Open()
        {
            lock(_Locker)
            {
                // Check and set share one lock, so two readers in this process cannot both find
                // the table free and both claim it.
                CheckTableLock();
                SetTableLockStatus(true);
            }

            _Reader.Initialize();
        }


        private void SetCdcInformation(DbLayout layout)
        {
            var cdcProviderOptions = new CdcProviderOptions
            {
                Table = DbInfo.TableInfo,
                DbInfo = DbInfo
            };

            var provider = DbInfo.GetProvider().CreateCdcProvider(cdcProviderOptions);

            CurrentMaxTime = provider.GetMaxCdcValue();
            // Both bounds are fixed at construction. UpdateLastRunTime later passes these same two
            // values as its upper and lower times.
            LastRunMaxTime = provider.GetLastRunCdcValue();

            var cdcInfo = new CdcInfo()
            {
                PrimaryKeys = layout.PrimaryKey.ToArray(),
                CurrentRunMaxTime = CurrentMaxTime,
                LastRunMaxTime = LastRunMaxTime
            };
            layout.ReaderOptions.CdcInfo = cdcInfo;
        }

        private void CheckTableLock()
        {
            var cdcProviderOptions = new CdcProviderOptions
            {
                Table = DbInfo.TableInfo,
                DbInfo = DbInfo
            };

            var provider = DbInfo.GetProvider().CreateCdcProvider(cdcProviderOptions);

            if (provider.IsTableAlreadyRunning())
            {
                throw new DbProviderException(Localizable.Messages.CDCTableIsAlreadyInProgress.Text);
            }
        }

        private void SetTableLockStatus(bool status)
        {
            var cdcProviderOptions = new CdcProviderOptions
            {
                Table = DbInfo.TableInfo,
                DbInfo = DbInfo
            };

            var provider = DbInfo.GetProvider().CreateCdcProvider(cdcProviderOptions);

            // The provider returns a query object, which the provider's code generator turns into
            // SQL text that is executed directly against DbInfo.
            var lockQuery = provider.SetTableLock(status);
            var lockQuerySql = DbInfo.GetProvider().CreateSqlCodeGenerator(lockQuery, null).GenerateSql();
            DbInfo.GetProvider().ExecuteNonQuery(lockQuerySql, DbInfo);

            string traceMessage = string.Format(Localizable.Messages.CDCTableLockStatusP0.Text,
                status.ToString());

            TraceWriter.WriteJobTrace(TraceEvent.Cdc, traceMessage, Name);
        }

        private void UpdateLastRunTime()
        {
            var cdcProviderOptions = new CdcProviderOptions
            {
                Table = DbInfo.TableInfo,
                UpperTime = CurrentMaxTime,
                LowerTime = LastRunMaxTime,
                DbInfo = DbInfo
            };
            var provider = DbInfo.GetProvider().CreateCdcProvider(cdcProviderOptions);
            var updateQuery = provider.GenerateUpdateTimeQuery();
            var updateQuerySql = DbInfo.GetProvider().CreateSqlCodeGenerator(updateQuery, DbInfo).GenerateSql();
            DbInfo.GetProvider().ExecuteNonQuery(updateQuerySql, DbInfo);

            TraceWriter.WriteJobTrace(TraceEvent.CdcTime, string.Empty, Name);
        }

        protected override void OnClose()
        {
            try
            {
                _Reader?.Close();

                // A preview run returns here, skipping both the last-run-time update and the
                // lock-status update.
                if (Context != null && Context.IsPreviewing)
                {
                    return;
                }

                try
                {
                    UpdateLastRunTime();
                }
                finally
                {
                    // In a finally block so the in-progress mark is cleared even when writing the
                    // last-run time fails. That failure still propagates and is wrapped below.
                    SetTableLockStatus(false);
                }
            }
            catch (Exception e)
            {
                // Failures from closing, updating or unlocking surface as a TransferException,
                // with the original as its inner exception.
                throw new TransferException(e.Message, e);
            }
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            // Clears the mark without calling UpdateLastRunTime.
            SetTableLockStatus(false);
            _Reader?.Close();
        }

        protected override RecordObject ReadNextRecord()
        {
            var processedRecord = _Reader.Process();
            // A null from the inner reader passes through as null.
            Record record = processedRecord?.ConvertToRecord(Layout);

            return record;
        }

    }
}
