/*
 * Creates a file writer lazily on the first processed task and hands each mapped record to it. At
 * end of input it disposes the writer and raises one outbound record that carries the path of the
 * written file. SetFilePath chooses the target path, inserting a short unique id before the
 * extension when unique files are requested. If building that path fails, later initialisations
 * are skipped, Writer stays null, and the null-conditional calls do nothing.
 */
using System;
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using DEDrake;
using Exception = System.Exception;

namespace Selmerel.Transfer
{
	public class FlatFileWriterRt : AsyncSetProcessorBase
	{
		protected readonly DataflowItemDataDestinationFile ItemData;
		
		/// <summary>
		/// Set when building a unique path throws. After that, InitalizeWriter returns without
		/// creating a writer.
		/// </summary>
		private bool _writerEndedInError { get; set; }

        protected string CurrentFilePath;
		
		protected IFileWriter  Writer;

		public FlatFileWriterRt(DataflowItemDataDestinationFile file, DataflowRuntimeContext context) : base(file.Name)
		{
			Context    = context;
			ItemData   = file;
			Writer     = null;
            CurrentFilePath = string.Empty;
		}

		protected override void OnReset()
		{
			Writer = null;
            CurrentFilePath = string.Empty;
		}
		
		protected void SetFilePath()
		{	
			// Example: with unique files on, "out/data.csv" becomes "out/data" + ShortGuid +
			// ".csv".
			CurrentFilePath   = ItemData.FilePath;
			if (!ItemData.WriteToUniqueFiles) 
				return;

			string folderPath = System.IO.Path.GetDirectoryName(CurrentFilePath);
			string fileName = System.IO.Path.GetFileNameWithoutExtension(CurrentFilePath);
			string extension = System.IO.Path.GetExtension(CurrentFilePath);

			try
			{
				CurrentFilePath = System.IO.Path.Combine(folderPath, fileName + ShortGuid.NewGuid() + extension);
			}
			catch (Exception e)
			{
				// The flag is set before throwing so that later calls stop retrying
				// initialisation.
				_writerEndedInError = true;
				throw new FileNotFoundException(e.Message);
			}
		}

		public override void Process(IDataflowTask task)
		{
			if (Writer == null)
					InitalizeWriter();
			Writer?.Process(task.Mapped);
			
			// In unique-file mode nothing is completed per record; only Release raises a
			// completion.
			ReleaseRecord(task.Mapped);
		}

		private void ReleaseRecord(RecordObject inbound)
		{
			if (ItemData.WriteToUniqueFiles) 
				return;
			
			RaiseTaskCompleted(inbound, false);
		}

		protected virtual void InitalizeWriter()
		{
			if (_writerEndedInError) return;
			SetFilePath();
			Writer = GetWriter();
			Writer.FilePath = CurrentFilePath;
			// Writer errors are passed on through this processor's own UnhandledException path.
			Writer.UnhandledException += (_, info) => RaiseUnhandledException(info);
			Writer.Initialize();
		}

		protected virtual IFileWriter  GetWriter()
		{
			// The cast uses "as", so a processor that is not an IFileWriter yields null.
			return ItemData.CreateProcessor((DataflowRuntimeContext)Context) as IFileWriter;
		}
		
		public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions,
					bool endOfInputComplete)
		{
			if(!endOfInputComplete) return;
			// Initialising here means the output file is created even when no records arrived.
			if(Writer == null) InitalizeWriter();
			Writer?.Dispose();
			Release();
		}

		private  void Release()
		{
			// Release returns without raising a completion when OutboundMeta has no "File"
			// reference. Otherwise it attaches a "File" record holding CurrentFilePath to the
			// outbound record.
			var rec = Context.GetFromCacheOrCreate(ItemData.OutboundMeta);
			
			var idx = ItemData.OutboundMeta.GetReferencedIndex("File");
            if(idx < 0) return;
			
			var fileMeta = ItemData.OutboundMeta.GetReferencedAt(idx);
			
			var file     = new RecordObject(fileMeta);

			file.SetValueSafe("FilePath", CurrentFilePath);
			
			rec.SetReferenced(file, idx);

			RaiseTaskCompleted(rec, false);
		}
	}
}
