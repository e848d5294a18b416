/*
 * Lazily creates one RestClient for the given base URI on the first read of Instance, and returns
 * that same client on every later read.
 */
using RestSharp;

namespace Selmerel.QueryEditor.Api_Browser;

internal class ApiBrowserRestClientBuilder
{
    private RestClient RestClientSingleton;
    private string BaseURI;
        
    public ApiBrowserRestClientBuilder(string uri)
    {
        BaseURI = uri;
    }

    public RestClient Instance
    {
        get
        {
            if (RestClientSingleton is null)
            {
                RestClientSingleton = new RestClient(BaseURI);                   
            }
                
            return RestClientSingleton;
        }
    }
}
