/*
 * Base for the body builders: it writes nothing itself and supplies the append step. That step
 * writes a data flag, two spaces, the quoted body and a trailing space.
 */
using System.Text;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.TransferControls
{
    internal abstract class CurlBodyDataBuilder : CurlBuilderBase
    {
        protected override void OnInitialize(StringBuilder curlInfo)
        {
        }

        protected void AppendToCurlInfo(StringBuilder curlInfo,string body)
        {
            curlInfo.Append($"{GetContentType()}  {Quote}{body}{Quote}");
            AppendEndToken(curlInfo);
        }

        protected string GetContentType()
        {
            // Only these two exact strings are matched; any other content type, null included,
            // falls through to --data-raw.
            switch (RawInfo.ContentType)
            {
                case "application/x-www-form-urlencoded":
                    return "--data-urlencode";
                case "multipart/form-data":
                    return $"-F";
                default:
                    return "--data-raw";
            }
        }
    }
}
