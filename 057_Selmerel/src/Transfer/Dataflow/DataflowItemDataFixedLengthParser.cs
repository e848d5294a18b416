/*
 * Configures a fixed-width text step on a FixedLayout and creates a FixedParser processor for it
 * at run time. The field properties it offers for editing depend on whether the layout's reader
 * options mark the data as a COBOL data file.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    [FlowTemplateName("FixedLengthParser")]
    [PreviousType(typeof(DataflowItemDataFixedLengthParser), typeof(ParserConverter5To6), false, ForceConversion = true)]
    public class DataflowItemDataFixedLengthParser : DataflowItemDataParserFlat
    {
        public DataflowItemDataFixedLengthParser()
        {
            Layout = new FixedLayout();
            Layout.SuppressLayoutBuilding = true;
        }

        public override TextOperationType TextOperationType => TextOperationType.Parse;

        protected override RecordType RecordType => RecordType.FixedLength;

        public override FieldPropertyTypes[] SupportedFieldProperties
        {
            get
            {
                // A COBOL data file adds CobolPicture and CobolUsage between AllowsNull and
                // Description, which gives 12 properties instead of 10; the cast throws if Layout
                // has been replaced by a layout that is not fixed.
                return ((FixedLayout)Layout).ReaderOptions.IsCobolDataFile ? new[]
                {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.Header,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.StartPosition,
                    FieldPropertyTypes.Length,
                    FieldPropertyTypes.Alignment,
                    FieldPropertyTypes.Format,
                    FieldPropertyTypes.AllowsNull,
                    FieldPropertyTypes.CobolPicture,
                    FieldPropertyTypes.CobolUsage,
                    FieldPropertyTypes.Description,
                    FieldPropertyTypes.Calculation
                } : new[]
                {
                    FieldPropertyTypes.Name,
                    FieldPropertyTypes.Header,
                    FieldPropertyTypes.DataType,
                    FieldPropertyTypes.StartPosition,
                    FieldPropertyTypes.Length,
                    FieldPropertyTypes.Alignment,
                    FieldPropertyTypes.Format,
                    FieldPropertyTypes.AllowsNull,
                    FieldPropertyTypes.Description,
                    FieldPropertyTypes.Calculation
                };
            }
        }

        public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        {
            // The processor receives this item and reads its layout and record delimiter from it.
            return new FixedParser(this, context);
        }
    }
}
