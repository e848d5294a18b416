/*
 * Gives processors a lifecycle of Initialize, then Start, then Close (graceful) or Terminate
 * (abrupt), with Reset to rearm it. Interlocked counters let the hooks of Initialize, Close,
 * Terminate and RaiseCompleted run once until Reset, and each later call returns early. Every
 * status assignment through the ProcessorStatus property reports old and new values to
 * OnProcessorStatusChanged. Only the first reported error is kept and raised. LlmConfigurationList
 * seeds one entry per system-defined LLM type, picking a default provider and model from an
 * LLMConfigurations.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// Serves as a template class for objects, jobs, reports, dictionaries etc...
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {Name}")]
    public class Processor : DisposableBase, IProcessor
    {
        protected static readonly IDataObject[] EmptyObjectArray = [];
        /// <summary>
        /// Set by Terminate, after which RaiseUnhandledException ignores errors.
        /// </summary>
        protected bool IsTerminating;
        /// <summary>
        /// Each counter is incremented atomically, and only the caller that sees the value 1
        /// proceeds; Reset sets them back to zero.
        /// </summary>
        private int _CompleteCalled;
        private int _InitializeCalled;
        private long _CloseCalled;
        private long _TerminateCalled;

        protected ErrorInfo _errorInfo;

        private ProcessorStatus _processorStatus;

        /// <summary>
        /// The property initializer copies the context's writer when the processor is constructed.
        /// </summary>
        [XmlIgnore]
        public virtual IRtTraceWriter ApiTraceWriter { get; set; } = JaldaLinContext.ApiTraceWriter;

        public virtual TraceWriter TraceWriter { get; set; } = TraceWriter.Null;

        protected Processor()
        {
            // Defaults to the runtime type's name, so a derived class reports its own name.
            Name = GetType().Name;
        }

        protected Processor(string name)
        {
            Name = name;
        }

        protected ProcessorStatus ProcessorStatus
        {
            get => _processorStatus;
            set
            {
                // The old value is captured first so the hook receives both values; it fires even
                // when the value does not change.
                var before = _processorStatus;
                _processorStatus = value;
                OnProcessorStatusChanged(before, value);
            }
        }

        public ErrorInfo ErrorInfo
        {
            get => _errorInfo;
            set => _errorInfo = value;
        }

        [XmlIgnore]
        public bool IsCompleted { get; private set; }

        public event EventHandler<EventArgs> Completed;

        protected virtual void OnProcessorStatusChanged(ProcessorStatus before, ProcessorStatus after)
        {
        }

        public virtual void RaiseUnhandledException(Exception ex)
        {
            RaiseUnhandledException(new ErrorInfo(ex));
        }

        protected virtual void RaiseUnhandledException(ErrorInfo errorInfo)
        {
            // While terminating, errors are dropped without being stored or raised.
            if (IsTerminating) return;

            // The error is stored only if none is stored yet; a second error returns with no
            // status change and no event.
            if (Interlocked.CompareExchange(ref _errorInfo, errorInfo, null) != null)
                return;

            ProcessorStatus = ProcessorStatus.Exception;

            // Copying the delegate first keeps an unsubscribe between the check and the call from
            // leaving it null.
            var temp = UnhandledException;

            // With no subscriber, the error becomes a CPException thrown to whoever reported it.
            if (temp != null)
                temp.Invoke(this, new UnhandledErrorEventArgs(errorInfo));
            else
            {
                // Raise standard exception
                if (errorInfo != null)
                    throw new CPException(errorInfo.Message);
            }
        }

        /// <summary>
        /// This overload only forwards args to subscribers, without recording the error or changing
        /// status.
        /// </summary>
        public virtual void RaiseUnhandledException(UnhandledErrorEventArgs args)
        {
            UnhandledException?.Invoke(this, args);
        }

        protected CPException BuildException(string message, Exception innerException = null)
        {
            if (innerException != null)
            {
                return new CPException(message, innerException);
            }
            else
            {
                return new CPException(message);
            }
        }

        protected void ThrowException(Exception ex)
        {
            // Only this overload writes a trace; the string overloads throw without tracing.
            TraceWriter.WriteActionTrace(TraceEvent.ExceptionThrown, Name, ex);
            throw ex;
        }

        protected void ThrowException(string message)
        {
            throw BuildException(message);
        }

        protected void ThrowException(string message, Exception inner)
        {
            throw BuildException(message, inner);
        }

        protected virtual void RaiseCompleted()
        {
            // The event fires at most once until Reset clears the counter and IsCompleted.
            if (Interlocked.Increment(ref _CompleteCalled) != 1 || IsCompleted)
                return;

            IsCompleted = true;
            Completed?.Invoke(this, EventArgs.Empty);
        }

        public string Name { get; set; }

        protected bool EverInitialized { get; private set; }

        [DebuggerStepThrough]
        public void Initialize()
        {
            try
            {
                // A second call, or any call after Terminate or Close has begun, does nothing.
                if (Interlocked.Increment(ref _InitializeCalled) != 1 || Interlocked.Read(ref _TerminateCalled) > 0 ||
                    Interlocked.Read(ref _CloseCalled) > 0)
                {
                    return;
                }

                ProcessorStatus = ProcessorStatus.Initializing;

                // When no error subscriber is attached in QA, debug or instrumentation mode, logs
                // a trace; StackTrace(1) leaves out Initialize's own frame.
                if (UnhandledException == null && JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
                    TraceWriter.WriteJobTrace($"{Name}: Processor exception handler is not set. Location {new StackTrace(1)}",
                        TraceSeverity.Error, TraceEvent.JobGeneral, null, null);

                OnInitialize();
                ProcessorStatus = ProcessorStatus.Initialized;
            }
            finally
            {
                // If OnInitialize throws, the status stays Initializing, EverInitialized stays
                // false, and the exception propagates.
                if (ProcessorStatus == ProcessorStatus.Initialized)
                    EverInitialized = true;
            }
        }

        [DebuggerStepThrough]
        public void Start()
        {
            // Start has no once-guard, so each call runs OnStart again.
            ProcessorStatus = ProcessorStatus.Starting;
            OnStart();
            ProcessorStatus = ProcessorStatus.Started;
        }

        protected virtual void OnStart()
        {
        }

        protected string GetStack(int skipFrames = 1)
        {
            return new StackTrace(skipFrames).ToString();
        }

        /// <summary>
        /// Graceful closing. OnClose executed.
        /// </summary>
        [DebuggerStepThrough]
        public void Close()
        {
            try
            {
                // Only the first Close runs OnClosing and OnClose, until Reset or
                // ReaderSetProcessorClosing clears the counter.
                if (Interlocked.Increment(ref _CloseCalled) != 1)
                {
                    return;
                }

                ProcessorStatus = ProcessorStatus.Closing;
                OnClosing();
                OnClose();
            }
            catch (Exception ex)
            {
                // The status is Closed before the error is raised; finally sets Closed again, even
                // if RaiseUnhandledException throws.
                ProcessorStatus = ProcessorStatus.Closed;
                RaiseUnhandledException(ex);
            }
            finally
            {
                ProcessorStatus = ProcessorStatus.Closed;
            }
        }

        public void ReaderSetProcessorClosing()
        {
            // Zeroing the counter lets a later Close run its hooks again; this is a plain write,
            // not an Interlocked one.
            _CloseCalled = 0;
        }

        /// <summary>
        /// Non-graceful closing. OnTerminate executed.
        /// </summary>
        [DebuggerStepThrough]
        public void Terminate()
        {
            try
            {
                // Set on every call, including repeated ones, so errors are suppressed from then
                // on.
                IsTerminating = true;

                if (Interlocked.Increment(ref _TerminateCalled) != 1)
                {
                    return;
                }

                // Terminate after Close does nothing beyond setting IsTerminating.
                if (Interlocked.Read(ref _CloseCalled) != 0)
                {
                    return;
                }

                // A Hibernated status is kept through termination instead of being replaced.
                if (ProcessorStatus != ProcessorStatus.Hibernated)
                    ProcessorStatus = ProcessorStatus.Terminating;

                IsTerminating = true;
                // Exceptions from OnTerminate are caught and discarded, and the finally block
                // still sets the final status.
                OnTerminate();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (ProcessorStatus != ProcessorStatus.Hibernated)
                    ProcessorStatus = ProcessorStatus.Terminated;
            }
        }

        public virtual void Reset()
        {
            // The field is written directly, so no status-change notification fires, and all
            // once-guards are rearmed.
            _processorStatus = ProcessorStatus.Initialized;
            _InitializeCalled = 0;
            _TerminateCalled = 0;
            _CompleteCalled = 0;
            _CloseCalled = 0;
            ErrorInfo = null;
            IsCompleted = false;
            IsTerminating = false;
            ErrorInfo = null;
            EverInitialized = false;
            ResetDispose();
            // Runs last, so a subclass sees the base state already cleared.
            OnReset();
        }

        //used to reset before Reopen
        public void ReInitialize()
        {
            OnReInitialize();
        }

        protected virtual void OnReInitialize()
        {
        }

        public event EventHandler<UnhandledErrorEventArgs> Terminated;

        protected void RaiseTerminated(ErrorInfo errorInfo)
        {
            Terminated?.Invoke(this, new UnhandledErrorEventArgs(errorInfo));
        }

        //To be overridden by derived classes

        //Called by Process base to initialize a processor
        protected virtual void OnInitialize()
        {
        }

        //Called by Process base to close a processor
        protected virtual void OnClosing()
        {
        }

        //Called by Process base to close a processor
        protected virtual void OnClose()
        {
        }

        //Called by Process base to terminate a processor
        protected virtual void OnTerminate()
        {
        }

        //Called by Process base to reset a processor
        protected virtual void OnReset()
        {
        }

        /// <summary>
        /// Releases the unmanaged resources used by the processor and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Subscribers are told the status became Disposed, but the stored field is not
            // changed.
            if (disposing)
            {
                OnProcessorStatusChanged(_processorStatus, ProcessorStatus.Disposed);
            }

            base.Dispose(disposing);
        }

        public event EventHandler<UnhandledErrorEventArgs> UnhandledException;
    }

    [Serializable]
    public class LlmConfiguration : NamedBase
    {
        public LlmConfiguration() : base()
        {

        }

        public bool IsSystemDefined { get; set; }
        public string SelectedProvider { get; set; } = string.Empty;
        public string SelectedModel { get; set; } = string.Empty;
    }

    [Serializable]
    public class LlmConfigurationList : NamedObjectList<LlmConfiguration>
    {
        public LlmConfigurationList() : base()
        {

        }

        public void InitializeSystemLlms(LLMConfigurations availableConfigurations)
        {
            var providers = availableConfigurations.Providers;
            // With no providers, no default provider can be chosen, so nothing is added.
            if (!providers.Any())
                return;

            var systemLlmTypes = availableConfigurations.LlmTypes.Where(x => x.IsSystemDefined);

            AddConfigurations(providers, systemLlmTypes);
        }

        private void AddConfigurations(List<Provider> providers, IEnumerable<LlmType> systemLlmTypes)
        {
            foreach (var llmType in systemLlmTypes)
            {
                var llmName = llmType.Name;

                // The names are compared exactly and case-sensitively, so repeated calls add no
                // duplicates and existing entries with the same name are kept.
                if (this.Any(config => config.Name == llmName))
                    continue;

                var config = new LlmConfiguration
                {
                    Name = llmName,
                    IsSystemDefined = true
                };

                // Picks the first provider whose name contains the type name, ignoring case (type
                // "Alpha" matches provider "AlphaCloud"); otherwise the first provider. The
                // earlier Any check keeps First from throwing.
                var defaultProvider = providers
                                          .FirstOrDefault(p => p.Name.Contains(llmName, StringComparison.OrdinalIgnoreCase))
                                      ?? providers.First();
                config.SelectedProvider = defaultProvider.Name;

                // A provider with no models leaves SelectedModel empty.
                if (defaultProvider.Models.Any())
                {
                    config.SelectedModel = defaultProvider.Models.First().Name;
                }

                Add(config);
            }
        }
    }
}
