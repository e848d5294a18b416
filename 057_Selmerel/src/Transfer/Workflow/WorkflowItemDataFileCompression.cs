/*
 * The workflow item for a compression step. It holds one CompressionContext as its parameter
 * object, creates a FileCompressionProcessor to run it, and adds the context's own checks to the
 * base verification.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

[FlowTemplateName("Compression")]
public class WorkflowItemDataFileCompression : WorkflowItemDataWithParameters
{
    [ParameterContainer(DisplayIndex = 11, NoLabel = true)]
    public CompressionContext CompressionContext { get; set; } = new CompressionContext();

    public override CompressionContext DataObject => CompressionContext;

    public override ITaskProcessor CreateTaskProcessor(WorkflowRuntimeContext context)
    {
        return new FileCompressionProcessor(context, this);
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        CompressionContext.Verify(name, verifier);
    }
}
