using System;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Marks a property of a REST item whose value is kept when the item's fields are serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class FieldSerializationAttribute : Attribute
    {
    }
}
