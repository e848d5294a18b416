/*
 * Export output targets; None is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum UdExportOutputType
    {
        None,
        Excel,
        Delimited,
        Database,
        Dataprep,
        File,
        Pdf
    }
}
