/*
 * Adapts a stream of RecordObjects to the column-by-column reads of AdoReader. Read asks a
 * subclass for the next record through GetNextRecord and keeps that record's value list in
 * Current. GetValue then maps a column ordinal to a field, reads that field's slot in the record
 * by the field's Index, and converts the value. Nulls are replaced according to
 * NullStringTreatment and NullNumberTreatment.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Reads data from an Enterprise IRecordObject
/// </summary>
internal abstract class AdoRecordReader : AdoReader
{
    protected abstract RecordObject GetNextRecord();

    protected AdoRecordReader(DbLayoutField[] elements, IDbProvider provider)
    {
        Init(elements, provider);
    }

    protected AdoRecordReader(DbLayout layout, IDbProvider provider)
    {
        var elements = new DbLayoutField[layout.Fields.Count];
        for (int i = 0; i < layout.Fields.Count; i++)
        {
            elements[i] = layout.Fields[i] as DbLayoutField;
        }
        Init(elements, provider);
    }

    protected AdoRecordReader(DbLayout layout, IDbProvider provider, int[] fieldIndexes)
    {
        var elements = new DbLayoutField[fieldIndexes.Length];
        for (int i = 0; i < fieldIndexes.Length; i++)
        {
            var ndx = fieldIndexes[i];
            // Column i is layout field fieldIndexes[i]: with fieldIndexes {3, 0}, column 0 is
            // layout field 3 and column 1 is field 0.
            elements[i] = layout.Fields[ndx] as DbLayoutField;
        }
        Init(elements, provider);
    }

    public override Type GetFieldType(int ordinal)
    {
        return InsertFields[ordinal].FieldDataType;
    }

    public override bool Read()
    {
        // Once a null record has set Eof, later calls return false without asking GetNextRecord
        // again.
        if (_IsClosed || Eof) return false;
        var record = GetNextRecord();
        if (record == null)
        {
            Eof = true;
            return false;
        }
        Current = record.Values;
        return true;
    }

    public override object GetValue(int ordinal)
    {
        if (Current == null) return null;

        var field = InsertFields[ordinal];
        
        // The ordinal is the column's position among InsertFields, while Index is the field's slot
        // in the full record, so a subset of columns still reads the right values.
        var index = field.Index;
        
        var value = GetDataValue(index);
        return ProcessValue(ordinal, field, value);
    }

    protected override object GetDataValue(int index) => Current[index];

    protected override object ProcessValue(int ordinal, DbLayoutField field, object value)
    {
        if (value is not null) return base.ProcessValue(ordinal, field, value);

        var dataType = InsertFields[ordinal].DataType;

        return ProcessForNullValueInsert(dataType);
    }

    private object ProcessForNullValueInsert(DataType dataType)
    {
        if (dataType == DataType.String)
        {
            if (NullStringTreatment == NullStringTreatment.UseNullText)
            {
                return NullText;
            }

            if (NullStringTreatment == NullStringTreatment.WriteEmptyString)
            {
                return string.Empty;
            }
        }
        else
        {
            if (NullNumberTreatment != NullNumberTreatment.None)
            {
                if (dataType == DataType.Integer ||
                    dataType == DataType.Decimal)
                {
                    // Only Integer and Decimal fields get 0; other non-string types still fall
                    // through to DBNull.Value.
                    return 0;
                }
            }
        }

        return DBNull.Value;
    }

    public override bool IsDBNull(int ordinal)
    {
        if (Current == null) return true;
        var index = InsertFields[ordinal].Index;
        // Only the raw value is checked, so this reports true even when GetValue would substitute
        // NullText, an empty string or 0.
        return Current[index] == null;
    }
}
