/*
 * Maps one record, given as a string array, onto named segment context fields by fixed position;
 * subclasses read further fields after these twelve.
 */
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Edi;

public class EdiSegmentContext
{
    public EdiSegmentContext(string[] record)
    {
        // The array needs at least twelve entries, indices 0 through 11, or construction throws;
        // every value stays a string.
        RecordType = record[0];
        TransactionSetID = record[1];
        Area = record[2];
        Sequence = record[3];
        SegmentID = record[4];
        RefDesignator = record[5];
        CompositeID = record[6];
        CompositeSequence = record[7];
        DataElementNumber = record[8];
        Code = record[9];
        Table = record[10];
        Position = record[11];
    }

    public string TransactionSetID;
    public string RecordType;
    public string Area;
    public string Sequence;
    public string SegmentID;
    public string RefDesignator;
    public string CompositeID;
    public string CompositeSequence;
    public string DataElementNumber;
    public string Code;
    public string Table;
    public string Position;
}
