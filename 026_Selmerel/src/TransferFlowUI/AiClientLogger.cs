/*
 * Sends log text to the "Ai Flow" pane of the IDE output window on the WPF dispatcher at Render
 * priority, switching the output type to that pane each time. The text is state.ToString(), and
 * the formatter and exception are not used. Debug entries pass only when the QA, debug or
 * instrumentation flag is on.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer.AiAgent;
using Microsoft.Extensions.Logging;
using System;
using System.Windows;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace Selmerel.TransferFlowUI;

public class AiClientLogger : ILogger<IAiClient>
{
    // Placeholder implementation for Chat Client Provider logger
    public IDisposable BeginScope<TState>(TState state)
    {
        throw new NotImplementedException();
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        return true; // Enable all log levels
    }

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception,
        Func<TState, Exception, string> formatter)
    {
        // Without a running WPF Application there is no dispatcher, so the entry is dropped.
        if (state == null || Application.Current == null) return;
        if (logLevel == LogLevel.Debug && !JaldaLinContext.IsQaOrDebugOrInstrumentationOn) return;
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            var message = state.ToString();
            if (IdeManager.Instance?.OutputWindow != null)
            {
                IdeManager.Instance.OutputWindow.ChangeOutputType("Ai Flow");
                IdeManager.Instance.OutputWindow.Add("Ai Flow", message);
            }
        }, DispatcherPriority.Render);
    }
}
