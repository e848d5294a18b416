/*
 * Reads response preview data into a parameters grid. SetMembers picks the nested member list of
 * the first member of the first preview row, null when any level is absent. SetHeaderParams then
 * adds one grid row per member of each row that IsInfo accepts, holding the Name value, the member
 * name and the Value value in that order; members with null values are skipped.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

internal class RestClientResponseRawPreviewBuilder: RawPreviewBuilder
{
    protected override void SetHeaderParams(System.Data.DataTable paramsGrid, RecordLayout restParameters)
    {
        Members?.ForEach(row =>
        {
            var isInfo = IsInfo(row);
            if (isInfo)
            {
                row?.members?.ForEach(headerDataObj =>
                {
                    var values = headerDataObj.values;
                    if (values != null)
                    {
                        paramsGrid.Rows.Add(
                            values["Name"]?.value,
                            headerDataObj?.name,
                            values["Value"]?.value
                        );
                    }
                });
            }
        });
    }

    public override void SetMembers(ISupportsPreviewRawData itemData)
    {
        Members = PreviewResult?.rows?.GetAtOrDefault(0)?.members?.GetAtOrDefault(0)?.members;
        ItemData = itemData;
    }
}
