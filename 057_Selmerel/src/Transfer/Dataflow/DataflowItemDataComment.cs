/*
 * Marks a flow item as an annotation-only comment that carries no data and has no processor logic
 * of its own.
 */
using Selmerel.Transfer;
namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("Comment")]
public class DataflowItemDataComment : DataflowItemDataBase, IFlowItemDataAnnotation 
{
    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Annotation;
}
