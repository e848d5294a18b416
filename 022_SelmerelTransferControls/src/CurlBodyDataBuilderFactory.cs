/*
 * Picks the body builder and constructs it; the construction itself appends the body to curlInfo.
 */
using System.Text;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class CurlBodyDataBuilderFactory
    {
        public static ISupportsPreviewRawData GetCurlBodyDataBuilder(string contentType, StringBuilder curlInfo)
        {
            ISupportsPreviewRawData builder;
            // Only an exact url-encoded match gets the url-encoded builder; null, multipart and
            // every other type use the JSON builder.
            if (contentType == "application/x-www-form-urlencoded")
            {
                builder = new CurlBodyUrlEncodedDataBuilder(curlInfo);
            }
            else
            {
                builder = new CurlBodyJsonDataBuilder(curlInfo);
            }
            return builder;
        }
    }
}
