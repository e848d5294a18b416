namespace Selmerel.Core;

public interface IOutputWindowWriter
{
    /// <summary>
    /// Event fired when there is trace content to write to an output window.
    /// </summary>
    event EventHandler<OutputWriterEventArgs> Write;
}
