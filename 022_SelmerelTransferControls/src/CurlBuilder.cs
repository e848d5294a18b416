/*
 * Assembles a full curl command in CurlInfo. The base constructor stores the raw info and quote in
 * static state read by every part builder. The command then starts as "curl ", and each part
 * appends to it while being constructed, in list order: method and URL, authentication, headers,
 * body.
 */
using System.Collections.Generic;
using System.Text;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal class CurlBuilder : CurlBuilderBase
    {
        public StringBuilder CurlInfo { get;private set; }
        private List<ISupportsPreviewRawData> _CurlCommand;

        public CurlBuilder(CurlInfo curlInfoObj)
            :base(curlInfoObj.RawInfo,curlInfoObj.quoteType)
        {
            // Receives null because CurlInfo is not yet set; the override ignores its argument and
            // creates the builder.
            OnInitialize(CurlInfo);
            _CurlCommand = GetCurlParts(curlInfoObj);
        }

        protected override void OnInitialize(StringBuilder curlInfo)
        {
            CurlInfo = new StringBuilder("curl ");
        }

        private List<ISupportsPreviewRawData> GetCurlParts(CurlInfo curlInfoObj)
        {
            return new List<ISupportsPreviewRawData>
            {
                new CurlRequestBuilder(CurlInfo),
                new CurlAuthenticationBuilder(CurlInfo,curlInfoObj.ItemData),
                new CurlHeaderBuilder(CurlInfo),
                CurlBodyDataBuilderFactory.GetCurlBodyDataBuilder(curlInfoObj.RawInfo?.ContentType, CurlInfo)
            };
        }
    }
}
