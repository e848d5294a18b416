using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

/// <summary>
/// Instance of Designer Context which is set for both Transform and COmponent.
/// In contrast to <see cref="RuntimeContext"/>, whose instances vary depending
/// on whether you are executing a dataflow locally or on Selmerel Central.
/// </summary>
public class DesignerContext : IFlowContext, IProvidesFileContext
{
    /// <summary>
    /// Resolves parameters against the document's variables and REST context; a parameter that is
    /// not found does not throw.
    /// </summary>
    public string ResolveParameters(string paramString)
    {
        return (string)ParameterContext.Resolve(
            input: paramString,
            parameters: Document.GetVariables(TraceWriter.Null),
            dbVariables: null,
            restContext: Document.GetRestContext(),
            throwExceptionOnParameterNotFound: false
        );
    }

    public FlowDocument Document => DocumentContext.Document;

    /// <summary>
    /// Read by the designer facade.
    /// </summary>
    public bool IsSafeMode { get; set; } //For reading safe mode property in designer facade



    public bool IsRealtime => Document.IsRealTime;

    public FlowDocumentItemAction Action { set; get; }

    public FlowDocumentContext DocumentContext { get; set; }

    /// <summary>
    /// Explicit implementation: the document context is the file context.
    /// </summary>
    IFileContext IProvidesFileContext.FileContext => DocumentContext;

    public string LicenseType { get; set; }
}
