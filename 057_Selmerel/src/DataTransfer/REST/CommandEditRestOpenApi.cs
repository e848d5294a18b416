/*
 * Provides a REST OpenAPI dataflow item, named "EditRestClient", that takes no parameters.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST
{
	[FlowTemplateName("EditRestClient")]
	public class CommandEditRestOpenApi : DataflowItemDataRestOpenApi, IDoNotSupportParameters
	{
	}
}
