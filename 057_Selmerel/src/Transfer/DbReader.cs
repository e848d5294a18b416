using Selmerel.Core;
using System;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Splits a database read into PartitionCount readers. Each reader is given its own partition
    /// index.
    /// </summary>
    internal class DbPartitionedReader : BasePartitionedReader<DbReader, DbLayout>
    {
        public DbPartitionedReader(DbLayout source, IFlowRuntimeContext context)
            : base(source, context, source.ReaderOptions.PartitionCount)
        {
        }

        protected override DbReader[] CreateAndInitializeReaders()
        {
            var result = new DbReader[PartitionCount];

            for (var index = 0; index < PartitionCount; index++)
            {
                result[index] = new DbReaderWithRange(Layout as DbLayout, Context, index);
                // Errors from each partition are forwarded through this reader's own event.
                result[index].UnhandledException += (object _, UnhandledErrorEventArgs info) =>
                {
                    RaiseUnhandledException(info);
                };
            }

            try
            {
                var parOps = new ParallelOptions() { CancellationToken = Context.CancellationToken };
                // Partitions are initialized in parallel. Failures are raised as an event instead
                // of being thrown.
                System.Threading.Tasks.Parallel.ForEach(result, parOps, reader =>
                {
                    reader.Initialize();
                });
            }
            catch (AggregateException e)
            {
                RaiseUnhandledException(e);
            }
            catch (OperationCanceledException)
            {
            }

            return result;
        }
    }

    internal class DbReader : DbReaderBase
    {
        private readonly DbSourceTransformationParameters Parameters;

        public DbReader(DbLayout recordLayout, IDbConnection connection)
            : base(recordLayout, connection)
        {
            // Without parameters there is no record range and no extra filter.
            Parameters = DbSourceTransformationParameters.Empty;
        }

        public DbReader(DbLayout recordLayout, IFlowRuntimeContext context,
            DbSourceTransformationParameters parameters = null)
            : base(recordLayout, context)
        {
            Context = context;
            Parameters = parameters ?? DbSourceTransformationParameters.Empty;
        }

        /// <summary>
        /// A reader that exposes a query URI is treated as a query, not a table.
        /// </summary>
        protected override bool IsTableReader => !(_Reader is IHasQueryUri);

        public new DbLayout Layout
        {
            get => _Layout as DbLayout;
            set => _Layout = value;
        }

        public new DbReaderOptions Options
        {
            get => _Options as DbReaderOptions;
            set => _Options = value;
        }

        public override void Open()
        {
            base.Open();

            if (Parameters != null)
            {
                StartRecord = Parameters.StartRecord;
                // EndRecord is exclusive of the count. For example, start 100 and count 50 give
                // 150.
                EndRecord = Parameters.Count + StartRecord;
            }
        }

        public override Core.SqlQuery GetSqlDom()
        {
            var query = base.GetSqlDom();

            // The extra filter is added as a raw SQL snippet.
            if (Parameters != null && !string.IsNullOrWhiteSpace(Parameters.WhereClause))
            {
                query.Where.AddSnippet(Parameters.WhereClause);
            }

            return query;
        }

        public override string GetSql()
        {
            // A null parameter set counts as having no WHERE clause.
            var hasWhereClause = Parameters != null && !string.IsNullOrWhiteSpace(Parameters.WhereClause);

            var sql = Layout.GetSql(
                LastRunIncrementalReadFieldValue, hasWhereClause);

            if (Parameters != null && hasWhereClause)
                sql += "\nWHERE " + Parameters.WhereClause;

            return sql;
        }
    }
}
