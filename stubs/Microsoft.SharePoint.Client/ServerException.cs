// Stand-in for Microsoft.SharePoint.Client.ServerException (CSOM), written from the product's calls
// (catch (ServerException ex) when (ex.ServerErrorCode == -2147024894)).
namespace Microsoft.SharePoint.Client
{
    /// <summary>An error the SharePoint server reported for a request, with its numeric code.</summary>
    public class ServerException : Exception
    {
        public ServerException(string message, int serverErrorCode) : base(message)
        {
            ServerErrorCode = serverErrorCode;
        }

        public int ServerErrorCode { get; }
    }
}
