/*
 * Supplies the compression choices for a compression-method selector, based on the output file
 * type of an export context. Parquet yields CompressionMethod names, Avro yields codec names
 * passed through Proper, and other file types yield an empty list.
 */
using Selmerel.Core;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Avro.File;
using Parquet;

namespace Selmerel.Transfer;

public class CompressionEnumStrategy : IPropertyEditorItemSourceStrategy
{
    public DesignerContext? DesignerContext => null;

    public virtual bool CanHandle(ParameterValueType valueType)
    {
        return valueType == ParameterValueType.CompressionMethodSelect;
    }

    public virtual IEnumerable GetItemSource(ParameterPropertyInfo parameter, object dataObject)
    {
        // Any data object other than an ExportDataToFilesContext gets an empty list rather than an
        // error.
        if (dataObject is not ExportDataToFilesContext context)
        {
            return Enumerable.Empty<object>();
        }

        var compressionMethods = GetCompressionMethods(context.ExportDataTargetOptions.FileType);
        // The items are strings, so the order is alphabetical; for Parquet that is Gzip, None,
        // Snappy.
        return compressionMethods.Cast<object>().OrderBy(enumValue => enumValue.ToString());
    }

    private List<string> GetCompressionMethods(OutputFileType fileType)
    {
        return fileType switch
        {
            OutputFileType.Parquet =>
            [
                CompressionMethod.None.ToString(),
                CompressionMethod.Gzip.ToString(),
                CompressionMethod.Snappy.ToString()
            ],

            OutputFileType.Avro =>
            [
                Codec.Type.Null.ToString().Proper(),
                Codec.Type.Deflate.ToString().Proper(),
                Codec.Type.Snappy.ToString().Proper(),
                Codec.Type.Zstandard.ToString().Proper()
            ],

            _ => []
        };
    }
}
