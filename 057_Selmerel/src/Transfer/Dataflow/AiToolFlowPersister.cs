/*
 * Persists AI tool flow documents through the FlowPersister base under the "AiToolFlow" name, and
 * can seed a document with an input node and an output node. AddDefaultActions changes the given
 * document in place and returns that same instance.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.AiAgent;
using AiToolFlowDocument = Selmerel.DataTransfer.REST.AiToolFlowDocument;

namespace Selmerel.Transfer.Dataflow;

public class AiToolFlowPersister : FlowPersister<AiToolFlowDocument>
{
    public AiToolFlowPersister(IProjectContext repository = null, bool isRuntime = false, IServerComponentHost host = null) : base(host, "AiToolFlow", "AiToolFlow", repository)
    {
    }

    public AiToolFlowDocument AddDefaultActions(AiToolFlowDocument document)
    {
        // Add default Input node
        document.Actions.Add(new FlowDocumentItemAction(
            "AiToolInput",
            Localizable.FlowTemplates.AiToolInput.Prefix));
        
        var toolInputNodeBounds = new NodeBounds
        {
            X = 10,
        };
        
        // Indexes 0 and 1 point at the two new nodes only if Actions was empty on entry, so call
        // this on a fresh document.
        document.Actions[0].NodeBounds = new NodeBoundsInfo(toolInputNodeBounds);

        // Add default Output node
        document.Actions.Add(new FlowDocumentItemAction(
            "AiToolOutput",
            Localizable.FlowTemplates.AiToolOutput.Prefix));

        // Placing the output at X 400, 390 units right of the input at X 10, puts the two nodes
        // side by side; the other bounds keep their defaults.
        var toolOutputNodeBounds = new NodeBounds
        {
            X = 400,
        };
        
        document.Actions[1].NodeBounds = new NodeBoundsInfo(toolOutputNodeBounds);

        return document;
    }
}
