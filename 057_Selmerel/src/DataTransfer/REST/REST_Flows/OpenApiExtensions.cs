/*
 * Extension methods that give the top-level metadata name for an OpenAPI item's input and output,
 * and the ETag header it sends.
 */
namespace Selmerel.DataTransfer.REST.REST_Flows;

public static class OpenApiExtensions
{
	public static string GetInputTopMetaName(this DataflowItemDataRestOpenApi api)
	{
		var name = (api.InputLayout is null) ? "Body" : api.InputLayout.Name;
		// A missing layout, or one named "Record", maps to "Body".
		return name == "Record" ? "Body" : name;
	}
	
	public static string GetOutputTopMetaName(this DataflowItemDataRestOpenApi api)
	{
		var name = (api.OutputLayout is null) ? "Body" : api.OutputLayout.Name;
		return name == "Record" ? "Body" : name;
	}

	public static string GetEtagHeaderName(this DataflowItemDataRestOpenApi api)
		=> api.IsRetrieving ? "If-None-Match" : "If-Match";
}
