using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Tag an Enum field as being disabled.  This is a way to deprecate enums without altering history.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDisabledAttribute : Attribute
    {
        /// <summary>
        /// Initializes an instance of <see cref="EnumDisabledAttribute"/>
        /// </summary>
        /// <param name="isDisabled">Sets whether this Enum item is disabled.  If disabled they won't display using <see cref="EnumProcessor.GetDescriptions(Type,bool)"/></param>
        public EnumDisabledAttribute(bool isDisabled)
        {
            // Passing false behaves the same as having no attribute: the item stays visible.
            IsDisabled = isDisabled;
        }

        /// <summary>
        /// Takes whether the Enum item is disabled.
        /// </summary>
        public bool IsDisabled { get; }
    }
}
