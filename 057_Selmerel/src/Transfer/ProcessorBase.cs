/*
 * Shared base for flow processors that provides file stream creation, resource-leak tracking and
 * cancellation-tolerant parallel helpers. Every stream created here is registered with the job's
 * leak tracker when one exists, and CPFileStream instances are unregistered when they raise
 * StreamClosed. Status changes register the processor when it is initialized and unregister it on
 * close, termination or disposal, but only in QA, debug or instrumentation mode. The parallel
 * helpers swallow OperationCanceledException raised during shutdown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    [DebuggerDisplay("{GetType().Name} {Name}")]
    public class ProcessorBase : FlowProcessor
    {
        protected ProcessorBase()
        {
        }

        protected ProcessorBase(string name)
            : base(name)
        {
            Name = name;
        }

        /// <summary>
        /// Null when there is no context or its monitoring info is not job monitoring info; every
        /// use is null-conditional, so tracking is then skipped.
        /// </summary>
        private ResourceLeakTracker LeakTracker => (Context?.MonitoringInfo as IJobMonitoringInfo)?.ResourceLeakTracker;

        /// <summary>
        /// Unregisters the processor itself, under the same mode check that
        /// OnProcessorStatusChanged uses to register it.
        /// </summary>
        protected void RemoveLeakTrackerEntry()
        {
            if (!JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                return;
            }

            LeakTracker?.ObjectDisposed(this);
        }

        protected void RemoveLeakTrackerEntry(object resource)
        {
            if (!JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                return;
            }

            // A null resource is ignored and not passed to the tracker.
            if (resource == null)
            {
                return;
            }
            
            LeakTracker?.ObjectDisposed(resource);
        }

        protected string GetTempFileName(string prefix, string extension = null)
        { 
            // The type name is appended to the prefix, so prefix "sort" in a type named Merger
            // gives "sort_Merger"; with no context the result is null.
            var fileName = Context?.GetTempFileName($"{prefix}_{GetType().Name}", extension);

            // Temp files are tracked only in QA, debug or instrumentation mode, while AddEvents
            // tracks streams whenever a tracker exists.
            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                LeakTracker?.AddTempFile(fileName);
            }

            return fileName;
        }

        /// <summary>
        /// Runs the action and discards any exception it throws, including cancellation.
        /// </summary>
        public void CallWithExceptionSuppress(Action action)
        {
            try
            {
                action();
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Opens an existing file for reading and lets others read it too; the optional post-close
        /// action and file context go into the stream options.
        /// </summary>
        protected Stream CreateReadStream(string path, IFileContext context = null, Action<string> postCloseAction = null)
        {
            var options = new CPStreamOptions(path)
                          {
                              Mode = FileMode.Open,
                              Access = FileAccess.Read,
                              Share = FileShare.Read,
                              PostCloseAction = postCloseAction,
                              FileContext = context
                          };

            return CreateStream(options);
        }

        protected async Task<Stream> CreateReadStreamAsync(string path, IFileContext context = null, Action<string> postCloseAction = null)
        {
            var options = new CPStreamOptions(path)
                          {
                              Mode = FileMode.Open,
                              Access = FileAccess.Read,
                              Share = FileShare.Read,
                              PostCloseAction = postCloseAction,
                              FileContext = context
                          };

            var stream = await CreateStreamAsync(options);
            return stream;
        }

        /// <summary>
        /// Creates or truncates the file for writing and requests exclusive access with
        /// FileShare.None.
        /// </summary>
        protected Stream CreateWriteStream(string path, IFileContext context = null, Action<string> postCloseAction = null)
        {
            var options = new CPStreamOptions(path)
                          {
                              Mode = FileMode.Create,
                              Access = FileAccess.Write,
                              Share = FileShare.None,
                              PostCloseAction = postCloseAction,
                              FileContext = context
                          };

            return CreateStream(options);
        }

        public Stream CreateStream(CPStreamOptions cpStreamOptions)
        {
            // Builds the stream from the options, then wires it for leak tracking like every other
            // stream factory here.
            var stream = CPFileStream.CreateDirect(cpStreamOptions);
            AddEvents(cpStreamOptions.Path, stream);
            return stream;
        }

        public async Task<Stream> CreateStreamAsync(CPStreamOptions cpStreamOptions)
        {
            var stream = await CPFileStream.CreateDirectAsync(cpStreamOptions);
            AddEvents(cpStreamOptions.Path, stream);
            return stream;
        }
        
        /// <summary>
        /// Applies the same tracking as the options overload, but builds the stream from separate
        /// arguments through CPFileStream.Create.
        /// </summary>
        public Stream CreateStream(string path, FileMode mode, FileAccess access, FileShare share = FileShare.Read, Action<string> postCloseAction = null, IFileContext context = null)
        {
            var stream = CPFileStream.Create(path, mode, access, share, postCloseAction, context);
            
            AddEvents(path, stream);            
            
            return stream;
        }

        private void AddEvents(string path, Stream stream)
        {
            // Only CPFileStream instances get the close handler that later unregisters them from
            // the tracker.
            if (stream is CPFileStream cpFileStream)
            {
                cpFileStream.StreamClosed += ProcessorBase_StreamClosed;
            }

            LeakTracker?.AddResource(path, LeakedResourceType.Stream);
        }

        /// <summary>
        /// The handler detaches itself first, so later StreamClosed events from the same stream do
        /// not reach the tracker again.
        /// </summary>
        private void ProcessorBase_StreamClosed(object sender, EventArgs e)
        {
            ((CPFileStream)sender).StreamClosed -= ProcessorBase_StreamClosed;
            LeakTracker?.ObjectDisposed(sender);
        }

        protected void AddResource(string path, LeakedResourceType resourceType)
        {
            LeakTracker?.AddResource(path, resourceType);
        }
        
        protected override void OnProcessorStatusChanged(ProcessorStatus before, ProcessorStatus after)
        {
            if (!JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                return;
            }

            // Initialized registers the processor; Closed, Terminated and Disposed each unregister
            // it, and every other status leaves the tracker alone.
            switch (after)
            {
                case ProcessorStatus.Initialized:
                    LeakTracker?.AddProcessor(this);
                    break;
                case ProcessorStatus.Closed:
                case ProcessorStatus.Terminated:
                case ProcessorStatus.Disposed:
                    LeakTracker?.ObjectDisposed(this);
                    break;
            }
        }

        public event EventHandler<ProcessorEventArgs> TaskCompleted;

        /// <summary>
        /// Wraps the value in new event arguments, with this processor as the sender.
        /// </summary>
        protected void RaiseTaskCompleted(IDataObject value, bool massRelease = false)
            => TaskCompleted?.Invoke(this, new ProcessorEventArgs {Value = value});

        protected void RaiseTaskCompleted(ProcessorEventArgs args)
            => TaskCompleted?.Invoke(this, args);

        /// <summary>
        /// Cancellation ends the loop quietly, while other exceptions from the loop bodies still
        /// propagate.
        /// </summary>
        protected static void ParallelFor(int fromInclusive, int toExclusive, ParallelOptions parallelOptions, Action<int> body)
        {
            try
            {
                Parallel.For(fromInclusive, toExclusive, parallelOptions, body);
            }
            catch (OperationCanceledException)
            {
                // Ignore exception it's from shutting down process. Nothing to do really.
            }
        }

        /// <summary>
        /// Unlike CallWithExceptionSuppress, this ignores only cancellation; any other exception is
        /// raised as an unhandled-exception event and not rethrown.
        /// </summary>
        protected void CallWithCancelAndException(Action action)
        {
            try
            {
                action();
            }
            catch (OperationCanceledException)
            {
                // Ignore exception it's from shutting down process. Nothing to do really.
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
        }
        
        /// <summary>
        /// Delegates to ArrayExtensionMethods.ForEach with no cancellation handling.
        /// </summary>
        protected static void ForEach<TSource>(IEnumerable<TSource> source, Action<TSource> body)
        {
            ArrayExtensionMethods.ForEach(source, body);
        }

        protected static void ParallelForEach<TSource>(IEnumerable<TSource> source, ParallelOptions options, Action<TSource> body)
        {
            try
            {
                Parallel.ForEach(source, options, body);
            }
            catch (OperationCanceledException)
            {
                // Ignore exception it's from shutting down process. Nothing to do really.
            }
        }

        protected void ParallelForEach<TSource>(IEnumerable<TSource> source, Action<TSource> body, int maxDegreeOfParallelism = 5)
        {
            try
            {
                // Caps parallelism at maxDegreeOfParallelism, 5 unless given, and uses the
                // context's cancellation token, so this overload needs a non-null Context.
                var options = new ParallelOptions
                              {
                                  MaxDegreeOfParallelism = maxDegreeOfParallelism,
                                  CancellationToken = Context.CancellationToken
                              };
                
                Parallel.ForEach(source, options, body);
            }
            catch (OperationCanceledException)
            {
                // Ignore exception it's from shutting down process. Nothing to do really.
            }
        }
    }
}
