using System;

namespace Selmerel.Transfer.Workflow
{
    /// <summary>
    /// Marks a parameter property with the checks its value must pass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ValidationAttribute : Attribute
    {
        public ValidationAttribute(ValidationFlags flags)
        {
            Flags = flags;
        }

        public ValidationFlags Flags { get; }
    }
}
