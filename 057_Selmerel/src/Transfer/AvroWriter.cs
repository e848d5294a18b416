/*
 * Writes flow records into an Avro container file. ProcessHeader walks the layout tree once to
 * build a record schema and then opens the Avro file writer over Stream. In that schema a layout's
 * own writable fields come first, each referenced layout becomes a nullable nested record, and
 * each child layout becomes a nullable array. GetRecordText then turns each RecordObject into a
 * GenericRecord along the same tree and appends it. It finds each nested field by the qualified
 * names that GetFieldName built for the schema. ProcessHeader must run before any record is
 * written, and RaiseCompleted disposes the Avro writer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Avro;
using Avro.File;
using Avro.Generic;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Selmerel.Localization;
using Newtonsoft.Json.Linq;
using Schema = Avro.Schema;

namespace Selmerel.Transfer;
internal class AvroWriter : FileWriter
{
    /// <summary>
    /// Position counter for fields added with no parent name. It is an instance field, so it keeps
    /// counting across every such AddFieldsToList call on this writer.
    /// </summary>
    private int _rootIndex = 0;
    private RecordSchema _schema;
    /// <summary>
    /// Avro container writer opened by ProcessHeader over Stream. It stays null until then and is
    /// disposed in RaiseCompleted.
    /// </summary>
    private IFileWriter<GenericRecord> _writer;
    private readonly string _namespace;

    public AvroWriter(AvroLayout layout, IFlowRuntimeContext context) 
        : base(layout, layout.WriterOptions.FilePathResolved.UncPath, layout.WriterOptions, context)
    {
        Context = context;
        // Prefix for the qualified names of nested fields: "Selmerel." plus the document's file
        // name, with its extension and every run of non-alphanumeric characters removed. For
        // example, "My Flow-1.xfl" gives "Selmerel.MyFlow1".
        _namespace = "Selmerel." + Regex.Replace(Path.GetFileNameWithoutExtension(Context.DocumentContext.Document.MetaName), "[^0-9a-zA-Z]+", "");

        if (Options != null)
        {
            // Header handling is forced on whatever the layout's setting, as the other constructor
            // also does.
            Options.FirstRowContainsHeaders = true;
        }
    }

    public AvroWriter(AvroLayout avroLayout, string filePath, AvroWriterOptions avroLayoutWriterOptions, IFlowRuntimeContext context)
        : base(avroLayout, filePath, avroLayoutWriterOptions, context)
    {
        avroLayoutWriterOptions.FirstRowContainsHeaders = true;
    }

    public new AvroLayout Layout 
    { 
        get => (AvroLayout)_Layout; 
        set => _Layout = value;
    }
    public new AvroWriterOptions Options
    {
        get => (AvroWriterOptions)_Options; 
        set => _Options = value;
    }

    protected override void ProcessHeader()
    {
        var fields = new List<Field>();
        // The layout tree is walked, and _rootIndex advanced, while holding the shared _Locker.
        lock (_Locker)
        {
            // The order matters: own fields first, then references, then children, which matches
            // the positions computed in ProcessReferencedFields and ProcessChildFields.
            AddFieldsToList(Layout, fields);

            if (Layout.Referenced.Any())
            {
                ProcessReferencedFields(fields, Layout, null);
            }

            if (Layout.Children.Any())
            {
                ProcessChildFields(fields, Layout, null);
            }
        }

        _schema = RecordSchema.Create(Layout.Name, fields);
        // The codec is picked by name from CompressionMethod. Every record appended later is
        // encoded against _schema.
        _writer = DataFileWriter<GenericRecord>.OpenWriter(new GenericDatumWriter<GenericRecord>(_schema), Stream, Codec.CreateCodecFromString(Options.CompressionMethod));
    }

    private void ProcessChildFields(List<Field> fields, BaseLayout avroLayout, string parentName)
    {
        // Adds one nullable array field per child layout, named by GetFieldName. A child's own
        // references and children are built recursively, with the child's qualified name as their
        // parent.
        foreach (var child in avroLayout.Children.Cast<BaseLayout>())
        {
            Field recordField;
            // A child with exactly one field and no nested layouts becomes an array of plain
            // values. For example, a child "Tags" with one string field gives an array of strings,
            // not of records.
            if (child.Fields.Count == 1 && !child.Children.Any() && !child.Referenced.Any())
            {
                var fieldInfo = child.Fields[0];

                var schemaType = ConvertToAvroType(fieldInfo.FieldDataType);

                if (fieldInfo.AllowsNull)
                {
                    // A nullable field becomes a union of its type with null.
                    schemaType = UnionSchema.Create([schemaType, PrimitiveSchema.Create(Schema.Type.Null)]);
                }

                recordField = new Field(schemaType, fieldInfo.Name, 0);   
            }
            else
            {
                var childFields = new List<Field>();
                AddFieldsToList(child, childFields, child.Name);

                if (child.Referenced.Any())
                {
                    ProcessReferencedFields(childFields, child, GetFieldName(parentName, child.Name));
                }

                if (child.Children.Any())
                {
                    ProcessChildFields(childFields, child, GetFieldName(parentName, child.Name));
                }

                // If the only built field is itself a record, that record is reused as the item
                // type instead of being wrapped again. This happens, for example, for a child with
                // no writable fields and one referenced layout. GetChildrenRecords detects this
                // case when the item's full name differs from the child's name.
                if (childFields.Count == 1 && AvroLayoutBuilder.CheckForUnionSchema(childFields[0]?.Schema) is RecordSchema)
                {
                    recordField = childFields[0];
                }
                else
                {
                    recordField = new Field(UnionSchema.Create(
                            [
                                RecordSchema.Create(GetFieldName(parentName, child.Name), childFields),
                                PrimitiveSchema.Create(Schema.Type.Null)
                            ]), GetFieldName(parentName, child.Name), 0);
                }
            }

            // The position puts arrays after the layout's own fields and references. With 3
            // fields, 2 references and child index 1, the position is 1 + 3 + 2 = 6.
            var arrayField = new Field(UnionSchema.Create(
                [
                    ArraySchema.Create(AvroLayoutBuilder.CheckForUnionSchema(recordField?.Schema)),
                    PrimitiveSchema.Create(Schema.Type.Null)
                ]), GetFieldName(parentName, child.Name),
                avroLayout.GetChildIndex(child.Name) + avroLayout.Fields.Count + avroLayout.Referenced.Count);

            fields.Add(arrayField);
        }
    }

    private void ProcessReferencedFields(List<Field> fields, BaseLayout avroLayout, string parentName)
    {
        // Adds one nullable record field per referenced layout, named parentName.refName, or under
        // the namespace at top level. The record's inner fields also take in that reference's own
        // references and children.
        foreach (var reference in avroLayout.Referenced.Cast<BaseLayout>())
        {
            string fieldName = GetFieldName(parentName, reference.Name);
            var childFields = new List<Field>();
            AddFieldsToList(reference, childFields, fieldName);
            if (reference.Referenced.Any())
            {
                ProcessReferencedFields(childFields, reference, fieldName);
            }

            if (reference.Children.Any())
            {
                ProcessChildFields(childFields, reference, fieldName);
            }

            // The position is the reference's index plus the own field count, so references follow
            // the fields. With 4 fields, reference index 0 lands at position 4.
            Field unionField = new Field(UnionSchema.Create(
                    [
                        RecordSchema.Create(fieldName, childFields),
                        PrimitiveSchema.Create(Schema.Type.Null)
                    ]), name: fieldName,
                avroLayout.GetReferencedIndex(reference.Name) + avroLayout.Fields.Count);
            fields.Add(unionField);
        }
    }

    private string GetFieldName(string parentName, string referenced)
    {
        // A null parent means top level, so the document namespace is used. For example, parent
        // null and name "Orders" gives "Selmerel.<doc>.Orders".
        return (parentName ?? _namespace) + "." + referenced;
    }

    private void AddFieldsToList(BaseLayout layout, List<Field> listOfFields, string parentName = null)
    {
        // Local counter used only for nested layouts, so each nested record numbers its fields
        // from 0.
        int index = 0;

        foreach (AvroLayoutField baseField in layout?.Fields.Cast<AvroLayoutField>().Where(field => field.IsWritable))
        {
            Schema schemaType = ConvertToAvroType(baseField.FieldDataType);

            if (baseField.AllowsNull)
            {
                schemaType = UnionSchema.Create([schemaType, PrimitiveSchema.Create(Schema.Type.Null)]);
            }

            // A non-empty parentName uses the local counter, while top-level calls use the shared
            // _rootIndex.
            var field = new Field(schemaType, baseField.Name, !string.IsNullOrEmpty(parentName) ? index++ : _rootIndex++);
            listOfFields.Add(field);
        }
    }

    /// <summary>
    /// Maps a CLR type to an Avro schema. Decimal is written as double, and both DateTime and
    /// DateTimeOffset become an int with the date logical type.
    /// </summary>
    private Schema ConvertToAvroType(Type fieldDataType)
    {
        if (fieldDataType == typeof(decimal))
        {
            return PrimitiveSchema.Create(Schema.Type.Double);
        }

        if (fieldDataType == typeof(long))
        {
            return PrimitiveSchema.Create(Schema.Type.Long);
        }

        if (fieldDataType == typeof(int))
        {
            return PrimitiveSchema.Create(Schema.Type.Int);
        }

        if (fieldDataType == typeof(byte[]))
        {
            return PrimitiveSchema.Create(Schema.Type.Bytes);
        }

        if (fieldDataType == typeof(bool))
        {
            return PrimitiveSchema.Create(Schema.Type.Boolean);
        }

        if (fieldDataType == typeof(float))
        {
            return PrimitiveSchema.Create(Schema.Type.Float);
        }

        if (fieldDataType == typeof(DateTime) || fieldDataType == typeof(DateTimeOffset))
        {
            return Schema.Parse("{\"type\": \"int\", \"logicalType\": \"date\"}");
        }

        // Any other type falls back to its lower-cased CLR name as an Avro primitive name, so
        // String maps to "string" and Double to "double".
        return PrimitiveSchema.Create(Schema.ParseType(fieldDataType.Name.ToLower()).Value);
    }

    /// <summary>
    /// Matches ConvertToAvroType for values: decimals become doubles, and a DateTimeOffset is
    /// reduced to its DateTime, which drops the offset.
    /// </summary>
    private object ConvertValueToAvroType(object value)
    {
        if (value is decimal @decimal)
        {
            value = AvroDecimal.ToDouble(@decimal);
        }

        if (value is DateTimeOffset dateTimeOffset)
        {
            value = dateTimeOffset.DateTime;
        }

        return value;
    }

    public override void GetRecordText(RecordObject record, StringBuilder sb)
    {
        // Builds the top-level record, then fills references, then children. The record is then
        // appended to the Avro writer rather than written as text.
        var avroRecord = MakeRecord(record);
        GetReferencedRecords(record, avroRecord, null);
        GetChildrenRecords(record, avroRecord, null);

        try
        {
            _writer.Append(avroRecord);
        }
        catch (AvroException ex)
        {
            // Avro errors are rethrown as TransferException, using the inner exception's message
            // when there is one.
            throw new TransferException(ex.InnerException?.Message ?? ex.Message, null);
        }
    }

    private GenericRecord MakeRecord(RecordObject record)
    {
        // Fills only top-level fields. Values whose meta element name has no field in _schema,
        // such as non-writable fields, are skipped.
        GenericRecord avroRecord = new GenericRecord(_schema);

        for (var i = 0; i < record.Values.Length; i++)
        {
            var value = record[i];
            var field = (record.Meta.Elements as IList)[i];
            var fieldName = field is not BaseField baseField ? null : baseField.Name;
            var schemaField = _schema?[fieldName];
            if (schemaField == null)
            {
                continue;
            }
            var avroSchema = schemaField.Schema;

            if (avroSchema is EnumSchema enumSchema)
            {
                // Enum and fixed schemas need their Avro wrapper types, so the raw value has to be
                // a string or a byte array for these casts.
                value = new GenericEnum(enumSchema, (string)value);
            }
            else if (avroSchema is FixedSchema fixedSchema)
            {
                value = new GenericFixed(fixedSchema) { Value = (byte[])value };
            }

            // The position is looked up by name because schema order can differ from the record's
            // element order once fields are skipped.
            avroRecord.Add(
                avroRecord.Schema.Fields.IndexOf(item => item.Name == fieldName),
                ConvertValueToAvroType(value));
        }

        return avroRecord;
    }

    /// <summary>
    /// Gets the children records.
    /// </summary>
    /// <param name="record">The parent record.</param>
    /// <param name="avroRecord">The avro record.</param>
    private void GetChildrenRecords(CDataObject record, GenericRecord avroRecord, string parentName)
    {
        if (record?.Meta.Children == null)
        {
            return;
        }

        // Fills each child array field of avroRecord from the record's child sets, using the same
        // qualified names that ProcessChildFields gave the arrays.
        foreach (AvroLayout childDbLayout in record.Meta.Children.Cast<AvroLayout>())
        {
            if (childDbLayout == null)
            {
                // A null child layout ends the whole method, leaving any later child arrays unset.
                return;
            }

            var childRecordSet = record.GetChild(childDbLayout.Name) as IList;

            var fieldName = GetFieldName(parentName, childDbLayout.Name);

            // This is the array field's item schema: a RecordSchema for record items, otherwise a
            // primitive, in which case each item is written as its first value.
            var avroRecordSchema = AvroLayoutBuilder.CheckForUnionSchema((AvroLayoutBuilder.CheckForUnionSchema(avroRecord?.Schema[fieldName].Schema) as ArraySchema)?.ItemSchema);

            ArrayList childRecords = [];

            foreach (CDataObject childRecord in childRecordSet)
            {
                if (avroRecordSchema is RecordSchema schema)
                {
                    GenericRecord newAvroRecord = new(schema);
                    AddFieldsToAvroRecord(childRecord, newAvroRecord);

                    // When the item is the child's own record, each referenced record is written
                    // into its own nested record named under the child path.
                    if (schema.Fullname == fieldName && childRecord.Meta.Referenced.Count > 0)
                    {
                        foreach (IDataObject nestedReferenceRecord in childRecord.Referenced)
                        {
                            if (nestedReferenceRecord == null)
                            {
                                // A null reference stops this loop, so later references of this
                                // item are not written.
                                break;
                            }

                            string referenceFieldNamespace = GetFieldName(fieldName, nestedReferenceRecord.Meta.Name);

                            // A fresh record for the reference's schema is stored under
                            // fieldName.refName, then read back to be filled and recursed into.
                            newAvroRecord.Add(referenceFieldNamespace,
                                new GenericRecord(AvroLayoutBuilder.CheckForUnionSchema(newAvroRecord.Schema[referenceFieldNamespace].Schema) as RecordSchema));
                            var nestedGenericRecord = newAvroRecord[referenceFieldNamespace] as GenericRecord;

                            AddFieldsToAvroRecord(nestedReferenceRecord, nestedGenericRecord);


                            if (nestedReferenceRecord.Meta.Referenced.Count > 0 && nestedGenericRecord != null)
                            {
                                GetReferencedRecords(nestedReferenceRecord as RecordObject, nestedGenericRecord,
                                    nestedGenericRecord.Schema.Fullname);
                            }

                            if (nestedReferenceRecord.Meta.Children.Count > 0 && nestedGenericRecord != null)
                            {
                                GetChildrenRecords(nestedReferenceRecord as RecordObject, nestedGenericRecord,
                                    nestedGenericRecord.Schema.Fullname);
                            }
                        }
                    }
                    else if (schema.Fullname != fieldName)
                    {
                        // Here the item type is the single referenced record reused by
                        // ProcessChildFields, so forArray writes the referenced values straight
                        // into the item record.
                        GetReferencedRecords(childRecord, newAvroRecord, fieldName, true);
                    }


                    // Grandchildren are resolved with the child's qualified name as parent,
                    // matching the names in the schema.
                    if (childRecord.Meta.Children.Count > 0)
                    {
                        GetChildrenRecords(childRecord, newAvroRecord, fieldName);
                    }

                    childRecords.Add(newAvroRecord);
                }
                else
                {
                    // Scalar arrays take only the first value of each child record.
                    childRecords.Add(ConvertValueToAvroType(childRecord[0]));
                }
            }

            // An empty child set still stores an empty array rather than leaving the field null.
            avroRecord?.Add(fieldName, childRecords.ToArray());
        }
    }

    /// <summary>
    /// Gets the referenced records.
    /// </summary>
    /// <param name="record">The parent record.</param>
    /// <param name="avroRecord">The avro record.</param>
    private void GetReferencedRecords(CDataObject record, GenericRecord avroRecord, string parentName, bool forArray = false)
    {
        if (record?.Referenced == null)
        {
            return;
        }

        // Each referenced record fills the nullable record field named parent.refName. Recursion
        // passes the nested record's full name as the next parent, and that name equals the
        // qualified field name.
        foreach (IDataObject childRecord in record.Referenced)
        {
            if (childRecord == null)
            {
                // A null entry ends the method, skipping any later references.
                return;
            }

            if (avroRecord == null)
            {
                continue;
            }

            string fieldName = GetFieldName(parentName, childRecord.Meta.Name);
            GenericRecord nestedRecord = null;

            if (forArray)
            {
                // With forArray, the values go into avroRecord itself, because the array's item
                // schema already is the referenced record.
                nestedRecord = avroRecord;
            }
            else if (AvroLayoutBuilder.CheckForUnionSchema(avroRecord.Schema[fieldName].Schema) is RecordSchema schema)
            {
                // A new record is put at the field's position and read back to be filled. If the
                // field is not a record, nestedRecord stays null and nothing is written for it.
                avroRecord.Add(avroRecord.Schema.Fields.IndexOf(item => item.Name == fieldName), new GenericRecord(schema));
                nestedRecord = avroRecord[fieldName] as GenericRecord;
            }

            AddFieldsToAvroRecord(childRecord, nestedRecord);

            if (childRecord.Meta.Referenced.Count > 0 && nestedRecord != null)
            {
                GetReferencedRecords(childRecord as RecordObject, nestedRecord, nestedRecord.Schema.Fullname);
            }

            if (childRecord.Meta.Children.Count > 0 && nestedRecord != null)
            {
                GetChildrenRecords(childRecord as RecordObject, nestedRecord, nestedRecord.Schema.Fullname);
            }
        }
    }

    protected override Stream CreateStream(string filePath)
    {
        var directoryToCreate = Core.FilePath.GetDirectoryName(filePath, true);
        // On Linux, a non-blank path that resolves to no folder stops the open with the missing
        // path mappings message.
        if (!string.IsNullOrWhiteSpace(filePath) && string.IsNullOrEmpty(directoryToCreate) &&
            JaldaLinContext.IsLinux)
        {
            throw new Exception(Localizable.Messages.ClusterNotHavePathMappings.Text);
        }
        // Folders are created only for local paths; cloud paths skip this step.
        if (!string.IsNullOrWhiteSpace(directoryToCreate) && !CloudPath.IsCloudPath(directoryToCreate))
            Core.FilePath.CreateDirectory(directoryToCreate);

        // The extension is checked on the FilePath property, not on the filePath argument.
        if (FilePath.GetFileType() != FileType.Avro)
        {
            throw new TransferException(string.Format(Localizable.Messages.FileExtensionIsInvalidForDestinationFileP0_OnlyAvroIsAllowed.Text,
                FilePath), null);
        }

        // Append reopens an existing file without truncating it; otherwise the file is recreated
        // empty.
        FileMode fileMode = Options?.Append == true ? FileMode.OpenOrCreate : FileMode.Create;
        var retval = CreateStream(filePath, fileMode, FileAccess.ReadWrite, FileShare.Read, null, Context?.DocumentContext);
        TraceWriter.WriteActionTrace(TraceEvent.FileOpened, Name, filePath);
        // With no event handlers, or no context at all, the stream is wrapped in a buffer of 65535
        // bytes.
        if (Context?.HasEvents != true)
        {
            return new BufferedStream(retval, ushort.MaxValue);
        }
        return retval;
    }

    private void AddFieldsToAvroRecord(IDataObject dataObject, GenericRecord avroRecord)
    {
        // Copies values by matching element names to schema fields and writing each one at that
        // field's Pos. Non-RecordObject input, or a null avroRecord, writes nothing.
        if (dataObject is not RecordObject record)
        {
            return;
        }

        for (int index = 0; index < record.Values.Length; index++)
        {
            var field = (record.Meta.Elements as IList)[index];
            var schemaField = avroRecord?.Schema[(field as IMetaElement)?.Name];
            if (schemaField == null)
            {
                continue;
            }
            avroRecord.Add(schemaField.Pos, ConvertValueToAvroType(record[index]));
        }
    }
    protected override void RaiseCompleted()
    {
        // The Avro writer is disposed before the base completion runs, so its output is finished
        // first.
        _writer?.Dispose();
        base.RaiseCompleted();
    }
}
