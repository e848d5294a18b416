/*
 * Request URL parts used to build @odata.context URLs; all default to empty.
 */
namespace Selmerel.OData.Ado;

public class RequestParams
{
	public string Scheme { get; set; } = string.Empty;
	public string Host { get; set; } = string.Empty;
	public string Port { get; set; } = string.Empty;
	public string Path { get; set; } = string.Empty;
}
