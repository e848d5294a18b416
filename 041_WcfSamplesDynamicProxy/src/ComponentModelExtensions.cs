/*
 * Reads DefaultValueAttribute metadata through TypeDescriptor. ApplyDefaultValues copies every
 * declared default onto an object's properties. GetDefaultValue looks up one property's default
 * from a lambda such as x => x.OpenTimeout, whose member name GetPropertyName extracts.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace WcfSamples.DynamicProxy
{
    public static class ComponentModelExtensions
    {
        /// <summary>
        /// Applies the default values.
        /// </summary>
        /// <param name="self">The self.</param>
        public static void ApplyDefaultValues(this object self)
        {
            // TypeDescriptor.GetProperties(object) sees the runtime type's properties, so defaults
            // declared on a derived class are applied too; properties without the attribute keep
            // their current values.
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(self))
            {
                var attribute = descriptor.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;

                if (attribute != null)
                {
                    descriptor.SetValue(self, attribute.Value);
                }
            }
        }

        private static string GetPropertyName<T, TReturn>(this T obj,
            Expression<Func<T, TReturn>> expression) where T : class
        {
            // The cast needs the lambda body to be a plain member access. A body wrapped in a
            // conversion, as when TReturn differs from the property type, throws
            // InvalidCastException.
            var me = (MemberExpression)expression.Body;
            return me.Member.Name;
        }
        
        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TReturn"></typeparam>
        /// <param name="obj">The obj.</param>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public static object GetDefaultValue<T,TReturn>(this T obj, 
            Expression<Func<T, TReturn>> expression) where T:class
        {
            string propName = obj.GetPropertyName(expression);

            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(obj)[propName];
            if (descriptor == null)
                return null;

            DefaultValueAttribute attribute =
                (DefaultValueAttribute)descriptor.Attributes[typeof(DefaultValueAttribute)];


            // Null when the property has no default, so a caller comparing a value against this
            // with Equals gets false.
            return attribute == null ? null : attribute.Value;
        }
    }
}
