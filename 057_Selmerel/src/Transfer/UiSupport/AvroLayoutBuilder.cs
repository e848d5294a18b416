/*
 * Builds a FileLayout from an Avro file's header schema. Build opens an AvroReader with parallel
 * reading switched off and reads the header record. When FirstRowHeader is set it walks each
 * header field: record schemas become referenced child layouts, array schemas become child
 * layouts, and other schemas become AvroLayoutFields. One fieldCount, passed by ref through
 * ProcessRecordSchema, ProcessArrayType and AddFieldToLayout, numbers fields across all nested
 * layouts in the order they are visited. Union schemas are reduced to their first non-null branch
 * by CheckForUnionSchema before dispatch, and the reader is closed and parallel reading restored
 * in a finally block.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.UiSupport;

using System;
using System.Collections.Generic;
using System.Linq;

public class AvroLayoutBuilder : FileLayoutBuilder
{
    /// <summary>
    /// Created by Build and closed in its finally block; ReadNextRecord and GetHeader return null
    /// while it is unset.
    /// </summary>
    private AvroReader _reader;

    public AvroLayoutBuilder(string filePath, AvroWriterOptions options)
        : base(BuildReaderOptions(filePath, options))
    {
    }

    /// <summary>
    /// When filePath is given, it is set on fresh AvroReaderOptions through SetPath(filePath,
    /// true). Otherwise the writer's FilePathResolved instance is assigned, or null when
    /// writerOptions is null. No other writer setting is carried over.
    /// </summary>
    private static FileReaderOptions BuildReaderOptions(string filePath, AvroWriterOptions writerOptions)
    {
        var readerOptions = new AvroReaderOptions();

        if (filePath != null)
            readerOptions.FilePathResolved.SetPath(filePath, true);
        else
            readerOptions.FilePathResolved = writerOptions?.FilePathResolved;

        return readerOptions;
    }

    public AvroLayoutBuilder(string filePath, FileReaderOptions options) :
        base(options)
    {
    }

    public AvroLayoutBuilder(IEnumerable<string> lines, FileReaderOptions options)
        : base(lines, options)
    {
    }

    /// <summary>
    /// Null when the base options are not AvroReaderOptions, which is why callers check
    /// ReaderOptions for null.
    /// </summary>
    private AvroReaderOptions ReaderOptions => _ReaderOptions as AvroReaderOptions;

    protected override ILayout GetNewLayout()
    {
        // The layout receives a new AvroReaderOptions instance constructed from the builder's
        // current options, not the builder's own instance.
        var layout = new AvroLayout { ReaderOptions = new(ReaderOptions) };

        return layout;
    }

    /// <summary>
    /// Maps one Avro field to an AvroLayoutField: DataType comes from the schema's .NET type and
    /// Description from the field documentation. AllowsNull is true only for a union that has a
    /// null branch. AddFieldToLayout sets Index again after this returns.
    /// </summary>
    private BaseField GetNewField(Avro.Field avroField, int fieldCount)
    {
        var field = new AvroLayoutField {
            Index = fieldCount,
            DataType = default,
            Description = avroField?.Documentation,
            AllowsNull = false
        };

        var schema = avroField?.Schema;

        switch (schema)
        {
            // For a union such as [null, long], CheckForUnionSchema yields the long branch,
            // DataType comes from that branch, and the null branch makes AllowsNull true. A union
            // without null keeps AllowsNull false.
            case Avro.UnionSchema unionSchema:
            {
                var schemaWithNonNullFields = CheckForUnionSchema(unionSchema);

                // For a logical branch the type comes from LogicalType.GetCSharpType(true);
                // GetValueOrDefault turns a missing mapping into the DataType default.
                if (schemaWithNonNullFields is Avro.LogicalSchema logicalSchemaWithNonNull)
                    field.DataType = (logicalSchemaWithNonNull?.LogicalType.GetCSharpType(true)
                        .GetDataTypeForNetType()).GetValueOrDefault();
                else
                    field.DataType = Avro.Specific.ObjectCreator.Instance
                        .GetType(schemaWithNonNullFields)
                        .GetDataTypeForNetType();

                if (unionSchema.Schemas.Any(s => s.Tag == Avro.Schema.Type.Null))
                    field.AllowsNull = true;

                break;
            }
            case Avro.LogicalSchema logicalSchema:
               field.DataType = (logicalSchema?.LogicalType.GetCSharpType(true).GetDataTypeForNetType()).GetValueOrDefault();
                break;
            default:
                // Non-union, non-logical schemas map through the .NET type that ObjectCreator
                // returns for the schema.
                field.DataType = Avro.Specific.ObjectCreator.Instance.GetType(avroField.Schema).GetDataTypeForNetType();
                break;
        }

        return field;
    }

    public override ILayout Build(IFlowContext context)
    {
        // Reader exceptions are rethrown as LayoutBuilderException with the same message; other
        // exception types pass through unchanged.
        try
        {
            _ResolvedFilePath = context?.ResolveParameters(ReaderOptions?.FilePathResolved.UncPath);

            if (ReaderOptions != null)
            {
                // Parallel reading is off only for the layout read; the finally block sets it to
                // true whatever it was before.
                ReaderOptions.UseParallelReader = false;
                
                _reader = new(FilePath, ReaderOptions)
                {
                    FileContext = context?.DocumentContext
                };
            }


            _reader?.Open();

            _ResolvedFilePath = context?.ResolveParameters(ReaderOptions?.FilePathResolved.UncPath);

            var layout = (FileLayout)GetNewLayout();

            // Without FirstRowHeader no header fields are added to the layout.
            if (FirstRowHeader)
            {
                var headerRecord = GetHeader();
                // A null header means the file has no records, which stops the build.
                if (headerRecord == null)
                    throw new LayoutBuilderException(Localization.Localizable.Messages.FileDoesNotContainAnyRecords.Text);

                ProcessHeaderRecord(layout, headerRecord);
            }

            // Applied after the whole tree is built, so nested child and referenced layouts are
            // converted too.
            if (ReaderOptions != null && ReaderOptions.MakeAllFieldsAsStringInBuildLayout)
            {
                MakeAllFieldsString(layout);
            }

            return layout;
        }
        catch (ReaderException readerException)
        {
            throw new LayoutBuilderException(readerException.Message, readerException);
        }
        finally
        {
            // Closes the reader only when it is open, so a failure inside Open does not lead to a
            // second error here.
            if (_reader is { IsOpen: true })
                _reader.Close();

            if (ReaderOptions != null)
            {
                ReaderOptions.UseParallelReader = true;
            }
        }
    }

    /// <summary>
    /// Recurses through Children and Referenced, setting every field's DataType to String at each
    /// level.
    /// </summary>
    private static void MakeAllFieldsString(FileLayout layout)
    {
        layout.Fields.Cast<BaseField>().ForEach(item => item.DataType = DataType.String);
        layout.Children.OfType<FileLayout>().ForEach(item => MakeAllFieldsString(item));
        layout.Referenced.OfType<FileLayout>().ForEach(item => MakeAllFieldsString(item));
    }

    /// <summary>
    /// Walks the header values by position and takes the Avro field at the same index in
    /// AvroHeaderFields, so both lists are expected to line up.
    /// </summary>
    private void ProcessHeaderRecord(FileLayout layout, Record headerRecord)
    {
        int fieldCount = 0;

        for (int index = 0; index < headerRecord.RecordValues.Count; index++)
        {
            if (layout.Fields.Count > fieldCount) continue;

            var avroHeaderField = _reader?.AvroHeaderFields[index] as Avro.Field;

            var schema = CheckForUnionSchema(avroHeaderField?.Schema);

            switch (schema)
            {
                case Avro.RecordSchema recordType:
                    ProcessRecordType(layout, recordType, ref fieldCount);
                    break;
                case Avro.ArraySchema arrayType:
                    ProcessArrayType(layout, arrayType, ref fieldCount, avroHeaderField?.Name);
                    break;
                default:
                    AddFieldToLayout(layout, avroHeaderField, ref fieldCount);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the first non-null branch of a union, e.g. [null, string] gives string. A union
    /// holding only null gives null, and a non-union schema, including null, comes back unchanged.
    /// </summary>
    public static Avro.Schema CheckForUnionSchema(Avro.Schema schema)
    {
        if (schema is Avro.UnionSchema unionSchema)
        {
            return unionSchema.Schemas.FirstOrDefault(s => s.Tag != Avro.Schema.Type.Null);
        }

        return schema;
    }

    /// <summary>
    /// Each array becomes a child layout named by the last dot-separated part of fieldName, e.g.
    /// "order.items" gives "items". Record items add a referenced layout under the child, nested
    /// arrays recurse into the child with the same fieldName, and primitive items add one field
    /// named after the array.
    /// </summary>
    private void ProcessArrayType(FileLayout layout, Avro.ArraySchema typeSchema, ref int fieldCount, string fieldName)
    {
        var schema = CheckForUnionSchema(typeSchema?.ItemSchema);

        var child = new AvroLayout
        {
            Name = fieldName?.Split(".").Last()
        };

        switch (schema)
        {
            case Avro.RecordSchema recordType:
                ProcessRecordSchema(ref fieldCount, recordType, child, recordType.Name.Split(".").Last());
                layout.Children.Add(child);
                break;
            case Avro.ArraySchema itemType:
                ProcessArrayType(child, itemType, ref fieldCount, fieldName);
                layout.Children.Add(child);
                break;
            default:
            {
                var field = new AvroLayoutField
                {
                    Index = fieldCount,
                    DataType = Avro.Specific.ObjectCreator.Instance.GetType(schema).GetDataTypeForNetType(),
                    AllowsNull = false
                };

                // header name of the primitive array will be the array's field name.
                var name = fieldName;

                // Header name when FirstRowHeader is set and the name is not blank, otherwise the
                // localized Field_P0 pattern filled with the current count.
                if (!string.IsNullOrEmpty(name?.Trim()) && FirstRowHeader)
                {
                    try
                    {
                        field.Header = name.Trim();
                        field.Name = GetNameForHeading(name.Trim());
                    }
                    catch (SettingVerificationException exception)
                    {
                        throw new LayoutBuilderException(exception.Message, exception);
                    }

                    MakeNameUnique(child, field);
                }
                else
                {
                    field.Name = string.Format(Localization.Localizable.Strings.Field_P0, fieldCount);
                }

                // Post-increment: the field takes the current count and the next field gets one
                // more.
                field.Index = fieldCount++;
                child.Fields.Add(field);
                layout.Children.Add(child);
                break;
            }
        }
    }

    private void ProcessRecordType(FileLayout layout, Avro.RecordSchema recordSchema, ref int fieldCount)
    {
        ProcessRecordSchema(ref fieldCount, recordSchema, layout, recordSchema?.Name);
    }

    /// <summary>
    /// Fills a new child layout with the record's fields and adds it to layout.Referenced, not
    /// Children; nested records and arrays hang off this child. A null schema returns before
    /// anything is added.
    /// </summary>
    private void ProcessRecordSchema(ref int fieldCount, Avro.RecordSchema typeSchema, FileLayout layout, string referencedLayoutName)
    {
        var child = new AvroLayout
        {
            Name = referencedLayoutName?.Split(".").Last()
        };

        if (typeSchema == null)
            return;

        foreach (var avroField in typeSchema.Fields)
        {
            var schema = CheckForUnionSchema(avroField?.Schema);

            switch (schema)
            {
                case Avro.RecordSchema recordType:
                    ProcessRecordSchema(ref fieldCount, recordType, child, recordType.Name);
                    break;
                case Avro.ArraySchema arrayType:
                    ProcessArrayType(child, arrayType, ref fieldCount, avroField.Name);
                    break;
                default:
                    AddFieldToLayout(child, avroField, ref fieldCount);
                    break;
            }
        }

        layout.Referenced.Add(child);
    }

    /// <summary>
    /// GetNameForHeading can reject a name with SettingVerificationException, which is rethrown as
    /// LayoutBuilderException.
    /// </summary>
    private void AddFieldToLayout(FileLayout layout, Avro.Field avroField, ref int fieldCount)
    {
        var field = GetNewField(avroField, fieldCount);
        string name = avroField?.Name;

        if (!string.IsNullOrEmpty(name?.Trim()) && FirstRowHeader)
        {
            try
            {
                field.Header = name.Trim();
                field.Name = GetNameForHeading(name.Trim());
            }
            catch (SettingVerificationException exception)
            {
                throw new LayoutBuilderException(exception.Message, exception);
            }

            MakeNameUnique(layout, field);
        }
        else
        {
            field.Name = string.Format(Localization.Localizable.Strings.Field_P0, fieldCount);
        }

        // fieldCount advances once per added field, so starting from 0 in ProcessHeaderRecord,
        // indexes run 0, 1, 2 across every nested layout.
        field.Index = fieldCount++;

        layout.Fields.Add(field);
    }

    protected override RecordObject ReadNextRecord()
    {
        return _reader?.Read();
    }

    protected override Record GetHeader()
    {
        return _reader?.HeaderRecord;
    }
}
