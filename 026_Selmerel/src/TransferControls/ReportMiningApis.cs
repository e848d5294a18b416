/*
 * Names five report mining calls, from full description to top-most region.
 */
namespace Selmerel.TransferControls
{
    public enum ReportMiningApis
    {
        GetFullDescription,
        GetDocumentText,
        GetDocumentType,
        GetAiReportMiningWindowInfo,
        GetTopMostRegion
    }
}
