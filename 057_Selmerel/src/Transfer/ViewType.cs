/*
 * View kinds; ReportView is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum ViewType
    {
        ReportView,
        LayoutView,
        DataQuality,
        FieldProfile,
        RecordDetail,
        TransferInfo
    }
}
