namespace Selmerel.Core;

/// <summary>
///    Provides a general interface for any and all classes that call
///    a compiled mapping plan or machine learning model
/// </summary>
public interface IProcessor : IDisposable
{
    string Name { get; }
    TraceWriter TraceWriter { get; }

    /// <summary>
    /// Initialize comes before Start; Reset and ReInitialize return a used processor to a runnable
    /// state.
    /// </summary>
    void Initialize();
    void Start(); 
    void Close();
    /// <summary>
    /// Terminate is separate from Close and is reported through the Terminated event.
    /// </summary>
    void Terminate();
    event EventHandler<UnhandledErrorEventArgs> UnhandledException;
    event EventHandler<UnhandledErrorEventArgs> Terminated;
    event EventHandler<EventArgs> Completed;
    void Reset();
    void ReInitialize();
    void RaiseUnhandledException(Exception ex);
}
