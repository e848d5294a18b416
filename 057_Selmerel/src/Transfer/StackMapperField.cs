using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a field in the <see cref="StackMapperLayout"/>
    /// </summary>
    public class StackMapperField : RecordField
    {
        /// <summary>
        /// Stacking settings for this field, kept as plain strings.
        /// </summary>
        public string StackingOption { get; set; }
        public string Category { get; set; } 

        public StackMapperField()
        {
        }
    }
}
