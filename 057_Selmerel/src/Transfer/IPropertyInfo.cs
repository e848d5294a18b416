/*
 * Describes a named, typed property whose value can be read from or written to a given object,
 * along with its attributes.
 */
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IPropertyInfo
    {
        string Name { get; }

        object GetValue(object obj);

        void SetValue(object obj, object value);

        Type PropertyType { get; }

        IEnumerable<Attribute> GetCustomAttributes();
        ParameterInfoBase ParameterInfo { get; }
    }
}
