/*
 * Writes the persisted rows through one bulk insert writer per table. The tables are created on
 * initialize, and indexes are built only after every writer has closed normally.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Match;

class MatchDbPersisterDb : MatchDbPersisterBase
{
	DbWriterForInsert AlternateWriter;
	MatchDbCreator    Creator;
	DbWriterForInsert FieldWriter;
	DbWriterForInsert QgramMasterWriter;
	DbWriterForInsert QgramWriter;
	DbWriterForInsert RecordWriter1;
	DbWriterForInsert RecordWriter2;

	public MatchDbPersisterDb(DatabaseInfo dbInfo, MatchSettings settings)
		: base(dbInfo, settings) { }

	protected override void OnInitialize()
	{
		base.OnInitialize();

		// Runs after base initialization; the creator is kept so OnClose can build indexes.
		var creator = Creator = new MatchDbCreator(DbInfo, Settings);

		RecordWriter1   = CreateWriter(creator.CreateRecordTable1());
		RecordWriter2   = CreateWriter(creator.CreateRecordTable2());
		FieldWriter     = CreateWriter(creator.CreateFieldsTable());
		QgramMasterWriter = CreateWriter(creator.CreateQgramMasterTable());
		QgramWriter     = CreateWriter(creator.CreateQGramTable());
		AlternateWriter = CreateWriter(creator.CreateAlternatesTable());
	}

	protected override void OnClose()
	{
		Close(RecordWriter1);
		Close(RecordWriter2);
		Close(FieldWriter);
		Close(QgramMasterWriter);
		Close(QgramWriter);
		Close(AlternateWriter);

		// Indexes are skipped when terminating, or when initialization never created the tables.
		if (Creator != null && !IsTerminating)
		{
			Creator.CreateIndexes();
		}

		base.OnClose();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			Close();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// Terminates instead of closing when the processor is terminating; null writers from an
	/// initialize that never ran are ignored.
	/// </summary>
	void Close(DbWriterForInsert writer)
	{
		if (writer == null)
		{
			return;
		}

		if (IsTerminating)
		{
			writer.Terminate();
		}
		else
		{
			writer.Close();
		}
	}

	DbWriterForInsert CreateWriter(Table table)
	{
		var writer = new DbWriterForInsert(table, DbInfo);
		// Writer errors surface as this processor's unhandled exceptions.
		writer.UnhandledException += (_, info) => RaiseUnhandledException(info);
		writer.Initialize();

		return writer;
	}

	protected override void SaveRecord(MatchEngineRecord record, long id, int qgramCount)
	{
		// Row layout is id, serialized input values, total q-gram count, then one value per engine
		// field, so two fields give five columns.
		var row = new object[record.EngineValues.Length + 3];
		row[0] = id;

		var inputBytes = ArraySerializer.SerializeToBytes(record.InputValues);

		row[1] = inputBytes;
		row[2] = qgramCount;
		for (var i = 0; i < record.EngineValues.Length; i++)
		{
			row[i + 3] = record.EngineValues[i].Value;
		}

		RecordWriter1.Write(row);
	}

	protected override void SaveField(long recordId, int fieldIndex, int qgramid)
	{
		FieldWriter.Write(new object[] { recordId, fieldIndex, qgramid });
	}

	protected override void SaveQGramMaster(string value, int qgramMasterId, int qgramCount)
	{
		// Column order here is id, value, count; the Qgram row below puts value before position.
		QgramMasterWriter.Write(new object[] { qgramMasterId, value, qgramCount });
	}

	protected override void SaveAlternates(long recordId, int fieldIndex, FieldValue fieldValue) { }

	protected override void SaveQGram(long qgramId, int pos, string value)
	{
		QgramWriter.Write(new object[] { qgramId, value, pos });
	}
}
