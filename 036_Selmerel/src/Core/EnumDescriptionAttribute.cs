using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Ability to describe an item in an Enum.  This will be used using the Human* classes to provide friendlier names to enum items.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        /// <summary>
        /// Initializes an instance of <see cref="EnumDescriptionAttribute"/>
        /// </summary>
        /// <param name="description">Description of the Item</param>
        public EnumDescriptionAttribute(string description)
        {
            // Read by EnumProcessor before falling back to the camel-case name; localized text
            // from Enums still takes priority.
            Description = description;
        }

        /// <summary>
        /// Takes the Description of the Item being tagged.
        /// </summary>
        public string Description { get; }
    }
}
