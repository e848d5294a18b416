using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.TestData
{
    /// <summary>
    /// Defines the rules for generating data in a specific column.
    /// </summary>
    public class TdColumn : NamedBase
    {
        /// <summary>
        /// Gets or sets the generation pattern of a column.
        /// </summary>
        public GenerationPatternBase Pattern { get; set; }

        /// <summary>
        /// Gets or sets the column this generator works on.
        /// </summary>
        [XmlIgnore]
        public IColumn Column { get; set; }
    }
}
