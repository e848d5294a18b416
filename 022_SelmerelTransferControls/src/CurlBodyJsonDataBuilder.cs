using System.Text;
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.TransferControls
{
    internal class CurlBodyJsonDataBuilder : CurlBodyDataBuilder
    {
        public CurlBodyJsonDataBuilder(StringBuilder curlInfo)
        {
            OnInitialize(curlInfo);
        }

        /// <summary>
        /// A null text yields no body at all; non-JSON text is emitted as it is, with only its double
        /// quotes escaped.
        /// </summary>
        protected override void OnInitialize(StringBuilder curlInfo)
        {
            if (RawInfo?.Text == null)
            {
                return;
            }

            string body;
            try
            {
                // Reserializing compacts the JSON onto one line.
                body = JsonConvert.SerializeObject(JsonConvert.DeserializeObject(RawInfo.Text));
            }
            catch (JsonReaderException)
            {
                body = RawInfo.Text;
            }

            // Double quotes are escaped as \" so the body can sit inside the shell quoting.
            AppendToCurlInfo(curlInfo, body.Replace(EnumProcessor.GetDescription(QuoteType.Double), "\\\""));
        }

    }
}
