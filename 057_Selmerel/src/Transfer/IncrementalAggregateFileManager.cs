/*
 * Merges incoming aggregates with the stored file from earlier runs, writing the result to a temp
 * file. Stored records and the keys passed to GetMatchingRecord must both ascend by the first key
 * comparer. Stored records with smaller keys are copied unchanged, an equal one is returned for
 * update, and a larger one is held back for the next call. Close copies the rest and replaces the
 * stored file with the new one. Terminate leaves the stored file unreplaced.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class IncrementalAggregateFileManager
	: ProcessorBase
{
	private readonly DataflowItemDataAggregate Aggregate;
	private readonly KeyComparer Comparer;
	private readonly AggregateMapperLayout Layout;

	private AggregateRecord? PeekedRecord;
	private AggregateRecordReader? Reader;
	private string TempFilePath;
	private AggregateRecordWriter? Writer;

	public IncrementalAggregateFileManager(DataflowItemDataAggregate aggregate, IFlowRuntimeContext context)
	{
		Context = context;
		Aggregate = aggregate;
		Layout = aggregate.Layout as AggregateMapperLayout;
		Comparer = aggregate.GetComparers()[0];
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		if (Aggregate.PerformFullLoad)
		{
			// A full load drops the stored file, so every aggregate starts as an Insert.
			if (FilePath.FileExists(Aggregate.FilePath))
				FilePath.DeleteFile(Aggregate.FilePath);
		}
		else
		{
			if (FilePath.FileExists(Aggregate.FilePath))
			{
				Reader = new AggregateRecordReader(Aggregate.FilePath, Layout, Context);
				Reader.UnhandledException += Catch_UnhandledException;
				Reader.Initialize();
			}
		}

		TempFilePath = GetTempFileName("IncAgg");
		Writer = new AggregateRecordWriter(Layout, TempFilePath){ Context = Context };
		Writer.UnhandledException += Catch_UnhandledException;
		Writer.Initialize();
	}

	private void Catch_UnhandledException(object sender, UnhandledErrorEventArgs e)
	{
		RaiseUnhandledException(e);
	}

	public AggregateRecord GetMatchingRecord(IDataObject obj)
	{
		if (Reader is null || (Reader.IsEof && PeekedRecord == null))
		{
			return new AggregateRecord(Layout, Context) { DbAction = WriteStrategyAction.Insert };
		}

		var aggregate = Read();
		// The loop runs until no stored record is left, so a record read at EOF is still merged.
		while (aggregate != null)
		{
			var comparison = Compare(obj, aggregate);

			// Example with stored keys A and C: an incoming B copies A to the new file as Skip,
			// holds C as PeekedRecord and returns a new Insert. A later incoming C gets the held
			// record back, marked Update.
			if (comparison == 0)
			{
				aggregate.DbAction = WriteStrategyAction.Update;
				return aggregate;
			}

			if (comparison > 0)
			{
				Write(aggregate);
				aggregate = Read();
			}
			else
			{
				PeekedRecord = aggregate;
				return new AggregateRecord(Layout, Context) {DbAction = WriteStrategyAction.Insert};
			}
		}

		return new AggregateRecord(Layout, Context) { DbAction = WriteStrategyAction.Insert };
	}

	public void Write(AggregateRecord record)
	{
		Writer.WriteRecord(record);
	}

	private AggregateRecord Read()
	{
		// A held-back record is returned before the file is read again, so it is not skipped.
		if (PeekedRecord != null)
		{
			AggregateRecord rec = PeekedRecord;
			PeekedRecord = null;
			return rec;
		}

		AggregateRecord r = Reader.ReadRecord();
		if (r == null)
			return null;

		r.DbAction = WriteStrategyAction.Skip;
		return r;
	}

	private int Compare(IDataObject obj, AggregateRecord aggregate)
	{
		return Comparer.Compare(obj, aggregate);
	}


	protected override void OnClose()
	{
		if (Reader != null)
		{
			for (var rest = Read(); rest != null; rest = Read())
				Write(rest);
		}

		// Both files are closed before the old one is deleted and the temp file is moved into its
		// place.
		Reader?.Close();
		Writer?.Close();

		if (FilePath.FileExists(Aggregate.FilePath))
			FilePath.DeleteFile(Aggregate.FilePath);

		// Stored records that were never reached were copied to the new file above.
		FilePath.Move(TempFilePath, Aggregate.FilePath);
		base.OnClose();
	}

	protected override void OnTerminate()
	{
		Reader?.Terminate();
		Writer?.Terminate();
		base.OnTerminate();
	}
}
