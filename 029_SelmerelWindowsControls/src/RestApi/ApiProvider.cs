/*
 * Carries a connection's name and base URL, each defaulting to empty.
 */
namespace Selmerel.WindowsControls.RestApi
{
	public class ApiProvider
	{
		public string Name { get; set; } = string.Empty;
		
		public string BaseUrl { get; set; } = string.Empty;
	}
}
