/*
 * Content kinds; Report is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum UdContentType
    {
        Report,
        Delimited,
        HierarchicalDelimited,
        Excel,
        Dbf
    }
}
