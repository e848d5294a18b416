using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	internal class SequenceGeneratorDataObject : SlimDataObject
	{
		private readonly ISequenceGenerator Generator;
		private bool _GeneratedForCurVal;
		private long? _Sequence;

		public SequenceGeneratorDataObject(MetaObject sequenceMeta, ISequenceGenerator generator) : base(sequenceMeta)
		{
			Generator = generator;
		}

		/// <summary>
		/// Element 0 advances the sequence and element 1 reads the current value. If element 1 is
		/// read first on a fresh object, the value it fetches also stands for the next element 0
		/// read, so that read does not advance again.
		/// </summary>
		public override object GetValue(int elementIndex)
		{
			if (_Sequence == null)
			{
				// Generate a new sequence value, if it has not been.
				_Sequence = Generator.Next();
				_GeneratedForCurVal = elementIndex == 1; // Refreshed by Generator.Next().
			}
			else if (elementIndex == 0)
			{
				if (_GeneratedForCurVal)
				{
					// Don't bother, refreshed by Generator.Next().
					_GeneratedForCurVal = false;
				}
				else
				{
					_Sequence = Generator.Next();
				}
			}

			return _Sequence.Value;
		}
	}
}
