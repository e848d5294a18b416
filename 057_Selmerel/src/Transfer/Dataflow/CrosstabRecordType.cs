/*
 * Internal classification of crosstab input lines: blank, header, data or other.
 */
namespace Selmerel.Transfer.Dataflow
{
    internal enum CrosstabRecordType
    {
        Blank,
        Header,
        Data,
        Other
    }
}
