using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	// Returns input rows but (re)creates the output file based on a given column
	// index in the row every time the column value changes.
	// The configured output file path is not used in this case.
	public class FileWriterScopedProcessor : AsyncProcessorBase, IScopedProcessor
	{
		private readonly DataflowItemDataDestinationFile ItemData;
		private readonly int _fileFieldIndex;

		public FileWriterScopedProcessor(DataflowItemDataDestinationFile file, DataflowRuntimeContext context) 
			: base(file.Name)
		{
			Context = context;
			ItemData = file;

			var filePathField = ItemData.Layout.GetFilePathField();
			_fileFieldIndex = filePathField?.Index ?? -1;
		}

		public override IEnumerable<IDataObject> Release(IScopedProcessContext rtc, RtTransactionContext tc)
		{
			// Rows are expected to arrive grouped by file path; each change closes the current
			// file and opens a new one, so a path that reappears later starts a fresh writer on
			// that path.
			IFileWriter writer = null;
			var currentFilePath = (string)null;
			foreach (var record in base.Release(rtc, tc))
			{
				var recordFilePath = GetFilePath(record);
				// An empty or null path closes any open writer; the row is then not written but is
				// still yielded.
				if (string.IsNullOrEmpty(recordFilePath) || currentFilePath != recordFilePath)
				{
					currentFilePath = recordFilePath;
					if (writer != null)
					{
						writer.Close();
						writer = null;
					}
					// Rows without a path are yielded unwritten and no writer is opened for them.
					if (string.IsNullOrEmpty(currentFilePath)) { yield return record; continue; }

					writer = (IFileWriter)ItemData.CreateProcessor((DataflowRuntimeContext)Context);
					writer.FilePath = currentFilePath;
					// Forwards writer errors to this processor's UnhandledException so the run
					// sees them.
					writer.UnhandledException += (sender, info) => RaiseUnhandledException(info);
					writer.Initialize();
				}
				writer?.Process((RecordObject)record);
				yield return record;
			}
			((IDisposable)writer)?.Dispose();
		}

		private string GetFilePath(IDataObject record)
		{
			// With no file path field in the layout (index -1), every row uses the configured
			// FilePath, so one file is written.
			return _fileFieldIndex != -1 ? (string)record.GetValue(_fileFieldIndex) : ItemData.FilePath;
		}
	}
}
