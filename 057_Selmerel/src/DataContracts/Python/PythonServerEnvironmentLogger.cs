/*
 * Forwards log entries from PythonEnvironmentManager into the server event system as ServerEvents,
 * with Info severity or Error severity when an exception is present. On the server each event is
 * printed to the console with a time stamp and raised through the context's event manager.
 * Otherwise it goes to the component host of the client's tenant. Scopes return null and every
 * level counts as enabled.
 */
using Selmerel.Core;
using Selmerel.Events;
using Microsoft.Extensions.Logging;
using Selmerel.DataTransfer.PythonNet;

namespace Selmerel.DataContracts.Python;

public class PythonServerEnvironmentLogger : ILogger<PythonEnvironmentManager>
{
    public IDisposable? BeginScope<TState>(TState state) where TState : notnull
    {
        return null;
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        return true;
    }

    public void Log<TState>(
        LogLevel logLevel,
        EventId eventId,
        TState state,
        Exception? exception,
        Func<TState, Exception?, string> formatter)
    {
        if (exception == null && state == null)
        {
            return;
        }

        var severity = exception == null
            ? ServerEventSeverity.Info
            : ServerEventSeverity.Error;

        // The formatter is not used: the text is the exception message when there is one, else the
        // state's ToString().
        var text = exception != null
            ? exception.Message
            : state?.ToString();

        var e = new ServerEvent
        {
            Severity = severity,
            Message = text
        };

        if (JaldaLinContext.IsServer)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {e.Severity}: {text}");
            JaldaLinContext.EventManager?.RaiseEvent(e);
            return;
        }

        var componentHost = JaldaLinContext.GetInstance(JaldaLinContext.Client.TenantName);
        componentHost?.RaiseServerEvent(e);
    }
}
