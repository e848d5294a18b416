/*
 * Process-wide singleton implementing IOutputWindow that routes category output, clearing and
 * activation to the output control hosted in an IDE dockable window. Creating the instance
 * registers it as the IDE manager's output window. The control is looked up on first use and
 * cached; while the lookup yields null, calls are skipped and the lookup is retried on the next
 * access. MakeActive marshals to the control's dispatcher thread when called from another thread.
 */
using Selmerel.Core;
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    public class OutputWindowController : IOutputWindow
    {
        #region Singleton
        private static OutputWindowController _Instance;

        private OutputWindowController()
        {
            IdeManager.Instance.OutputWindow = this;
        }

        public static OutputWindowController Instance => _Instance ?? (_Instance = new OutputWindowController());
        #endregion

        private BackgroundTaskOutputControlWpf _OutputWindow;

        internal BackgroundTaskOutputControlWpf OutputWindow
        {
            get { return _OutputWindow ?? (_OutputWindow = GetOutputWindow()); }
            set { _OutputWindow = value; }
        }

        public void Add(string category, string message, TraceItem item, TraceSeverity severity = TraceSeverity.Info)
        {
            OutputWindow?.AddItem(category, message, severity, item);
        }

        public void Add(string category, string message, TraceSeverity severity = TraceSeverity.Info)
        {
            // Wraps the message and severity in a TraceItem so both overloads end in AddItem.
            Add(category, message, new TraceItem { Message = message, Severity = severity }, severity);
        }

        public void Clear(string category)
        {
            OutputWindow?.Clear(category);
        }

        public void MakeActive(string category)
        {
            if(OutputWindow == null) return;

            //very, very important
            //window handle could get destroyed, by disabling/re-enabling the control
            //so we need to be sure it's recreated from the main thread
            if (OutputWindow.Dispatcher.CheckAccess())
            {
                OutputWindow.MakeActive(category);
            }
            else
            {
                OutputWindow.Dispatcher.Invoke(() => { OutputWindow.MakeActive(category); });
            }
        }

        public void ChangeOutputType(string category)
        {
            OutputWindow?.ChangeOutputType(category);
        }

        private BackgroundTaskOutputControlWpf GetOutputWindow()
        {
            // Looks the inner control up by a fixed key and casts it; a control of another type
            // throws InvalidCastException.
            return (BackgroundTaskOutputControlWpf)IdeManager.Instance.GetDockableWindowInnerControl("LineageBuilder");
        }
    }
}
