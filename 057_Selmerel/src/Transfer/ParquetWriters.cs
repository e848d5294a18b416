/*
 * Buffers incoming records in memory and writes them as one Parquet file when the writer closes.
 * The first record triggers InitTable, which builds the schema and the column type list from the
 * layout's writable fields. Every record, the first included, is then converted column by column
 * and added to the row table. Nothing reaches the file until OnClosing calls WriteToFile, which
 * reopens the stream and writes all buffered rows as a single row group, one column at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Parquet;
using FilePath = Selmerel.Core.FilePath;
using ParquetWriter = Parquet.ParquetWriter;

namespace Selmerel.Transfer
{
    class ParquetWriters : FileWriter
    {
        /// <summary>
        /// All buffered rows, one object array per record, kept until close; null until the first
        /// record arrives.
        /// </summary>
        private List<object[]> _table;
        /// <summary>
        /// Count of rows buffered so far; zero means the schema has not been built yet.
        /// </summary>
        private int _index = 0;
        private Parquet.Schema.ParquetSchema _schema;
        protected List<Parquet.Schema.DataField> dataColumns = new();
        /// <summary>
        /// Layout type of each writable field in schema order, used by ValidateField to convert the
        /// value at the same position.
        /// </summary>
        private List<Type> _colTypes = new();

        /// <summary>
        /// Takes the target path from the layout's resolved writer options.
        /// </summary>
        public ParquetWriters(ParquetLayout layout, IFlowRuntimeContext context)
            : base(layout, layout.WriterOptions.FilePathResolved.UncPath, layout.WriterOptions, context)
        {
            Context = context;
        }

        public ParquetWriters(ParquetLayout layout, string filePath, ParquetWriterOptions options,
            IFlowRuntimeContext context = null) : base(layout, filePath, options, context)
        {
        }

        /// <summary>
        /// Typed view of the base layout; reads as null if the stored layout is not a
        /// ParquetLayout.
        /// </summary>
        public new ParquetLayout Layout
        {
            get => _Layout as ParquetLayout;

            set => _Layout = value;
        }

        public new ParquetWriterOptions Options
        {
            get => _Options as ParquetWriterOptions;

            set => _Options = value;
        }

        /// <summary>
        /// Called once per record; it collects the row into the table instead of producing text.
        /// </summary>
        public override void GetRecordText(RecordObject record, StringBuilder sb)
        {
            if (_index == 0)
            {
                InitTable(record);
            }

            AddRecordRow(record);
        }

        private void AddRecordRow(RecordObject record)
        {
            var objs = new List<object>();
            // Converts each element of the record with the column type at the same index.
            for (int i = 0; i < record.Meta.Elements.Count; i++)
            {
                objs.Add(ValidateField(record[i],_colTypes[i]));
            }

            _table?.Add(objs.ToArray());
            _index++;
        }

        /// <summary>
        /// Converts values to the column type. Nulls stay null unless the options ask for zero or
        /// false.
        /// </summary>
        private object ValidateField(object obj, Type type)
        {
            // Numeric values are parsed from their text form, so the string "42" in an int column
            // becomes 42, and text that is not a number makes Parse throw; other column types pass
            // through unchanged.
            if (type == typeof(int))
            {
                obj = obj != null ? int.Parse(obj.ToString()) : _Options.WriteNullNumericValuesAsZeros ? int.Parse("0") : obj;
            }
            else if (type == typeof(long))
            {
                obj = obj != null ? long.Parse(obj.ToString()) : _Options.WriteNullNumericValuesAsZeros ? long.Parse("0") : obj;
            }
            else if (type == typeof(double))
            {
                obj = obj != null ? double.Parse(obj.ToString()) : _Options.WriteNullNumericValuesAsZeros ? double.Parse("0") : obj;
            }
            else if (type == typeof(bool))
            {
                obj = obj != null ? obj : Options.WriteNullBooleanAsFalse ? false : obj;
            }

            return obj;
        }

        private void InitTable(RecordObject record)
        {
            var schemaFields = new List<Parquet.Schema.DataField>();

            // Only writable fields become columns, and each column is declared nullable so null
            // cells are allowed.
            foreach (ParquetLayoutField field in Layout.Fields.Cast<ParquetLayoutField>().Where(field => field.IsWritable))
            {
                _colTypes.Add(field.FieldDataType);
                var dataFields = new Parquet.Schema.DataField(field.Header, ConvertToParquetDataType(field.FieldDataType), true);
                schemaFields.Add(dataFields);
            }

            _schema = new Parquet.Schema.ParquetSchema(schemaFields);
            _table = new List<object[]>();
        }

        /// <summary>
        /// Maps a layout type to the CLR type of the Parquet column: DateTimeOffset is stored as
        /// DateTime, and any type not listed, such as Guid, becomes string.
        /// </summary>
        private Type ConvertToParquetDataType(Type type)
        {
            Type parquetType;
            if (type == typeof(bool))
            {
                parquetType = typeof(bool);
            }
            else if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
            {
                parquetType = typeof(DateTime);
            }
            else if (type == typeof(long))
            {
                parquetType = typeof(long);
            }
            else if (type == typeof(int))
            {
                parquetType = typeof(int);
            }
            else if (type == typeof(double))
            {
                parquetType = typeof(double);
            }
            else if (type == typeof(decimal))
            {
                parquetType = typeof(decimal);
            }
            else
            {
                parquetType = typeof(string);
            }

            return parquetType;
        }

        private void WriteToFile()
        {
            // Closes the stream used during the run and reopens it through Open, so the Parquet
            // writer starts on a fresh stream at close time; when no record arrived, the file is
            // reopened but nothing is written.
            Stream.Dispose();
            Open();
            if (_schema == null || _table == null)
            {
                return;
            }

            using (Stream)
            {
                // Append mode is requested only when the option is set and the file already holds
                // more than three bytes; an empty file is written from scratch.
                var writer = Parquet.ParquetWriter.CreateAsync(_schema, Stream,
                    new ParquetOptions { CompressionMethod = Options.CompressionMethod },
                    Options.Append && Stream.Length > 3).GetAwaiter().GetResult();
                using (var rowGroup = writer.CreateRowGroup())
                {
                    // Writes every buffered row into one row group, taking column c from each row
                    // in schema order.
                    for (int c = 0; c < _schema.DataFields.Length; c++)
                        WriteColumnAsync(rowGroup, _schema.DataFields[c], _table.Select(row => row[c]).ToList()).GetAwaiter().GetResult();
                }
                writer.DisposeAsync().AsTask().GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Casts each boxed value to the nullable form of the column type. Decimal goes through
        /// Convert.ToDecimal so other numeric boxes are accepted, and the fallback writes each
        /// value's ToString and keeps nulls null.
        /// </summary>
        private static System.Threading.Tasks.Task WriteColumnAsync(ParquetRowGroupWriter rowGroup, Parquet.Schema.DataField field, List<object> values)
        {
            if (field.ClrType == typeof(bool)) return rowGroup.WriteAsync<bool>(field, values.Select(v => (bool?)v).ToArray());
            if (field.ClrType == typeof(DateTime)) return rowGroup.WriteAsync<DateTime>(field, values.Select(v => (DateTime?)v).ToArray());
            if (field.ClrType == typeof(long)) return rowGroup.WriteAsync<long>(field, values.Select(v => (long?)v).ToArray());
            if (field.ClrType == typeof(int)) return rowGroup.WriteAsync<int>(field, values.Select(v => (int?)v).ToArray());
            if (field.ClrType == typeof(double)) return rowGroup.WriteAsync<double>(field, values.Select(v => (double?)v).ToArray());
            if (field.ClrType == typeof(decimal)) return rowGroup.WriteAsync<decimal>(field, values.Select(v => v == null ? (decimal?)null : Convert.ToDecimal(v)).ToArray());
            return rowGroup.WriteAsync(field, values.Select(v => v?.ToString()).ToArray());
        }

        protected override Stream CreateStream(string filePath)
        {
            string directoryName = Selmerel.Core.FilePath.GetDirectoryName(filePath, true);
            // On Linux, a non-empty path with no directory part is rejected with the path-mappings
            // message.
            if (!string.IsNullOrWhiteSpace(filePath) && string.IsNullOrEmpty(directoryName) &&
                JaldaLinContext.IsLinux)
            {
                throw new Exception(Messages.ClusterNotHavePathMappings.Text);
            }
            // Local directories are created as needed; cloud paths are left as they are.
            if (!string.IsNullOrWhiteSpace(directoryName) && !CloudPath.IsCloudPath(directoryName))
            {
                Selmerel.Core.FilePath.CreateDirectory(directoryName);
            }
            if (FilePath.GetFileType() != FileType.Parquet)
                throw new TransferException(
                    string.Format(Messages.FileExtensionIsInvalidForDestinationFileP0_OnlyParquetAreAllowed.Text,
                        FilePath), null);

            // Append keeps existing content; otherwise the file is created or truncated.
            var fileMode = Options.Append ? FileMode.OpenOrCreate : FileMode.Create;

            var stream = CreateStream(filePath, fileMode, FileAccess.ReadWrite, FileShare.Read, null, Context?.DocumentContext);

            TraceWriter.WriteActionTrace(TraceEvent.ACT_WRITE, Name, filePath);

            // The stream is wrapped in a 65535-byte buffer only when there is no context or the
            // context reports no events.
            if (Context == null || !Context.HasEvents)
            {
                return new BufferedStream(stream, 65535);
            }

            return stream;
        }

        /// <summary>
        /// The only point where buffered rows are written; WriteToFile runs before the base closing
        /// logic.
        /// </summary>
        protected override void OnClosing()
        {
            WriteToFile();
            base.OnClosing();
        }
    }
}
