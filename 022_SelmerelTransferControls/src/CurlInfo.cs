/*
 * Holds the raw text, preview item and quote style (single unless given) that a curl command is
 * built from; GetCurlCommand hands this object to a CurlBuilder and returns the text of that
 * builder's CurlInfo.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public class CurlInfo
{
   public readonly RawTextInfo RawInfo;

    public QuoteType quoteType { get; set; }

    public ISupportsPreviewRawData ItemData { get; set; }

    public CurlInfo(RawTextInfo rawInfo, ISupportsPreviewRawData itemData, QuoteType quotetype = QuoteType.Single)
    {
        RawInfo = rawInfo;

        quoteType = quotetype;

        ItemData = itemData;
    }

    public string GetCurlCommand()
    {
        using CurlBuilder curlBuilder = new CurlBuilder(this);

        return curlBuilder.CurlInfo.ToString();
    }
}
