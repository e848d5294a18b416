/*
 * Turns match records into database rows. Each record gets a sequential id, and each non-empty
 * q-gram field is split into three-character q-grams. The record row is written last, with the
 * total q-gram count. Identical field values share one q-gram master, found through a persisted
 * dictionary that maps a value to its packed id and count, so each value's q-grams are written
 * once. Subclasses supply the storage calls, and the dictionary exists only from OnInitialize
 * until OnClose.
 */
using Selmerel.Core;
using System.Diagnostics;

namespace Selmerel.Transfer.Match;

abstract class MatchDbPersisterBase : ConcurrentQueuedProcessor<MatchEngineRecord>
{
	protected readonly DatabaseInfo DbInfo;
	protected readonly IDbProvider Provider;
	protected readonly MatchSettings Settings;

	/// <summary>
	/// Incremented atomically per record, so the first record id is 1.
	/// </summary>
	long LastId;
	protected int LastQgramMasterId;
	PersistedDictionary<string, long> SavedQgramMasters;
	readonly object QgramMasterLock = new();

	protected abstract void SaveRecord(MatchEngineRecord record, long id, int qgramCount);
	protected abstract void SaveField(long recordId, int fieldIndex, int qgramid);
	protected abstract void SaveQGramMaster(string value, int qgramMasterId, int qgramCount);
	protected abstract void SaveAlternates(long recordId, int fieldIndex, FieldValue fieldValue);
	protected abstract void SaveQGram(long qgramId, int pos, string value);
	public int QGramSize = 3;

	protected MatchDbPersisterBase(DatabaseInfo dbInfo, MatchSettings settings)
		: base(1000, settings.ConcurrentIndexDbPersisters)
	{
		DbInfo   = dbInfo;
		Provider = dbInfo.GetProvider();
		Settings = settings;
	}

	protected override object ProcessItem(MatchEngineRecord record)
	{
		var id = Interlocked.Increment(ref LastId);
		var qgramCount = 0;
		for (var i = 0; i < record.EngineValues.Length; i++)
		{
			// Fields that are empty or not q-gram matched add 0 and write no rows.
			qgramCount += SaveField(id, i, record.EngineValues[i]);
		}

		SaveRecord(record, id, qgramCount);

		return null;
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();

		SavedQgramMasters = new(commitCount: 10000);
		SavedQgramMasters.Initialize();
	}

	protected int SaveQGrams(FieldValue fieldValue, out int qgramCount)
	{
		// The lookup, id assignment and dictionary insert run under one lock, so two workers
		// cannot give the same value two master ids.
		lock (QgramMasterLock)
		{
			var qgrammasterid = GetExistingQgram(fieldValue.Value, out qgramCount);
			// Ids start at 1, so a 0 from GetExistingQgram means the value is not yet saved.
			if (qgrammasterid > 0)
			{
				return qgrammasterid;
			}

			var qgrams = BuildQGrams(fieldValue.Value);
			qgrammasterid = Interlocked.Increment(ref LastQgramMasterId);
			SaveQGramMaster(fieldValue.Value, qgrammasterid, qgrams.Length);

			AddToDictionary(fieldValue.Value, qgrammasterid, qgrams.Length);
			for (var i = 0; i < qgrams.Length; i++)
			{
				var qgram = qgrams[i];
				SaveQGram(qgrammasterid, i, qgram);
			}

			qgramCount = qgrams.Length;
			return qgrammasterid;
		}
	}

	/// <summary>
	/// Packs the id into the high 32 bits and the count into the low 32; id 5 with count 4 gives 5
	/// &lt;&lt; 32 | 4 = 21474836484.
	/// </summary>
	private void AddToDictionary(string value, int id, int qgramCount)
	{
		//assumes qgrammasterid will not be greater than int.maxvalue!
		long combinedValue = ((long)id << 32) | (uint)qgramCount;
		SavedQgramMasters[value] = combinedValue;
	}

	private int GetExistingQgram(string value, out int qgramCount)
	{
		var qgrammasterid = 0;
		qgramCount = 0;

		if (SavedQgramMasters.TryGetValue(value, out var qgrammasterWithQgramCount))
		{
			//the bottom 32 bits hold the qgram count
			qgramCount = (int)qgrammasterWithQgramCount;
			//the top 32 bits hold the qgram master id
			qgrammasterid = (int)(qgrammasterWithQgramCount >> 32);
		}

		return qgrammasterid;
	}

	protected int SaveField(long recordId, int fieldIndex, FieldValue fieldValue)
	{
		var fieldInfo = Settings.MatchFields[fieldIndex];
		if (String.IsNullOrEmpty(fieldValue.Value))
		{
			return 0;
		}

		if (fieldInfo.MatchType != EngineMatchType.QGram)
		{
			return 0;
		}

		int qgramCount  = 0;
		var qgrammaster = SaveQGrams(fieldValue, out qgramCount);

		// Passes an int, so this calls the abstract storage overload, not this method.
		SaveField(recordId, fieldIndex, qgrammaster);
		SaveAlternates(recordId, fieldIndex, fieldValue);

		return qgramCount;
	}

	protected string[] BuildQGrams(string value)
	{
		if (String.IsNullOrEmpty(value))
		{
			return Array.Empty<string>();
		}

		// Pads with ## and %% so the edges form q-grams; "ab" becomes "##ab%%" and yields "##a",
		// "#ab" and "ab%".
		var    name    = $"##{value}%%";
		var    results = new List<string>();
		for (var i = 0; i < name.Length; i++)
		{
			if (i + 3 >= name.Length)
			{
				break;
			}

			var qgram = name.Substring(i, QGramSize);
			if (qgram.Length != 3)
			{
				Debugger.Break();
			}

			results.Add(qgram);
		}

		return results.ToArray();
	}

	protected override void OnClose()
	{
		// Null-conditional because the dictionary is null if OnInitialize never ran.
		SavedQgramMasters?.Dispose();
		base.OnClose();
	}
}
