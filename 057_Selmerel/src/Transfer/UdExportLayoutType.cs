/*
 * Export layouts: Detail, the default, or Summary.
 */
namespace Selmerel.Transfer
{
    public enum UdExportLayoutType
    {
        Detail,
        Summary
    }
}
