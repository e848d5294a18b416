/*
 * Shared base for the Excel layout builders. Each layout gets a copy of the reader options, fields
 * carry only their index and an Unknown data type, and the header and records come from _Reader.
 * Subclasses create and open _Reader.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.UiSupport;

    public class ExcelLayoutBuilder : FileLayoutBuilder
    {
        /// <summary>
        /// Internal, so the single-sheet and multi-sheet subclasses can create the reader in their
        /// constructors and reuse it across builds.
        /// </summary>
        internal ExcelReader _Reader;

        protected ExcelLayoutBuilder(ExcelReaderOptions options)
            : base(options)
        {
        }

        protected ExcelReaderOptions ReaderOptions => (ExcelReaderOptions) _ReaderOptions;

        protected override ILayout GetNewLayout()
        {
            var layout = new ExcelLayout { ReaderOptions = new ExcelReaderOptions(ReaderOptions) };
            return layout;
        }

        protected override BaseField GetNewField(int index)
        {
            var field = new ExcelLayoutField { Index = index, DataType = DataType.Unknown };
            return field;
        }

        protected override RecordObject ReadNextRecord()
        {
            return _Reader?.Read();
        }

        protected override Record GetHeader()
        {
            return _Reader?.HeaderRecord;
        }
    }
