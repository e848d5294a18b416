using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// A meta element that also records whether the parameter is used for input, output or both.
    /// </summary>
    public class ParameterMetaElement : MetaElement
    {
        public ParameterMetaElement(string name, DataType dataType)
            : base(name, dataType)
        { }

        /// <summary>
        /// Gets or sets the direction of the parameter: is it an input, output or input/output parameter
        /// </summary>
        public ParameterDirection Direction { get; set; }
    }
}
