/*
 * Chains three signers that share one StringBuilder, so each appends its part of the string to
 * sign in list order: method and resource, then the sorted query, then the headers signer.
 */
using System.Collections.Generic;
using System.Text;
using Selmerel.Core;
using RestSharp;

namespace Selmerel.DataContracts.Rest_Api
{
    public class Aws4Signer : List<IAws4Signer>
    {
        public Aws4Signer(Aws4SignContext context)
        {
            var builder = new StringBuilder();

            Add(new AwsRequestInfoSigner(context, builder));
            Add(new AwsRequestParamSigner(context, builder));
            Add(new AwsRequestHeadersSigner(context, builder));

        }

        public void Sign(RestRequest request)
        {
            ForEach(signer => signer.Sign(request));
        }
    }
}
