using Selmerel.Core;
using System;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a field of a file layout of PowerBI files.
    /// </summary>
    /// <remarks>
    /// An instance of this class stores layout information of a field in PowerBI files,
    /// such as name, data type and various options affecting some aspects of reading or
    /// writing operations, such as default value, padding, etc. These properties are documented below.
    /// </remarks>
    [Serializable]
    public class PowerBILayoutField : RecordField
    {
        /// <summary>
        /// All constructors only forward to RecordField; the PowerBI field adds no state.
        /// </summary>
        public PowerBILayoutField()
            : base()
        {
        }

        public PowerBILayoutField(PowerBILayoutField other)
            : base(other)
        {
        }

        internal PowerBILayoutField(IMetaElement element)
            : base(element)
        {
        }

        /// <summary>
        /// Turns a field of any other layout kind into a PowerBI field.
        /// </summary>
        public PowerBILayoutField(BaseField source)
            : base(source)
        {
        }
    }
}
