/*
 * Receives core service request and response strings to log.
 */
namespace JaldaLin
{
	public interface ICoreServiceLogger
	{
		void OnRequest(string request);
		void OnResponse(string response);
	}
}
