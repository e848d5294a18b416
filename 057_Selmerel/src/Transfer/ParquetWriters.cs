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
    /// <summary>
    /// Collects all records in an in-memory Parquet table and writes the file once, when the writer
    /// closes.
    /// </summary>
    class ParquetWriters : FileWriter
    {
        private Parquet.Data.Rows.Table _table;
        private int _index = 0;
        private Parquet.Data.Schema _schema;
        protected List<Parquet.Data.DataColumn> dataColumns = new();
        private List<Type> _colTypes = new();

        public ParquetWriters(ParquetLayout layout, IFlowRuntimeContext context)
            : base(layout, layout.WriterOptions.FilePathResolved.UncPath, layout.WriterOptions, context)
        {
            Context = context;
        }

        public ParquetWriters(ParquetLayout layout, string filePath, ParquetWriterOptions options,
            IFlowRuntimeContext context = null) : base(layout, filePath, options, context)
        {
        }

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

        public override void GetRecordText(RecordObject record, StringBuilder sb)
        {
            // The schema is built from the layout on the first record only; later layout changes
            // are not picked up.
            if (_index == 0)
            {
                InitTable(record);
            }

            AddRecordRow(record);
        }

        private void AddRecordRow(RecordObject record)
        {
            var objs = new List<object>();
            // Assumes the writable layout fields match the record elements in count and order,
            // since _colTypes is indexed by element position.
            for (int i = 0; i < record.Meta.Elements.Count; i++)
            {
                objs.Add(ValidateField(record[i],_colTypes[i]));
            }

            _table?.Add(new Parquet.Data.Rows.Row(objs));
            _index++;
        }

        /// <summary>
        /// Converts values to the column type. Nulls stay null unless the options ask for zero or
        /// false; DateTime becomes DateTimeOffset to fit the column type.
        /// </summary>
        private object ValidateField(object obj, Type type)
        {
            if (type == typeof(DateTime))
            {
                obj = obj != null ? new DateTimeOffset((DateTime)obj) : obj;
            }
            else if (type == typeof(int))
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
            var schemaFields = new List<Parquet.Data.DataField>();

            foreach (ParquetLayoutField field in Layout.Fields.Cast<ParquetLayoutField>().Where(field => field.IsWritable))
            {
                _colTypes.Add(field.FieldDataType);
                // All columns are nullable so null values can be written when the zero or false
                // options are off.
                var dataFields = new Parquet.Data.DataField(field.Header, ConvertToParquetDataType(field.FieldDataType), true);
                schemaFields.Add(dataFields);
            }

            _schema = new Parquet.Data.Schema(schemaFields);
            _table = new Parquet.Data.Rows.Table(_schema);
        }

        private Parquet.Data.DataType ConvertToParquetDataType(Type type)
        {
            Parquet.Data.DataType parquetType;
            if (type == typeof(bool))
            {
                parquetType = Parquet.Data.DataType.Boolean;
            }
            else if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
            {
                parquetType = Parquet.Data.DataType.DateTimeOffset;
            }
            else if (type == typeof(long))
            {
                parquetType = Parquet.Data.DataType.Int64;
            }
            else if (type == typeof(int))
            {
                parquetType = Parquet.Data.DataType.Int32;
            }
            else if (type == typeof(double))
            {
                parquetType = Parquet.Data.DataType.Double;
            }
            else if (type == typeof(decimal))
            {
                parquetType = Parquet.Data.DataType.Decimal;
            }
            else
            {
                parquetType = Parquet.Data.DataType.String;
            }

            return parquetType;
        }

        private void WriteToFile()
        {
            // The stream opened by the base class is replaced by a fresh one before writing.
            Stream.Dispose();
            Open();
            // With no record received, no table exists and the file is left without Parquet
            // content.
            if (_schema == null || _table == null)
            {
                return;
            }

            using (Stream)
            {
                // Appends only when the file has more than 3 bytes, since a shorter file cannot
                // hold an existing Parquet structure.
                using (var writer = new ParquetWriter(_schema, Stream,null, Options.Append && Stream.Length > 3))
                {
                    writer.CompressionMethod = Options.CompressionMethod;
                    writer.Write(_table);
                }
            }
        }

        protected override Stream CreateStream(string filePath)
        {
            string directoryName = Selmerel.Core.FilePath.GetDirectoryName(filePath, true);
            // On Linux a path with no directory part is rejected as a missing path mapping.
            if (!string.IsNullOrWhiteSpace(filePath) && string.IsNullOrEmpty(directoryName) &&
                JaldaLinContext.IsLinux)
            {
                throw new Exception(Messages.ClusterNotHavePathMappings.Text);
            }
            if (!string.IsNullOrWhiteSpace(directoryName) && !CloudPath.IsCloudPath(directoryName))
            {
                Selmerel.Core.FilePath.CreateDirectory(directoryName);
            }
            if (FilePath.GetFileType() != FileType.Parquet)
                throw new TransferException(
                    string.Format(Messages.FileExtensionIsInvalidForDestinationFileP0_OnlyParquetAreAllowed.Text,
                        FilePath), null);

            // Append keeps the existing file; otherwise it is truncated.
            var fileMode = Options.Append ? FileMode.OpenOrCreate : FileMode.Create;

            var stream = CreateStream(filePath, fileMode, FileAccess.ReadWrite, FileShare.Read, null, Context?.DocumentContext);

            TraceWriter.WriteActionTrace(TraceEvent.ACT_WRITE, Name, filePath);

            // Without event listeners the stream is buffered with 65535 bytes; with them, writes
            // go straight through.
            if (Context == null || !Context.HasEvents)
            {
                return new BufferedStream(stream, 65535);
            }

            return stream;
        }

        protected override void OnClosing()
        {
            // The table must be flushed before the base close releases the stream.
            WriteToFile();
            base.OnClosing();
        }
    }
}
