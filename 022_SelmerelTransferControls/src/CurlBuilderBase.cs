/*
 * Common base for the curl part builders. It keeps the raw info and quote text in static
 * properties, so parts later created with the parameterless constructor see the values CurlBuilder
 * stored.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Text;

namespace Selmerel.TransferControls
{
    internal abstract class CurlBuilderBase:RawPacketBuilder, ISupportsPreviewRawData
    {
        protected abstract void OnInitialize(StringBuilder curlInfo);

        protected CurlBuilderBase(RawTextInfo info, QuoteType quoteType) : base(info)
        {
            Quote = EnumProcessor.GetDescription(quoteType);
            RawInfo = info;
        }

        protected static RawTextInfo RawInfo { get; set; }
        protected static string Quote { get; set; }

        protected CurlBuilderBase() : base(RawInfo)
        {
        }

        protected void AppendEndToken(StringBuilder sb, char delimiter = '\0')
        {
            // Every caller here passes no delimiter and gets a single space; a delimiter instead
            // gives a space, the delimiter and a line break.
            if(delimiter == '\0')
                sb.Append(' ');
            else
                AppendNewLine(sb, delimiter);
        }

        private void AppendNewLine(StringBuilder sb, char delimiter = '\0')
        {
            sb.Append($" {delimiter}");
            sb.AppendLine();
        }
    }
}
