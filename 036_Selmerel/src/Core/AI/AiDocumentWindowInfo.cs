namespace Selmerel.Core.AI;

/// <summary>
/// Contains information about a document window in the Selmerel Data Integrator IDE.
/// </summary>
public class AiDocumentWindowInfo
{
    /// <summary>
    /// Title of the window.
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Indicates whether this is the current document.
    /// </summary>
    public bool IsCurrent { get; set; }

    /// <summary>
    /// Indicates the type of this document.
    /// </summary>
    public string DocumentType { get; set; }
    
    /// <summary>
    /// The client context that owns this document window.
    /// </summary>
    public AiClientInfo ClientContext { get; set; }
}
