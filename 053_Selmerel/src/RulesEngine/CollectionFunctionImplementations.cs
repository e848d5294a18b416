/*
 * Implements collection functions that aggregate items fed to them one at a time. Callers pass
 * each item through NextItem, with values[0] as the item value and values[1] as a boxed bool
 * condition. NextItem forwards to ProcessNextItem unless StopLoop has been set. Value then reads
 * the accumulated _Value converted to ReturnDataType; DistinctCount instead reports its number of
 * keys.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;

namespace Selmerel.RulesEngine
{
    public abstract class CollectionFunctionBase : ICollectionFunction
    {
        public abstract void ProcessNextItem(int index, object[] values);

        /// <summary>
        /// Once a subclass sets this to true, NextItem ignores all further items; only derived
        /// classes can set it.
        /// </summary>
        public bool StopLoop { get; protected set; }

        public void NextItem(int index, object[] values)
        {
            if (StopLoop)
                return;
            ProcessNextItem(index, values);
        }

        public virtual object Value
        {
            get
            {
                // Null is returned unchanged because Convert.ChangeType cannot turn null into a
                // value type. Otherwise the value is converted, so CountIf's int 3 comes back as
                // long 3.
                if (ReturnDataType != null)
                {
                    if (_Value != null)
                        return Convert.ChangeType(_Value, ReturnDataType);
                    else
                        return null;
                }
                else
                    return _Value;
            }
        }

        protected object _Value;
        protected Type ReturnDataType;
    }

    public class SumIfDouble : CollectionFunctionBase
	{
        public SumIfDouble()
        {
            ReturnDataType = typeof(double);
        }

        public override void ProcessNextItem(int index, object[] values)
        {
            // values[1] must be a boxed bool, and a null condition throws NullReferenceException.
            // Items with a false condition or a null value are skipped.
            var aggregate = (bool) values[1];
            if (!aggregate || values[0] == null)
                return;


            // The sum is set to 0 only when the first qualifying item arrives, so with no
            // qualifying items Value stays null rather than 0.
            _Value = _Value ?? 0d;
            if (_Value != null)
                _Value = ((double)_Value) + (double) values[0];
            else
                _Value = values[0];
        }
    }

    public class SumIfLong : CollectionFunctionBase
    {
        public SumIfLong()
        {
            ReturnDataType = typeof(long);
        }

        public override void ProcessNextItem(int index, object[] values)
        {
            var aggregate = (bool)values[1];
            if (!aggregate || values[0] == null)
                return;


            _Value = _Value ?? 0L;
            // Unboxing demands the exact type: values[0] must hold a boxed long, and a boxed int
            // throws InvalidCastException. Items of 2L and 5L sum to 7L.
            _Value = ((long)_Value) + (long)values[0];
        }
    }

    public class SumIfDecimal : CollectionFunctionBase
    {
        public SumIfDecimal()
        {
            ReturnDataType = typeof(decimal);
        }

        public override void ProcessNextItem(int index, object[] values)
        {
            var aggregate = (bool)values[1];
            if (!aggregate || values[0] == null)
                return;


            _Value = _Value ?? decimal.Zero;
            // As with the long version, values[0] must already be a boxed decimal.
            _Value = ((decimal) _Value) + (decimal) values[0];
        }
    }

	public class CountIf : CollectionFunctionBase
	{
		public CountIf()
		{
			// Starts at 0, so a count with no matching items reports 0 rather than null. Value
			// converts the int tally to long.
			_Value = 0;
			ReturnDataType = typeof(long);
		}

		public override void ProcessNextItem(int index, object[] values)
		{
			// Unlike the SumIf functions, an item with a null value is still counted when its
			// condition is true.
			bool aggregate = (bool)values[1];
			if (aggregate)
				_Value = ((int) _Value) + 1;
		}
	}

	public class DistinctCount : CollectionFunctionBase
	{
		/// <summary>
		/// Stands in for a null item value, since Dictionary rejects null keys; all null items
		/// therefore share one key.
		/// </summary>
		private const string NullString = "#____null____#";
		private readonly Dictionary<object, int> Counts = new Dictionary<object, int>();

		public DistinctCount()
		{
			_Value = 0;
			ReturnDataType = typeof(long);
		}

		public override object Value
		{
			// Returns the number of distinct keys directly as an int, bypassing both _Value and
			// the conversion to ReturnDataType.
			get { return Counts.Count; }
		}

		public override void ProcessNextItem(int index, object[] values)
		{
			var mappingValue = values[0] ?? NullString;

			int count;
			if (Counts.TryGetValue(mappingValue, out count))
				Counts[mappingValue] = count + 1;
			Counts[mappingValue] = 1;
		}
	}
}
