/*
 * Groups a dataprep document with its dataflow, action and error info. The constructor sets only
 * the document, so the others stay null until assigned.
 */
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class DataprepSourceInfo
{
    public DataprepSourceInfo(DataprepDocument document)
    {
        Document = document;
    }

    public DataprepDocument Document { get; set; }
    public DataflowDocument Dataflow { get; set; }
    public FlowDocumentItemAction Action { get; set; }
    public ErrorInfo ErrorInfo { get; set; }
}
