/*
 * Holds one row of prepared data as a tree of named values, nested member rows and messages.
 * SetType or SetTypesAndConvert attach an AType from an AObject's type table to each row in the
 * tree, and ConvertDataTypes rewrites column values in place to the types the AType's columns
 * declare. ToDataObject then builds a DataPrepCDataObject against a meta object. It copies element
 * values in parallel batches, turns each member row into a child or referenced data object by
 * recursion, and copies messages last. The three collections are created lazily on first read, and
 * the Has* checks read the backing fields, so checking never allocates.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Text.Json.Serialization;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataContracts.Data_Structures;


namespace Selmerel.DataContracts.Meta_and_Data_Objects.AObject.DataPrep;

[System.Diagnostics.DebuggerDisplay("{GetType().Name} {Name}")]
[Serializable]
public class DataPrepADataRow : ADataRow
{
    /// <summary>
    /// Matches the row name against a type name ignoring case.
    /// </summary>
    private static readonly StringComparer Comparer = JaldaLinContext.Comparers.CaseInsensitiveComparer;

    /// <summary>
    /// Not serialized, so after deserialization the type has to be attached again through SetType
    /// or SetTypesAndConvert.
    /// </summary>
    [NonSerialized]
    private AType _DataObjectAType;

    [JsonIgnore]
    [XmlIgnore]
    public AType DataObjectAType
    {
        get => _DataObjectAType;
        set => _DataObjectAType = value;
    }

    public string Name { get; set; }

    private DynamicSpan<DataPrepADataRow> _members;

    private DynamicSpan<AMessage> _Messages;

    private NamedObjectList<ADataValue> _values;

    /// <summary>
    /// ToDataObject also tests the backing fields directly, because reading Values or Members would
    /// create empty collections.
    /// </summary>
    [JsonIgnore]
    public bool HasValues => _values?.Count > 0;

    public NamedObjectList<ADataValue> Values
    {
        get => _values ??= new NamedObjectList<ADataValue>(true);
        set => _values = value;
    }

    [JsonIgnore]
    public bool HasMembers => _members?.Length > 0;

    public DynamicSpan<DataPrepADataRow> Members
    {
        get => _members ??= new DynamicSpan<DataPrepADataRow>(0);
        set => _members = value;
    }

    [JsonIgnore]
    public bool HasMessages => _Messages?.Length > 0;

    public DynamicSpan<AMessage> Messages
    {
        get => _Messages ??= new DynamicSpan<AMessage>(0);
        set => _Messages = value;
    }

    //need this constructor for CreateMethod in ADataModel.Utility
    public DataPrepADataRow() { }


    /// <summary>
    /// Creates the row through the type and appends it; the cast throws InvalidCastException if
    /// CreateRow returns a row of another class.
    /// </summary>
    public ADataRow AddMember(AType type, params object[] rowValues)
    {
        var member = type.CreateRow(rowValues);
        Members.Add((DataPrepADataRow) member);
        return member;
    }

    /// <summary>
    /// Keeps an already assigned type, converts this row's values, then resolves each member's type
    /// name through this type's members and recurses. Setting member.DataObjectAType first means
    /// the ??= in the recursive call keeps that type instead of looking up the member's own name.
    /// </summary>
    public void SetTypesAndConvert(Selmerel.Core.AObject data)
    {
        DataObjectAType ??= data.Types[Name];
        ConvertDataTypes(DataObjectAType);

        foreach (var member in Members)
        {
            var memberInfo = DataObjectAType.members[member.Name];
            member.DataObjectAType = data.Types[memberInfo.typeName];
            member.SetTypesAndConvert(data);
        }
    }

    /// <summary>
    /// Type names are built from the path. A root row "Order" looks up "Order", its member "Line"
    /// looks up "Order_Line", and that member's "Tax" looks up "Order_Line_Tax". Any existing type
    /// is overwritten, and no values are converted.
    /// </summary>
    public void SetType(Selmerel.Core.AObject data, string prefix = null)
    {
        var name = prefix == null ? Name : prefix + "_" + Name;

        DataObjectAType = data.Types[name];

        foreach (var member in Members)
        {
            member.SetType(data, name);
        }
    }

    internal void ConvertDataTypes(AType type)
    {
        // A row whose name equals the type's name, ignoring case, is left unconverted, and so are
        // its members.
        if (Comparer.Compare(Name, type.Name) == 0) return;

        // String columns keep their raw form; the other values and the members are still converted.
        if (ProcessSelmerelTypes(type)) return;

        if (!HasMembers) return;

        // Unnamed members are skipped, and named members absent from the type's members keep their
        // raw values.
        foreach (var member in Members.Where(item => !string.IsNullOrEmpty(item.Name)))
        {
            if (type.members.TryGet(member.Name, out var memberInfo))
                member.ConvertDataTypes(memberInfo.aType);
        }
    }


    /// <summary>
    /// Only values with both a name and a non-null value that match a column are touched. The
    /// column's dataType string is parsed to DataType, falling back to String when it does not
    /// parse. String values stay as they are, Image and ByteArray go through ConvertIncomingData,
    /// and every other type goes through ConvertOrDefault to the column's NetType.
    /// </summary>
    private bool ProcessSelmerelTypes(AType type)
    {
        foreach (var nameValue in Values.Where(DoesDataValueNotContainNullValues))
        {
            if (!type.columns.TryGet(nameValue.name, out var columnInfo)) continue;

            var dataType = EnumProcessor.ParseOrDefault(columnInfo.dataType, DataType.String);

            switch (dataType)
            {
                case DataType.String:
                    break;
                case DataType.Image:
                case DataType.ByteArray:
                    nameValue.value = TryGetBase64String(nameValue);
                    break;
                default:
                    nameValue.value = ValueConverter.ConvertOrDefault(nameValue.value, columnInfo.NetType);
                    break;
            }
        }

        return false;

        bool DoesDataValueNotContainNullValues(ADataValue item) => item.name != null && item.value != null;
    }

    /// <summary>
    /// Passes the value's runtime type, or null when the value is null.
    /// </summary>
    private object TryGetBase64String(ADataValue nv)
    {
        return ValueConverter.ConvertIncomingData(nv.value, nv.value?.GetType());
    }

    /// <summary>
    /// Values are copied first, then member rows are turned into nested objects, then messages are
    /// attached.
    /// </summary>
    public IDataObject ToDataObject(IMetaObject meta)
    {
        var obj = new DataPrepCDataObject(meta);

        CopyElementValues(meta, obj);

        // Member rows that have neither backing collection allocated are dropped and produce no
        // nested object.
        var dataRows = Members.AsParallel()
            .Where(item => item._values != null || item._members != null)
            .ToList();

        // Contiguous index ranges are handed to workers, so child adds and SetReferenced calls may
        // run concurrently. The order of children need not follow the order of Members.
        Parallel.ForEach(Partitioner.Create(0, dataRows.Count),
            (range, _) =>
            {
                for (var i = range.Item1; i < range.Item2; i++)
                {
                    var row = dataRows[i];
                    var name = row.Name;
                    // The meta resolves the row name to a member kind and index; rows of any other
                    // kind are ignored.
                    var (type, index) = meta.GetMemberTypeAndIndex(name);

                    switch (type)
                    {
                        // Child rows are skipped when the object has no Children collection.
                        case MemberType.Child when obj.Children is not null:
                            obj.Children[index].Add(row.ToDataObject(meta.GetChildAt(index)));
                            break;
                        case MemberType.Referenced:
                            obj.SetReferenced(row.ToDataObject(meta.GetReferencedAt(index)), index);
                            break;
                    }
                }
            });

        CopyMessages(obj);

        return obj;
    }


    /// <summary>
    /// Elements are first grouped into batches of up to 50, then processed batch by batch in
    /// parallel. For example, 120 elements give ranges 0–50, 50–100 and 100–120, which makes three
    /// batches. Batch order need not match element order, which does not matter because each value
    /// is set by element name.
    /// </summary>
    void CopyElementValues(IMetaObject meta, IEditableObject obj)
    {
        if (_values is null)
            return;

        const int batchSize = 50;
        var batches = new List<List<IMetaElement>>();
        var batchIndex = -1;

        // split the elements into batches and enqueue them for processing (1 batch = 50 elements)
        var enumerable = meta.Elements;

        Parallel.ForEach(Partitioner.Create(0, enumerable.Count, batchSize),
            (range) =>
            {
                var batch = new List<IMetaElement>();

                for (var i = range.Item1; i < range.Item2; i++)
                {
                    // Entries that are not IMetaElement are left out of the batch.
                    if (enumerable[i] is IMetaElement item)
                        batch.Add(item);
                }

                var id = Interlocked.Increment(ref batchIndex);
                // Interlocked ids give each batch its own slot. A higher id can arrive first, so
                // under the lock the list is padded with empty lists up to that id before the
                // batch is stored.
                lock (batches)
                {
                    while (id >= batches.Count) batches.Add([]);
                    batches[id] = batch;
                }
            });

        // process and set the value of each element in the batch
        Parallel.ForEach(batches, batch =>
        {
            foreach (var item in batch)
            {
                // An element is set only when a value of that name exists, is non-null and
                // converts to the element's type; otherwise the field is left unset.
                if (Values.TryGet(item.Name, out var value) && value != null &&
                    ValueConverter.TryConvertIncomingData(value.value, item.Type, out var converted))
                    obj.SetValue(item.Name, converted);
            }
        });
    }

    /// <summary>
    /// Each AMessage becomes a LogMessageInfo added to the object's Messages in their stored order.
    /// </summary>
    private void CopyMessages(IDataObjectWithMessages obj)
    {
        if (_Messages is null)
            return;

        var messages = Messages.AsSpan();

        for (var i = 0; i < messages.Length; i++)
        {
            var aMessage = messages[i];

            var message = new LogMessageInfo
            {
                FieldIndex = aMessage.columnIndex,
                Message = aMessage.message,
                ErrorInfo = aMessage.errorInfo,
                FieldName = aMessage.column
            };

            // A severity that does not parse leaves MessageType at its default.
            if (EnumProcessor.TryParse<LogMessageType>(aMessage.severity, out var messageType))
            {
                message.MessageType = messageType;
            }

            obj.Messages.Add(message);
        }
    }
}
