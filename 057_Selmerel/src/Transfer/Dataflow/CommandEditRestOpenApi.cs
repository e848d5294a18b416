/*
 * Declares an empty REST OpenAPI dataflow item bound to the EditRestClient flow template.
 */
namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("EditRestClient")]
public class CommandEditRestOpenApi : DataflowItemDataRestOpenApi, IDoNotSupportParameters
{

}
