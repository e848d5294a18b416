using Selmerel.Core;

namespace Selmerel.TransferControls;

/// <summary>
/// Represents individual verification message item to be shows in the WPF grid control
/// </summary>
public class VerificationMessageViewModel
{
    /// <summary>
    /// Gets or sets the severity.
    /// </summary>
    /// <value>The severity.</value>
    public string Severity { get; set; }
    /// <summary>
    /// Gets or sets the name of the message item.
    /// </summary>
    /// <value>The name of the message item.</value>
    public string Name { get; set; }
    /// <summary>
    /// Gets or sets the index of the context.
    /// </summary>
    /// <value>The index of the context.</value>
    public string ContextIndex { get; set; }

    /// <summary>
    /// Gets or sets the type of the context.
    /// </summary>
    /// <value>The type of the context.</value>
    public string ContextType { get; set; }
    /// <summary>
    /// Gets or sets the message.
    /// </summary>
    /// <value>The message.</value>
    public string Message { get; set; }
    /// <summary>
    /// Gets or sets the full path of the file containing this item.
    /// </summary>
    /// <value>The name of the file.</value>
    public string FullPath { get; set; }
    /// <summary>
    /// Gets or sets the path of the file containing this item.
    /// </summary>
    /// <value>The name of the file.</value>
    public string Path { get; set; }
    /// <summary>
    /// Gets or sets the type of the message.
    /// </summary>
    /// <value>The type of the message.</value>
    public MessageType MessageType { get; set; }
}
