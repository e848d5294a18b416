/*
 * Maps a single incoming value to a configured output value through a list of code pairs. On
 * initialization, each pair's incoming value is uppercased unless the mapping is case-sensitive,
 * and the list's hash is built. Lookups therefore compare against the same normalization that is
 * applied to the source value. The record-based Process returns the mapped value directly when it
 * is found. Otherwise it wraps the unmapped-value result in a one-field outbound record.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class CodeLookupProcessor : LookupProcessorBase, IDetachedProcessor
    {
        public CodeLookupProcessor(DataflowRuntimeContext context, DataflowItemDataCodeLookupMap tranfsormation) : base(context, tranfsormation)
        {
        }

        protected DataflowItemDataCodeLookupMap Transformation
        {
            get { return (DataflowItemDataCodeLookupMap)base.Transformation; }
            set { base.Transformation = value; }
        }

        /// <summary>
        /// Detached call: looks up args[0], uppercased when case is ignored, and returns the mapped value, or
        /// null when args[0] is null. The record built here is filled but not used further.
        /// </summary>
        public object Process(string name, object[] args)
        {
            if (args[0] == null)
                return null;
            var record = Context.GetFromCacheOrCreate(Transformation.InboundMeta) ?? new RecordObject(Transformation.InboundMeta, Context);
            record.SetValue(0, args[0]);
            bool notFound;
            var key = Transformation.IsCaseSensitive ? args[0] : args[0].ToString().ToUpper();
            var result = Transformation.LookupList.GetOurValue(key, out notFound);

            return result;
        }

        public override object Process(RecordObject mapped)
        {
            object source;

            var sourceValue = source = GetSourceValue(mapped);

            if (sourceValue == null)
                return null;

            // Example: with case ignored, a source of "ab" becomes "AB" and matches an entry
            // stored as "AB" in OnInitialize. The case-sensitive branch still converts the value
            // to a string.
            sourceValue = Transformation.IsCaseSensitive ? sourceValue.ToString() : sourceValue.ToString().ToUpper();

            object result;
            bool found;
            result = Transformation.LookupList.GetOurValue(sourceValue, out found);

            // A null result still counts as a hit when found is set, so a pair mapped to null does
            // not fall through to unmapped handling.
            if (result != null || found)
                return result;
            // handled unmapped values where lookup is not found
            var record = new SlimDataObject(Transformation.OutboundMeta);
            // The original, unnormalized source text is passed here, not the uppercased key.
            result = HandleUnmappedValue(new object[]{ source.ToString() }, record);
            record.SetValue(0, result);

            return record;
        }

        protected object GetSourceValue(RecordObject mapped)
        {
            if (mapped == null) return null;

            return mapped.GetValue(0);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            foreach (var lookup in Transformation.LookupList)
            {
                lookup.ConvertedIncomingValue = Transformation.IsCaseSensitive ? lookup.IncomingValue : lookup.IncomingValue.ToUpper();
                lookup.ConvertedOurValue = lookup.OurValue;
            }
            Transformation.LookupList.BuildHash(false);
        }
    }
}
