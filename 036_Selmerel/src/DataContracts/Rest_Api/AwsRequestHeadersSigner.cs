using System.Linq;
using System.Security.Cryptography;
using System.Text;
using RestSharp;

namespace Selmerel.DataContracts.Rest_Api
{
    /// <summary>
    /// The last signer: adds the payload hash header, completes the canonical request with the
    /// signed headers and the payload hash, and adds the Authorization header with the signature.
    /// </summary>
    public class AwsRequestHeadersSigner : Aws4SignerBase
    {
        public AwsRequestHeadersSigner(Aws4SignContext context, StringBuilder builder) : base(context, builder)
        {
        }

        public override void Sign(RestRequest request)
        {
            var payloadHash = GetPayloadHash(request);
            request.AddHeader(AwsConstants.ContentHeader, payloadHash);

            // Canonical headers: lower-case names in order, one "name:value" line each.
            var headers = new[]
            {
                (Name: AwsConstants.Host.ToLowerInvariant(), Value: Context.CompleteUrl.Host),
                (Name: AwsConstants.ContentHeader, Value: payloadHash),
                (Name: AwsConstants.DateHeader, Value: Context.AmzDate)
            }.OrderBy(header => header.Name, System.StringComparer.Ordinal).ToList();

            foreach (var header in headers)
                Builder.Append(header.Name + ":" + header.Value.Trim() + "\n");

            var signedHeaders = string.Join(";", headers.Select(header => header.Name));
            Builder.Append("\n");
            Builder.Append(signedHeaders + "\n");
            Builder.Append(payloadHash);

            var stringToSign = AwsConstants.ALGORITHM + "\n"
                               + Context.AmzDate + "\n"
                               + Context.CredentialScope + "\n"
                               + ComputeHash(Encoding.UTF8.GetBytes(Builder.ToString()));

            var signature = ToHexString(HmacSha256(GetSigningKey(), stringToSign));

            request.AddHeader(AwsConstants.Authorization,
                AwsConstants.ALGORITHM + " "
                + AwsConstants.Credentials + Context.AccessKey + "/" + Context.CredentialScope + ", "
                + AwsConstants.SignedHeaders + signedHeaders + ", "
                + AwsConstants.Signature + signature);
        }

        /// <summary>
        /// The SHA-256 of the body; the hash of the empty string when the request has no body.
        /// </summary>
        private string GetPayloadHash(RestRequest request)
        {
            var body = request.Parameters.OfType<BodyParameter>().FirstOrDefault()?.Value;

            return body switch
            {
                null => AwsConstants.EMPTY_STRING_HASH,
                byte[] bytes => ComputeHash(bytes),
                string text => ComputeHash(Encoding.UTF8.GetBytes(text)),
                _ => ComputeHash(Encoding.UTF8.GetBytes(body.ToString()))
            };
        }

        /// <summary>
        /// HMAC chain: "AWS4" + secret key, then the date, region, service and "aws4_request".
        /// </summary>
        private byte[] GetSigningKey()
        {
            var key = Encoding.UTF8.GetBytes(AwsConstants.Aws4 + Context.SecretKey);
            key = HmacSha256(key, Context.DateStamp);
            key = HmacSha256(key, Context.Region);
            key = HmacSha256(key, Context.Service);
            return HmacSha256(key, AwsConstants.Aws4_Request);
        }

        private static byte[] HmacSha256(byte[] key, string data)
        {
            using var hmac = new HMACSHA256(key);
            return hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
        }
    }
}
