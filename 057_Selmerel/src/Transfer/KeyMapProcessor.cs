/*
 * Assigns a generated key to each processed record by mapping the values of its lookup fields to a
 * key held in a dictionary kept in a file or in memory. Process evaluates the base expressions,
 * builds a string key from the lookup fields and reuses a stored key when there is one; otherwise
 * GenerateAndAddKey creates a key under a lock and stores it. OnInitialize must run before
 * Process, because it opens the dictionary and finds the key and lookup fields, and closing the
 * processor disposes the dictionary.
 */
using System;
using System.Linq;
using System.Threading;
using Selmerel.Core;

namespace Selmerel.Transfer;

class KeyMapProcessor : ExpressionListProcessor
{
	const string STR_NullString = "__Null__";
	const string STR_Delimiter = "||";
	private readonly PersistedDictionary<string, object> KeyDictionary;
	private readonly DataflowItemDataKeyMap KeyMap;
	private BaseField KeyField;
	private long LastKeyValue;
	private BaseField[] LookupFields;
	private readonly object _Locker = new();

	public KeyMapProcessor(DataflowRuntimeContext context, DataflowItemDataKeyMap map)
		: base(context, map)
	{
		this.KeyMap = map;
		// SaveKeysToFile picks a file-backed dictionary at KeyDbFilePath over an in-memory one;
		// both follow IsCaseSensitive when comparing keys.
		KeyDictionary = this.KeyMap.SaveKeysToFile
			? new PersistedDictionary<string, object>(map.KeyDbFilePath.UncPath, map.IsCaseSensitive, commitCount: 1_000)
			: new PersistedDictionary<string, object>(map.IsCaseSensitive, commitCount: 1_000);
	}

	protected override void OnInitialize()
	{
		base.OnInitialize();
		KeyDictionary.Initialize();

		// Without a specified start value LastKeyValue stays 0, so the first sequential key is 1.
		if (KeyMap.KeyStartValueType == KeyStartValueType.Specified)
		{
			LastKeyValue = KeyMap.GetLastKeyValue();
		}

		KeyField = KeyMap.Layout.Fields.Cast<BaseField>().FirstOrDefault(field => field.FieldRoles.HasFlag(FieldRoles.GeneratedKey));
		LookupFields = KeyMap.Layout.Fields.Cast<BaseField>().Where(field => field.FieldRoles.HasFlag(FieldRoles.Lookup)).ToArray();
	}

	public override object Process(RecordObject mapped)
	{
		var output = (RecordObject)base.Process(mapped);
		var lookupKey = GetLookupKey(output);
		var interpreter = KeyMap.CreateRuntimeInterpreter(Context, output);
		// This check runs without the lock; a miss is checked again under the lock, so two threads
		// with the same lookup key store one key and both records receive it.
		var key = FindExistingKey(lookupKey);
		if (key is null)
		{
			GenerateAndAddKey(lookupKey, output, interpreter);
		}
		else
		{
			output.SetValue(KeyField.Index, key);
		}

		return output;
	}

	private void GenerateAndAddKey(string lookupKey, RecordObject obj, Selmerel.RulesEngine.RuntimeInterpreter interpreter)
	{
		lock (_Locker)
		{
			var key = default(object);
			if (KeyDictionary.TryGetValue(lookupKey, out key))
			{
				obj.SetValue(KeyField.Index, key);
			}
			else
			{
				if (KeyMap.GenerationMethod == GenerationMethod.NextSequentialValue)
				{
					key = Interlocked.Increment(ref LastKeyValue);
					obj.SetValue(KeyField.Index, key);
					ProcessKeyGeneration(obj, interpreter);
				}
				else
				{
					ProcessKeyGeneration(obj, interpreter);
					key = obj.GetValue(KeyField.Index);
				}
				KeyDictionary.Add(lookupKey, key);
			}
		}
	}

	private object FindExistingKey(string lookupKey)
	{
		return KeyDictionary.TryGetValue(lookupKey, out var key) ? key : null;
	}

	private void ProcessKeyGeneration(RecordObject obj, Selmerel.RulesEngine.RuntimeInterpreter interpreter)
	{
		var generatedKeyFields = KeyMap.Layout.Fields.Cast<DbLayoutField>().Where(field => !string.IsNullOrWhiteSpace(field.Expression) && field.FieldRoles.HasFlag(FieldRoles.GeneratedKey));

		foreach (var field in generatedKeyFields)
		{
		}
	}

	private string GetLookupKey(IDataObject obj)
	{
		var values = new object[LookupFields.Length];
		for (int i = 0; i < values.Length; i++)
		{
			var lookupField = LookupFields[i];
			values[i] = obj.GetValue(lookupField.Index);
			// Nulls become __Null__ so they still fill their slot; values 5 and null give the
			// parts 5 and __Null__ joined with ||.
			values[i] = values[i] ?? STR_NullString;
		}

		return values.ToDelimitedString(STR_Delimiter);
	}

	protected override void OnClose()
	{
		base.OnClose();
		KeyDictionary?.Dispose();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			Close();
		}

		base.Dispose(disposing);
	}
}
