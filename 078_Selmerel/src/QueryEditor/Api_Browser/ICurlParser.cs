using Selmerel.Core;

namespace Selmerel.QueryEditor.Api_Browser
{
	/// <summary>
	/// Contract for one step that fills part of a CurlRequest.
	/// </summary>
	public interface ICurlParser
    {
        void Extract(CurlRequest request, string curlCommand);
    }
}
