/*
 * Reads a Parquet file row group by row group and hands out one record per row. ReadHeaderRecord
 * opens the file only for the schema fields and the row counts, fills the header with field names,
 * and disposes the reader. The first ReadRecord reopens it through ReadFile, which loads the
 * current row group into one array per layout column, holding at most one batch of rows. GetRecord
 * serves rows from those arrays by offset, loads the next row group when the batch is used up, and
 * returns null when none are left.
 */
using Parquet;
using Parquet.Schema;
using Parquet.Serialization;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Data;
using System.Data.Common;
using Selmerel.Transfer.UiSupport;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	internal class ParquetReaders : FileReader
	{

		public Parquet.Schema.DataField[] dataFields;
		/// <summary>
		/// Maps a column name to its object array for the loaded batch; cleared on each load.
		/// </summary>
		private ListDictionary list = new ListDictionary();
		/// <summary>
		/// _currentIndex counts rows served across the file; _writtenCount is its value when the
		/// current arrays were loaded, so a row's position in them is _currentIndex -
		/// _writtenCount.
		/// </summary>
		private int _currentIndex, _currentRowGroupLength, _rowGroupCount, _currentRowGroup, _totalNumRowsInFile;
		ParquetReader parquetReader;
		int rowsToRead;
		int _writtenCount;

		public ParquetReaders(ParquetLayout layout, IFlowRuntimeContext context, Stream stream, bool ownsStream = false)
			: base(layout, stream, ownsStream)
		{
			Context = context;
			IsParallelReader = false;
			Init(layout);
		}
		public ParquetReaders(ParquetLayout layout, string filePath, IFlowRuntimeContext context)
			: base(layout, filePath)
		{
			Context = context;
			IsParallelReader = false;
			Init(layout);
		}
		public ParquetReaders(string filePath, ParquetReaderOptions options) : base(filePath, options)
		{
			IsParallelReader = false;
		}

		public ParquetReaderOptions Options
		{
			get => (ParquetReaderOptions)_Options;
			set => _Options = value;
		}
		private void Init(ParquetLayout layout)
		{
			Options = layout.ReaderOptions;
			Layout = layout;
			CanProvidePercentComplete = true;
		}

		protected override ILayout BuildLayoutFromFile()
		{
			// The clone keeps the 50-record sampling limit out of this reader's own options.
			var cloneOptions = Options.CloneObject<ParquetReaderOptions>();
			cloneOptions.NumberOfRecordsToReadForLayoutBuilding = 50;
			var layoutBuilder = new ParquetLayoutBuilder(FilePath, cloneOptions);
			var webContextAdapter = new DesignerContext
			{
				DocumentContext = Context.DocumentContext,
			};
			var layout = layoutBuilder.Build(context: webContextAdapter);
			return layout;
		}

		protected override void ReadHeaderRecord()
		{
			HeaderRecord = new Record();
			try
			{
				parquetReader = ParquetReader.CreateAsync(Stream, null, true).GetAwaiter().GetResult();
				try
				{
					this.SetDataFields();
					_rowGroupCount = parquetReader.RowGroupCount;
					_totalNumRowsInFile = (int)parquetReader.Metadata.NumRows;
					foreach (var dataField in dataFields)
					{
						// The header name is the field name, without its type.
						HeaderRecord.RecordValues.Add(dataField.Name);
					}
					HeaderRecord.RecordText = dataFields.ToString();
				}
				finally
				{
					// Disposed and cleared even on failure, so ReadFile opens a fresh reader.
					parquetReader.DisposeAsync().AsTask().GetAwaiter().GetResult();
					parquetReader = null;
				}
			}
			catch (IOException)
			{
				// I/O errors map to the access error and duplicate names to the unsupported-file
				// error; other exceptions pass through.
				throw new TransferException(Localization.Localizable.Messages.ErrorAccessingParquetFile.Text);
			}
			catch (DuplicateNameException)
			{
				throw new TransferException(Localization.Localizable.Messages.ErrorUnsupportedParquetFile.Text);
			}
		}

		private void SetDataFields()
		{
			if (this.dataFields == null)
			{
				this.dataFields = this.parquetReader?.Schema.GetDataFields();
			}
		}
		protected override Record ReadRecord()
		{
			var record = GetRecord();
			return record;
		}

		private Record GetRecord()
		{
			var record = Layout == null ? new Record() : new Record(Layout);
			if (_currentIndex == 0)
			{
				this.ReadFile();
			}
			// For a 300-row first group and BatchReadSize 1000, the arrays hold rows 0 to 299 and
			// this check first fires when _currentIndex reaches 300.
			if (_currentIndex - _writtenCount >= (rowsToRead == 0 ? _currentRowGroupLength - _writtenCount : Math.Min(rowsToRead, _currentRowGroupLength - _writtenCount)))
			{

				_writtenCount = _currentIndex;
				if (_currentIndex < _totalNumRowsInFile && Context != null)
				{
					this.ReadFile();
				}
				else
				{
					if (_currentRowGroup >= _rowGroupCount) return null;
					this.ReadFile();
				}
			}
			try
			{
				foreach (BaseField field in Options.Layout.Fields)
				{
					// Every layout field must have been loaded; a missing column stops the read
					// with an error naming it.
					if (!list.Contains(field.Header))
					{
						throw new TransferException(string.Format(Localization.Localizable.Messages.ColumnP0DoesNotExistInFile.Text, field.Header));
					}
					Array arr = list[field.Header] as Array ?? Array.Empty<object>();
					record.RecordValues.Add(arr.GetValue(_currentIndex - _writtenCount));
				}
				record.RecordIndex = _currentIndex++;
			}
			catch (ArgumentOutOfRangeException)
			{
				// An offset past the loaded arrays is taken as the end of the data.
				return null;
			}
			catch (IndexOutOfRangeException)
			{
				return null;
			}
			return record;

		}

		private void GetRowsToRead(out int rowsToRead, out bool needPreviousRowGroup)
		{
			needPreviousRowGroup = _currentRowGroupLength > _currentIndex;
			list.Clear();
			// Previews load twice the count from JaldaLinContext.Client.GetPreviewCount(); normal
			// reads use the configured batch size.
			if (Context.IsPreviewing)
			{
				rowsToRead = JaldaLinContext.Client.GetPreviewCount() * 2;
				return;
			}
			rowsToRead = Options.BatchReadSize;
		}

		private void ReadFile()
		{
			if (parquetReader == null)
			{
				parquetReader = ParquetReader.CreateAsync(Stream, null, true).GetAwaiter().GetResult();
				_rowGroupCount = parquetReader.RowGroupCount;
				_totalNumRowsInFile = (int)parquetReader.Metadata.NumRows;
				dataFields = parquetReader.Schema.GetDataFields();
			}
			// With no row groups left, the current arrays stay as they are.
			if (_currentRowGroup >= _rowGroupCount) return;
			GetRowsToRead(out rowsToRead, out bool needPreviousRowGroup);
			ReadColumns(rowsToRead);
			_currentRowGroup++;
		}

		private void ReadColumns(int rowsToRead)
		{
			list.Clear();
			// The current row group is read whole, one dictionary per row; a null value is left
			// out of its row.
			var rows = ParquetSerializer.DeserializeUntypedAsync(Stream, null, _currentRowGroup).GetAwaiter().GetResult().Data;
			foreach (var field in dataFields)
			{
				if (Options.Layout.Fields.GetHeaders().Contains(field.Name))
				{
					// Rows lacking the field give null, so each array has one entry per row of the
					// group.
					Array arr = rows.Select(row => row.TryGetValue(field.Name, out var value) ? value : null).ToArray();
					int index = _currentIndex - _writtenCount;
					if (index < 0) index = 0;
					// Copies from the row offset, clamped at 0, with at most rowsToRead entries;
					// e.g. offset 0, 300 rows and batch 1000 copy 300.
					int length = rowsToRead == 0 ? arr.Length - index : Math.Min(rowsToRead, arr.Length - index);
					object[] newArr = new object[length];

					Array.Copy(arr, index, newArr, 0, length);
					list.Add(field.Name, newArr);
				}
			}
			// This length, taken from the first schema field's array, drives the refill check in
			// GetRecord.
			_currentRowGroupLength = ((object[])list[dataFields[0].Name]).Length;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				parquetReader?.DisposeAsync().AsTask().GetAwaiter().GetResult();
			}
		}

		protected override void OnClose()
		{
			base.OnClose();
			Dispose(true);
		}

		protected override void OnTerminate()
		{
			base.OnTerminate();
			Dispose(true);
		}
	}
}
