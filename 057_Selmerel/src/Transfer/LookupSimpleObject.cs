using Selmerel.Core;

namespace  Selmerel.Transfer
{
    /// <summary>
    /// Manages values received from flow connection and values retrieved from a source.
    /// Set or Get request for any property from the Selmerel side is redirected to the appropriate data object directly
    /// instead of populating the received values in the current data object.
    /// </summary>
    internal class LookupSimpleObject : SlimDataObject
    {
        private readonly int[] ElementMap;

        public LookupSimpleObject(IMetaObject meta, int[] elementMap, object[] values) : base(meta, values)
        {
            ElementMap = elementMap;
        }

        /// <summary>
        /// ElementMap turns a layout index into a position in the backing values array. A negative
        /// entry means the element has no value here and reads as null.
        /// </summary>
        public override object GetValue(int elementIndex)
        {
            var mappedIndex = ElementMap[elementIndex];
            if (mappedIndex < 0)
                return null;

            return _Value[mappedIndex];
        }

        /// <summary>
        /// No negative-index check here, so only mapped elements may be written.
        /// </summary>
        public override void SetValue(int elementIndex, object value)
        {
            _Value[ElementMap[elementIndex]] = value;
        }
    }
}
