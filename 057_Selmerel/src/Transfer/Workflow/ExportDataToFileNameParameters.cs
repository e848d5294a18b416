/*
 * Parameter holder for export file naming. The constructor sets FileFormat to a non-null empty
 * string, as its NotNull validation flag requires, and leaves FormatType at DatabaseTable, which
 * is ExportFormatType's zero value.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Transfer.Workflow
{
    public class ExportDataToFileNameParameters
    {
        [Parameterize((TextIndex)246)]
        [TypeConverter(typeof(EnumListPickerWithEmptyValueConverter<ExportFormatType>))]
        public ExportFormatType FormatType { get; set; }

        [Parameterize((TextIndex)236)]
        [Description("LongLength")]
        [Validation(ValidationFlags.NotNull)]
        public string FileFormat { get; set; }

        public ExportDataToFileNameParameters()
        {
            FileFormat = string.Empty;
        }
    }
}
