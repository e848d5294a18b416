/*
 * Adds the date and Host headers to the request and starts the shared string to sign with the
 * method and resource lines.
 */
using System.Text;
using RestSharp;

namespace Selmerel.DataContracts.Rest_Api
{
    public class AwsRequestInfoSigner : Aws4SignerBase
    {
        public AwsRequestInfoSigner(Aws4SignContext context, StringBuilder builder) : base(context, builder)
        {
            
        }

        public override void Sign(RestRequest request)
        {
            AddDate(request);
            AddHost(request);
            AddBasicInfo(request);
        }

        private void AddDate(RestRequest request)
        {
             request.AddHeader(AwsConstants.DateHeader, Context.AmzDate);
        }

        private void AddHost(RestRequest request)
        {
            request.AddHeader(AwsConstants.Host, Context.CompleteUrl.Host);
        }

        private void AddBasicInfo(RestRequest request)
        {
            // ToUpper turns an enum name such as Get into GET, so the builder gets GET and then
            // the resource, each on its own newline-terminated line.
            Builder.Append(request.Method.ToString().ToUpper() + "\n");
            Builder.Append(Context.Resource + "\n");
        }
    }
}
