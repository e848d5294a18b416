namespace Selmerel.Core
{
    using System;

    /// <summary>
    /// Allows a default value to be specified.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
    public class EnumDefaultValue : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EnumDefaultValue"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        public EnumDefaultValue(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>The default value.</value>
        public object DefaultValue { get; }
    }
}
