/*
 * Adds a usage field read from index 12 of the record.
 */
namespace Selmerel.Edi;

public class EdiSegmentDetailContext : EdiSegmentContext
{
    public EdiSegmentDetailContext(string[] record) : base(record)
    {
        Usage = record[12];
    }

    public string Usage;
}
