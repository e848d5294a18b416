/*
 * Extends the data quality payload with the source layout as a field tree.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public class OverviewHierachicalPayloadDTO : DataQualityPayLoad
{
    public List<HierachialLayoutField> LayoutOfSource { get; set; }
}
