using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// The key values of a record together with the hash of the whole record, as kept in a key-hash
/// file between runs of a change-data-capture step.
/// </summary>
internal class RecordHashKey : ObjectKey
{
    public RecordHashKey(IDataObject record, int[] keyIndexes, int referencedIndex)
        : base(record, keyIndexes, referencedIndex)
    {
    }

    public RecordHashKey(BinaryReader reader) : base(reader)
    {
    }

    public byte[] Hash { get; set; }

    /// <summary>Order in which the key is written to the hash file.</summary>
    public int Sequence { get; set; }

    protected override void BuildObject(BinaryReader reader)
    {
        base.BuildObject(reader);

        var length = reader.ReadInt32();
        Hash = length < 0 ? null : reader.ReadBytes(length);
    }

    public override void GetObjectData(BinaryWriter writer)
    {
        base.GetObjectData(writer);

        if (Hash == null)
        {
            writer.Write(-1);
            return;
        }

        writer.Write(Hash.Length);
        writer.Write(Hash);
    }
}
