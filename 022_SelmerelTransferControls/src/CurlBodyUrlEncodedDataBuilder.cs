/*
 * Appends a url-encoded form body, converted from the raw JSON text by JsonToUrlEncoder, under
 * --data-urlencode, since the factory chooses this builder only for that content type.
 */
using System.Text;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.TransferControls
{
    internal class CurlBodyUrlEncodedDataBuilder : CurlBodyDataBuilder
    {
        public CurlBodyUrlEncodedDataBuilder(StringBuilder curlInfo)
        {
            OnInitialize(curlInfo);
        }

        protected override void OnInitialize(StringBuilder curlInfo)
        {
            if (RawInfo?.Text == null)
            {
                return;
            }

            var body = JsonToUrlEncoder.ConvertToUrlEncoded(RawInfo?.Text);

            AppendToCurlInfo(curlInfo, body);
        }
    }
}
