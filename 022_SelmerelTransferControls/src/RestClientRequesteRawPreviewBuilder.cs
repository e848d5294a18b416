/*
 * Takes the nested member list of the first member of the first preview row, null if any level is
 * missing, and stores the item data.
 */
using System.Linq;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

internal class RestClientRequesteRawPreviewBuilder: RawPreviewBuilder
{
    public override void SetMembers(ISupportsPreviewRawData itemData)
    {
        Members = PreviewResult?.rows?.FirstOrDefault()?.members?.FirstOrDefault()?.members;
        ItemData = itemData;
    }
}
