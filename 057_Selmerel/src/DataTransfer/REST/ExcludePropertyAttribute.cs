using System;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Marks a property of a REST step that is kept out of the properties the step exposes, such
    /// as a secret.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ExcludePropertyAttribute : Attribute
    {
    }
}
