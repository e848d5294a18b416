using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents the direction of an expression parameter
    /// </summary>
    [XmlType(Namespace = "http://datatransfer.example/")]
    public enum ParameterDirection
    {
        /// <summary>
        /// Represents an input parameter.
        /// </summary>
        Input,

        /// <summary>
        /// Represents an output parameter
        /// </summary>
        Output,

        /// <summary>
        /// Represents an global parameter.
        /// Gloabl parameters are available to all the transfers.
        /// </summary>
        Global,

        /// <summary>
        /// Represents a system parameter, set by the product and not offered to the user.
        /// </summary>
        System
    }
}
