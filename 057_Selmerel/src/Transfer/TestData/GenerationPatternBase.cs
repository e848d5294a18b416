using Selmerel.Core;

namespace Selmerel.Transfer.TestData
{
    /// <summary>
    /// Defines generation requirements for a particular type of data.
    /// </summary>
    public abstract class GenerationPatternBase : NamedBase
    {
        /// <summary>
        /// Gets or sets a value, indicating whether this column can contain null values.
        /// </summary>
        public bool AllowNull { get; set; }

        /// <summary>
        /// Gets or sets a value, indicating whether duplicate values are allowed.
        /// </summary>
        public bool Unique { get; set; }

        /// <summary>
        /// Gets or sets the custom description of the generator. in case there is no such description, the
        /// automatically-generated description is used instead.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets the generator type being represented by this instance.
        /// </summary>
        public abstract GenerationPatternType PatternType { get; }
    }
}
