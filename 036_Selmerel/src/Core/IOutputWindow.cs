namespace Selmerel.Core;

/// <summary>
/// This is the interface for the IDE Console Output Window
/// </summary>
public interface IOutputWindow 
{
    /// <summary>
    /// Severity defaults to Info; the category picks which output pane receives the message.
    /// </summary>
    void Add(string category, string message, TraceItem item, TraceSeverity severity = TraceSeverity.Info);
    void Add(string category, string message, TraceSeverity severity = TraceSeverity.Info);
    void Clear(string category);
    void MakeActive(string category);
    void ChangeOutputType(string category);
}
