/*
 * Keeps a server URI, a path and a REST method from the primary constructor. CreateItemData puts
 * the method and server URI into a new REST request item data object as its RestMethod and
 * BaseUrl.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;

namespace Selmerel.Transfer;

public class RestApiRegression(string serverUri, string path, RestMethod method, int port)
{
    private int port { get; set; }
    private RestMethod _Method { get; } = method;
    private string _BaseUrl { get; } = serverUri;
    private string _Path { get; } = path;
    private Sdk.RestClientHelpers _RestHelper { get; set; }

    public void RunRegression()
    {
        
    }

    public void RunBaseLine()
    {

    } 
    
    private void CreateItemData()
    {
        var itemData = new DataflowItemDataRestRequest()
        {
            RestMethod = _Method,
            BaseUrl = _BaseUrl,
            
        };
    }
}
