/*
 * Extends the cached lookup processor with a pool of database commands, each built by the
 * subclass's InitCommand. During initialization the pool size defaults to 2 when it is zero. The
 * pool is filled eagerly only when the cache is not filled at start; otherwise the CommandPool
 * property builds it on first access, under a lock. Closing disposes each pooled command, and
 * termination closes first and then cancels the shared cancellation source.
 */
using System.Data;
using System.Collections.Concurrent;
using System.Threading;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal abstract class CachedLookupProcessorDb : CachedLookupProcessorBase
    {
        protected BlockingCollection<IDbCommand> _CommandPool;
        protected CancellationTokenSource Cancellation;

        protected CachedLookupProcessorDb(
            DataflowRuntimeContext context,
            DataflowItemDataCachedLookupMapDb transformation) : base(context, transformation)
        {
            // Shares the context's cancellation source, so cancelling it on termination reaches
            // every holder of that same source.
            Cancellation = Context.CancellationTokenSource;
        }

        internal abstract IDbCommand InitCommand();

        protected DataflowItemDataCachedLookupMapDb Transformation
        {
            get { return (DataflowItemDataCachedLookupMapDb)base.Transformation; }
            set { base.Transformation = value; }
        }

        [XmlIgnore]
        internal BlockingCollection<IDbCommand> CommandPool
        {
            get
            {
                if (_CommandPool != null)
                    return _CommandPool;
                // Double-checked: the unlocked check skips locking once the pool exists, and the
                // check inside the lock keeps concurrent first callers from building it twice.
                lock (this)
                {
                    if (_CommandPool == null)
                        InitCommand();
                }
                return _CommandPool;
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (Transformation.CommandPoolSize == 0)
                Transformation.CommandPoolSize = 2;
            var commandPoolSize = Transformation.CommandPoolSize;
            if (!Transformation.FillCacheAtStart)
                InitializeCommandPool(commandPoolSize);
        }

        protected void InitializeCommandPool(int commandPoolSize)
        {
            _CommandPool = new BlockingCollection<IDbCommand>();
            for (int i = 0; i < commandPoolSize; i++)
            {
                var command = InitCommand();
                // The trace is written once per pool, for the first command only, and is skipped
                // when that command has no text.
                if (i == 0 && !string.IsNullOrEmpty(command.CommandText))
                    TraceWriter.WriteActionTrace(TraceEvent.ConnectionSettings, Name, Localization.Localizable.Messages.LookupSQLCommandsInitialized_CommandTextP0.Text, command.CommandText);
                _CommandPool.Add(command);
            }
        }

        protected override void OnClose()
        {
            if (_CommandPool != null)
            {
                foreach (var command in _CommandPool)
                {
                    command.Dispose();
                }
            }
            base.OnClose();
        }

        protected override void OnTerminate()
        {
            Close();
            Cancellation.Cancel();
            base.OnTerminate();
        }
    }
}
