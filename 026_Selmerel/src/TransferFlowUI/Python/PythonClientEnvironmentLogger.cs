/*
 * Sends log messages from the Python environment manager to the IDE output window under the "Ai
 * Flow" output type. Every level reports as enabled, but empty messages and Debug entries are
 * dropped. The remaining messages are posted to the WPF dispatcher at Render priority, so a caller
 * on a background thread never touches the output window directly.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.DataTransfer.PythonNet;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using ListView = System.Windows.Controls.ListView;
using Application = System.Windows.Application;


namespace Selmerel.TransferFlowUI.Python;

public class PythonClientEnvironmentLogger : ILogger<PythonEnvironmentManager>
{
    public IDisposable BeginScope<TState>(TState state)
    {
        return null;
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        return true;
    }

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception,
        Func<TState, Exception, string> formatter)
    {
        // The text written is state.ToString(); the formatter and the exception are not used to
        // build it.
        if (state == null || string.IsNullOrWhiteSpace(state.ToString())) return;
        if (logLevel == LogLevel.Debug)
        {
            return;
        }
        // BeginInvoke queues the work and returns at once, so Log does not wait for the UI thread.
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            if(IdeManager.Instance?.OutputWindow != null)
            {
                IdeManager.Instance.OutputWindow.ChangeOutputType("Ai Flow");
                IdeManager.Instance.OutputWindow.Add("Ai Flow", state.ToString(), TraceSeverity.Info);
            }
        }, DispatcherPriority.Render);
    }
}
