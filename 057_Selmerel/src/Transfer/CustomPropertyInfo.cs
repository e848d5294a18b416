/*
 * Wraps a reflection PropertyInfo behind IPropertyInfo, forwarding its name, type, accessors and
 * attributes, and reads or writes values by invoking the property's getter or setter directly.
 */
using System.Reflection;

namespace Selmerel.Transfer
{
    public class CustomPropertyInfo : IPropertyInfo
    {
        private readonly PropertyInfo _propertyInfo;

        public CustomPropertyInfo(PropertyInfo propertyInfo)
        {
            _propertyInfo = propertyInfo;
        }

        /// <summary>
        /// With no getter this returns null without invoking anything; SetValue likewise does
        /// nothing when the property has no setter.
        /// </summary>
        public object GetValue(object obj)
        {
            return _propertyInfo.GetMethod?.Invoke(obj, []);
        }

        public void SetValue(object obj, object value)
        {
            _propertyInfo.SetMethod?.Invoke(obj, [value]);
        }

        public string Name => _propertyInfo.Name;

        public IEnumerable<Attribute> GetCustomAttributes()
        {
            return _propertyInfo.GetCustomAttributes<Attribute>();
        }

        public ParameterInfoBase ParameterInfo { get; set; }
        public Type PropertyType => _propertyInfo.PropertyType;
        public MethodInfo SetMethod => _propertyInfo.SetMethod;
        public MethodInfo GetMethod => _propertyInfo.GetMethod;
    }
}
