/*
 * Debugger display proxy for FlowDocument; the document field is hidden so the debugger shows only
 * its action, map and link lists.
 */
using System.Diagnostics;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class FlowDocumentDebugView
{
    public FlowDocumentDebugView(FlowDocument document)
    {
        Document = document;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] protected readonly FlowDocument Document;

    public FlowDocumentActionList Actions => Document.Actions;

    public FlowDocumentMapList Maps => Document.Maps;

    public FlowDocumentLinkList Links => Document.Links;
}
