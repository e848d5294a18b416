/*
 * Turns a date into the integer given by GetyyyymmddInt. It works either as a detached call on its
 * first argument or on a record, reading value 0 and writing slot 1. A null date is replaced with
 * DateTime.MinValue.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Data.Common;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    internal class DateDimLookupProcessor : SingleProcessorBase, IDetachedProcessor
    {
        #region Constructors

        public DateDimLookupProcessor(DataflowRuntimeContext context, DataflowItemDataDimLookup lookup) : base(lookup.Name)
        {
            Context = context;
        }

        #endregion

        #region Public methods

        public object Process(string name, object[] args)
        {
            // args[0] must be a DateTime or null; otherwise the cast throws.
            var arg = (DateTime?)args[0];
            return arg is null ? DateTime.MinValue.GetyyyymmddInt() : arg.Value.GetyyyymmddInt();
        }

        public override object Process(RecordObject mapped)
        {
            var dt = mapped.GetValue(0);

            int dtInt = dt is null ? DateTime.MinValue.GetyyyymmddInt() : ((DateTime?)dt).Value.GetyyyymmddInt();

            mapped.SetValue(1, dtInt);
            return mapped;
        }

        #endregion
    }
}
