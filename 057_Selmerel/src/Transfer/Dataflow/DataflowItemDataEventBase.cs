/*
 * Common base for dataflow event items. It carries polling and concurrency settings and a
 * preview-data choice, and picks at run time which processor produces the item's records.
 * Subclasses supply their listener through CreateEventListener.
 */
using System.Xml.Serialization;

using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	public abstract partial class DataflowItemDataEventBase
		: DataflowItemDataSource, ISupportsAlternatePreviewSource, IDataflowItemDataPollingEvent
	{
		public int MaxConcurrentReaders { get; set; } = 1;
		protected abstract IProcessor CreateEventListener(DataflowRuntimeContext context);

		public int PollingIntervalInSeconds { get; set; } = 1;
		public FilePath PreviewDataFilePath { get; set; } = new FilePath();

		public DataflowItemDataEventBase()
		{
			Layout = new RecordLayout();
		}

		public override FlowActionTemplateType TemplateType
		{
			get { return FlowActionTemplateType.Event; }
		}

		public PreviewDataSourceType PreviewDataSource { get; set; }

		/// <summary>
		/// Creates the file, or truncates an existing one, to zero length.
		/// </summary>
		public void CreateEmptyPreviewDataFile(string filePath)
		{
			System.IO.File.WriteAllText(filePath, string.Empty);
		}

		public long ListenerId { get; set; }

		/// <summary>
		/// A realtime context whose subscriber storage is anything other than Client goes to
		/// CreateQueueReader. Every other context, including non-realtime ones, gets the subclass's
		/// event listener.
		/// </summary>
		public override IProcessor CreateProcessor(DataflowRuntimeContext context)
		{
			if (context is {IsRealtime: true, Subscriber.StorageType: not EventStorateType.Client}) 
				return CreateQueueReader(context);

			return CreateEventListener(context);
		}

		private IProcessor CreateQueueReader(DataflowRuntimeContext context)
		{
			return null;
		}
	}
}
