/*
 * Buffers records column by column and writes them to a Parquet file in row groups. The first
 * record builds the schema from the writable layout fields and creates one value list per column.
 * Each record's values are coerced to their column type. When the first column holds RowGroupSize
 * values, the lists are copied into typed nullable arrays and written as one row group. The
 * Parquet.Net writer is created lazily on the first flush, over the stream opened by CreateStream.
 * OnClosing flushes any remaining rows, then disposes the writer and the stream. _colTypes,
 * _DataRows, _DataColumns and the schema fields all share one column order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Parquet;
using Parquet.Schema;
using DataField = Parquet.Schema.DataField;
using Schema = Parquet.Schema.ParquetSchema;

namespace Selmerel.Transfer
{
    internal class ParquetWriter : FileWriter
    {
        /// <summary>
        /// CLR type of each writable field, in layout order. Index i matches _DataRows[i] and the
        /// schema's i-th field.
        /// </summary>
        private readonly List<Type> _colTypes = new List<Type>();
        /// <summary>
        /// Typed column arrays for the row group being written. The list is cleared after each
        /// write.
        /// </summary>
        private readonly List<(DataField Field, Array Data)> _DataColumns = new List<(DataField Field, Array Data)>();
        /// <summary>
        /// Counts every record added and is never reset. Only its zero value is used, so InitTable
        /// runs once.
        /// </summary>
        private int _index;
        private Schema _schema;
        /// <summary>
        /// One list of pending values per column. The lists are emptied each time a row group is
        /// built.
        /// </summary>
        private List<List<object>> _DataRows;
        
        private Parquet.ParquetWriter _ParquetWriter;
        
        public ParquetWriter(ParquetLayout layout, IFlowRuntimeContext context) 
            : base(layout, layout.WriterOptions.FilePathResolved.UncPath, layout.WriterOptions, context)
        {
            Context = context;
        }
        public ParquetWriter(ParquetLayout layout, string filePath, ParquetWriterOptions options, IFlowRuntimeContext context = null )
            : base(layout, filePath, options, context)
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
            // Nothing is appended to sb. Records are only buffered here and written later as row
            // groups.
            if (_index == 0)
                InitTable();
            AddRecordRow(record);
            // Example: with RowGroupSize 1000, the 1000th buffered record triggers a write that
            // empties the lists.
            if (_DataRows[0].Count >= Options.RowGroupSize)
                WriteToFile();
        }

        private void AddRecordRow(RecordObject record)
        {
            for (var i = 0; i < record.Meta.Elements.Count; i++)
            {
                // Values are taken by position, so element i of the record fills column i.
                _DataRows[i].Add(ValidateField(record[i], _colTypes[i]));
            }

            _index++;
        }

        private object ValidateField(object obj, Type type)
        {
            // Date columns are written as DateTime, so DateTimeOffset values are unwrapped here.
            if (type == typeof(DateTime))
            {
                obj = obj is DateTimeOffset offset
                    ? offset.DateTime
                    : obj;
            }
            else if (type == typeof(int))
            {
                // Numeric values are parsed from their string form, so "42" becomes 42. A null
                // becomes 0 only when WriteNullNumericValuesAsZeros is set; otherwise it stays
                // null.
                obj = obj != null
                    ? int.Parse(obj.ToString())
                    : _Options.WriteNullNumericValuesAsZeros 
                        ? int.Parse("0") 
                        : obj;
            }
            else if (type == typeof(long))
            {
                obj = obj != null
                    ? long.Parse(obj.ToString())
                    : _Options.WriteNullNumericValuesAsZeros 
                        ? long.Parse("0") 
                        : obj;
            }
            else if (type == typeof(double))
            {
                obj = obj != null
                    ? double.Parse(obj.ToString())
                    : _Options.WriteNullNumericValuesAsZeros 
                        ? double.Parse("0") 
                        : obj;
            }
            else if (type == typeof(bool))
            {
                // Booleans are passed through unchanged. A null becomes false only when
                // WriteNullBooleanAsFalse is set.
                obj = obj != null
                    ? obj
                    : (Options.WriteNullBooleanAsFalse) 
                    ? false
                    : obj;
            }
            return obj;
        }

        #region Helper Methods

        private void InitTable()
        {
            var fields = new List<DataField>();
            _DataRows = new List<List<object>>();

            foreach (var field in Layout.Fields.Cast<ParquetLayoutField>().Where(field => field.IsWritable))
            {
                _colTypes.Add(field.FieldDataType);
                // Every column is declared nullable and non-array, so null values can be written.
                var dataField = new DataField(field.Header, ConvertToParquetDataType(field.FieldDataType), true, false);
                fields.Add(dataField);
                _DataRows.Add(new List<object>());
            }
            
            _schema = new Schema(fields);
            fields.Clear();
        }

        /// <summary>
        /// DateTimeOffset is stored as DateTime, and any type not listed, such as Guid, falls back
        /// to string.
        /// </summary>
        private Type ConvertToParquetDataType(Type type)
        {
            Type parquetType;
            
            if (type == typeof(bool))
                parquetType = typeof(bool);
            else if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
                parquetType = typeof(DateTime);
            else if (type == typeof(long))
                parquetType = typeof(long);
            else if (type == typeof(int))
                parquetType = typeof(int);
            else if (type == typeof(double))
                parquetType = typeof(double);
            else if (type == typeof(decimal))
                parquetType = typeof(decimal);
            else
                parquetType = typeof(string);

            return parquetType;
        }

        private static System.Threading.Tasks.Task WriteColumnAsync(ParquetRowGroupWriter rowGroup, DataField field, Array values)
        {
            // The branch is picked by the runtime array type that ProcessData built. Any other
            // array, such as a string column, is written as strings, with nulls kept.
            return values switch
            {
                bool?[] v => rowGroup.WriteAsync<bool>(field, v),
                DateTime?[] v => rowGroup.WriteAsync<DateTime>(field, v),
                long?[] v => rowGroup.WriteAsync<long>(field, v),
                int?[] v => rowGroup.WriteAsync<int>(field, v),
                double?[] v => rowGroup.WriteAsync<double>(field, v),
                decimal?[] v => rowGroup.WriteAsync<decimal>(field, v),
                _ => rowGroup.WriteAsync(field, values.Cast<object>().Select(value => value?.ToString()).ToArray())
            };
        }

        private void WriteToFile()
        {
            ProcessData();

            // Nothing is written when the first column array is empty, for example on close right
            // after a full row group.
            if (_schema == null 
                || _DataColumns[0].Data.Length < 1)
                return;

            if (_ParquetWriter == null)
                _ParquetWriter = Parquet.ParquetWriter.CreateAsync(_schema, Stream,
                    new ParquetOptions { CompressionMethod = Options.CompressionMethod },
                    append: Options.Append && Stream.Length > 3).GetAwaiter().GetResult();
            
            // Each flush becomes one row group. Columns are written in schema order, and disposing
            // the group completes it.
            using (var rowGroup = _ParquetWriter.CreateRowGroup())
            {
                foreach (var column in _DataColumns)
                {
                    WriteColumnAsync(rowGroup, column.Field, column.Data).GetAwaiter().GetResult();
                }
            }
            
            _DataColumns.Clear();
        }

        private void ProcessData()
        {
            for (var i = 0; i < _DataRows.Count; i++)
            {
                // Value types are wrapped in Nullable so that nulls fit; for example, int becomes
                // int? and matches the int?[] branch in WriteColumnAsync.
                var concreteType = _schema.DataFields[i].ClrType;
                concreteType = concreteType.IsValueType
                                         ? typeof(Nullable<>).MakeGenericType(concreteType)
                                         : concreteType;
                var valuesArray = Array.CreateInstance(concreteType, _DataRows[i].Count);
                // Copying into the typed array requires each buffered value to be null or of the
                // column's type.
                _DataRows[i].ToArray().CopyTo(valuesArray, 0);
                _DataColumns.Add((_schema.DataFields[i], valuesArray));

                // The list is emptied so the next row group starts fresh.
                _DataRows[i].Clear();
            }
        }
        
		protected override Stream CreateStream(string filePath)
		{
			var directoryPath = Selmerel.Core.FilePath.GetDirectoryName(filePath, true); // Adding UNC because of issue where directory is cloud drive and mapping path based on Cluster is not respected.

			// On Linux, a non-empty path whose directory cannot be resolved throws.
			if (!string.IsNullOrWhiteSpace(filePath)
				&& string.IsNullOrEmpty(directoryPath)
				&& JaldaLinContext.IsLinux)
			{
				throw new Exception(Messages.ClusterNotHavePathMappings.Text);
			}

			// Local directories are created up front; cloud paths are left as they are.
			if (!string.IsNullOrWhiteSpace(directoryPath) && !CloudPath.IsCloudPath(directoryPath))
			{
				Selmerel.Core.FilePath.CreateDirectory(directoryPath);
			}

			// The check uses the writer's own FilePath, not the filePath argument.
			if (FilePath.GetFileType() != FileType.Parquet)
			{
				throw new TransferException(string.Format(Messages.FileExtensionIsInvalidForDestinationFileP0_OnlyParquetAreAllowed.Text
					, FilePath));
			}

			// Check the mode and initialize accordingly
            var mode = Options.Append ? FileMode.OpenOrCreate : FileMode.Create;
            // Append mode keeps existing content, while Create truncates. ReadWrite access lets
            // the Parquet writer read an existing file when appending.
            var stream = CreateStream(filePath, mode, FileAccess.ReadWrite, FileShare.Read, context: Context?.DocumentContext);
			// Trace the action
			TraceWriter.WriteActionTrace(TraceEvent.WriteFileTaskAction, Name, filePath);
			// The stream is wrapped in a 65535-byte buffer unless the context has events.
			return Context?.HasEvents == true ? stream : new BufferedStream(stream, 65535);

		}
        #endregion
        #region Overrides of FileWriter

        protected override void OnClosing()
        {
            // Buffered rows are flushed first. The Parquet writer is then disposed before the
            // stream, so its closing data reaches the stream.
            WriteToFile();
            _ParquetWriter?.DisposeAsync().AsTask().GetAwaiter().GetResult();
            Stream.Dispose();
            base.OnClosing();
        }
        
		#endregion
    }
}
