/*
 * Signs a RestSharp request with AWS Signature Version 4, changing the request itself.
 */
using RestSharp;

namespace Selmerel.DataContracts.Rest_Api;

public interface IAws4Signer
{
    void Sign(RestRequest request);
}
