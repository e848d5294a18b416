using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
	internal class OrderedDistinct
	{
		private readonly KeyComparer Comparer;
		private IDataObject PreviousKeyValue;

		public OrderedDistinct(KeyComparer comparer)
		{
			Comparer = comparer;
		}

		public bool KeyFoundBefore(IDataObject obj)
		{
			// The first record is never a duplicate. After that, a record is a duplicate only when
			// it equals the immediately preceding distinct key, which is correct only for input
			// sorted on the key.
			bool keyFoundBefore = PreviousKeyValue != null && Comparer.Compare(PreviousKeyValue, obj) == 0 ? true : false;

			// The stored key moves forward only when the key changes, so a run of equal keys
			// compares against its first record.
			if (PreviousKeyValue == null || Comparer.Compare(PreviousKeyValue, obj) != 0)
				PreviousKeyValue = obj;

			return keyFoundBefore;
		}
	}

	internal class DistinctTransformationProcessor : ExpressionListSetProcessor
	{
		private readonly DataflowItemDataDistinct Distinct;
		private readonly OrderedDistinct OrderedDistinct;
		private MultiKeyHash _KeyHash;
		private int[] keyIndexes;

		public DistinctTransformationProcessor(DataflowRuntimeContext context, DataflowItemDataDistinct distinct)
			: base(context, distinct)
		{
			this.Context = context;
			this.Distinct = distinct;
			keyIndexes = Distinct.GetKeyFieldIndexes();

			// The sorted path needs only the previous key. The hash path is used otherwise and
			// grows with the number of distinct keys.
			if (Distinct.IsInputSorted || Distinct.SortInput)
				OrderedDistinct = new OrderedDistinct(distinct.GetComparers()[0]);
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			keyIndexes = Distinct.GetKeyFieldIndexes();
			_KeyHash = new MultiKeyHash(keyIndexes.Length, MultipleRecordsFoundOption.ReturnFirst);
		}

		public override void Process(IDataflowTask task)
		{
			if (task.Mapped == null)
				return;

			bool keyExists;
			if (!Distinct.AddDuplicatePort)
			{
				// Single-port mode applies the expressions to the whole record. Duplicates are
				// then dropped instead of routed.
				task.Mapped = Processor.Process(task.Mapped);
				keyExists = KeyExists(task.Mapped);

				if (keyExists)
				  return; // drop duplicates

				RaiseTaskCompleted(task.Mapped);
				return;
			}

			// With the duplicate port, the record sits at referenced index 0 under the Input meta.
			Processor.Process(task.Mapped.GetReferenced(0) as RecordObject);
			keyExists = KeyExists(task.Mapped);

			// Get the CDataObject from the output of the processor
			var cdataObject = (CDataObject)task.Mapped.GetReferenced(0);

			// Which output port to pass the record through:
			// 0 = Non-Duplicate
			// 1 = Duplicate
			int outputIndex = keyExists ? 1 : 0;

			// The record is retagged with the meta of the chosen output port, so it can be placed
			// into the cached outbound object.
			cdataObject.Meta = Distinct.OutboundMeta.GetReferencedAt(outputIndex);

			// The outbound object comes from a context cache and is reused across records.
			var result = Context.GetFromCacheOrCreate(Distinct.OutboundMeta);
			result.SetReferenced(cdataObject, outputIndex);

			RaiseTaskCompleted(result);
		}

		private bool KeyExists(IDataObject obj)
		{
			if (!Distinct.IsInputSorted && !Distinct.SortInput) return DoesKeyExistInHash(_KeyHash, obj);
			return OrderedDistinct.KeyFoundBefore(obj);
		}
		
		/// <summary>
		/// Checks for duplicates either within the passed key hash or inside the passed record by altering the record's duplicate flag
		/// </summary>
		/// <param name="hash">KeyHash for which to check if key already exists</param>
		/// <param name="data">Data model object from which to extract keys</param>
		/// <returns>True if the record is a duplicate, otherwise false</returns>
		private bool DoesKeyExistInHash(MultiKeyHash hash, IDataObject data)
		{
			bool duplicate = false;
			var target = Distinct.AddDuplicatePort ? data.GetReferenced(0) : data;

			if (keyIndexes.Length == 1)
			{
				var key = target.GetValue(keyIndexes[0]);

				// Case-insensitive matching upper-cases string keys, so "abc" and "ABC" share one
				// hash entry. Non-string keys are compared as they are.
				if (key is string str && !Distinct.IsCaseSensitive)
				{
					key = str.ToUpper();
				}

				// use MultiKeyHash TryAdd method
				duplicate = !hash.TryAdd(key);
			}
			else
			{
				// Multi-field keys are hashed as an ordered array, so the field order matters.
				var keys = GetKeys(target);
				duplicate = !hash.TryAdd(keys);
			}

			return duplicate;
		}

		private object[] GetKeys(IDataObject record)
		{
			var keys = new object[keyIndexes.Length];

			for (int i = 0; i < keyIndexes.Length; i++)
			{
				keys[i] = record.GetValue(keyIndexes[i]);

				if (keys[i] is string && !Distinct.IsCaseSensitive)
				{
					keys[i] = ((string)keys[i]).ToUpper();
				}
			}

			return keys;
		}
	}
}
