using System.Diagnostics;

namespace Selmerel.Core;

public interface IEventLogWriter: IDisposable
{
    void Write(ErrorInfo errorInfo);
    void Write(Exception ex);
    void Write(string message, bool isWarning = false);
    void Write(string message, EventLogEntryType type);
    void Write(UnhandledErrorEventArgs e);
    
    /// <summary>
    /// Without args the message is passed through unformatted, so braces in it are safe; with args
    /// braces must be escaped or string.Format throws FormatException.
    /// </summary>
    void WriteWarning(string message, params object[] args)
    {
        Write(args is { Length: > 0 } ? string.Format(message, args) : message, true);
    }

    /// <summary>
    /// False selects the non-warning path, the same as the two-argument Write with isWarning false.
    /// </summary>
    void WriteError(string message, params object[] args)
    {
        Write(args is { Length: > 0 } ? string.Format(message, args) : message, false);
    }
    
    void WriteError(Exception ex)
    {
        Write(ex);
    }
    
    void WriteInfo(string message, params object[] args)
    {
        // Without args the message is passed through, so braces in it are safe here, as in
        // WriteWarning and WriteError.
        Write(args is { Length: > 0 } ? string.Format(message, args) : message, EventLogEntryType.Information);
    }
}
