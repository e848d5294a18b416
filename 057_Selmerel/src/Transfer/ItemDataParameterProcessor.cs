/*
 * Shared reflection helpers for walking the parameterizable properties of an item. GetProperties
 * yields filtered public instance properties paired with their ParameterizeAttribute.
 * GetPropertyInfo maps a metadata element back to its property, and IsInplaceParameter picks the
 * properties whose values can be rewritten in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class ItemDataParameterProcessor
    {
        protected readonly IHasResolvableParameters ItemData;

        public ItemDataParameterProcessor(IHasResolvableParameters itemData)
        {
            ItemData = itemData;
        }

        protected bool IsInplaceParameter(object targetObject, PropertyInfo prop)
        {
            // The result is true only for a string or FilePath property that has both a public
            // getter and a public setter and lacks ParameterResolutionIgnoreAttribute.
            if ((prop.PropertyType == typeof(string) || prop.PropertyType == typeof(Selmerel.Core.FilePath)) &&
                prop.GetCustomAttribute(typeof(ParameterResolutionIgnoreAttribute)) == null &&
                prop.GetGetMethod() != null && prop.GetSetMethod() != null)
            {
                return true;
            }

            return false;
        }

        protected PropertyInfo GetPropertyInfo(object targetObject, Selmerel.Core.MetaElement element)
        {
            // Prefers the PropertyInfo that ActionParameterProcessor stores in Tag. Without one,
            // it looks the element name up on the target's runtime type, which gives null when no
            // such public property exists.
            var prop = (PropertyInfo)element.Tag;
            if (prop == null)
            {
                prop = targetObject.GetType().GetProperty(element.Name);
            }

            return prop;
        }

        protected IEnumerable<(PropertyInfo prop, ParameterizeAttribute attr)> GetProperties(Func<PropertyInfo, bool> filter, bool singleValueOnly = false)
        {
            foreach (PropertyInfo prop in ItemData.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(filter))
            {
                // attr is null for any property the filter admits that lacks the attribute. With
                // singleValueOnly false every filtered property is yielded; with true, only
                // single-value types are.
                ParameterizeAttribute attr = (ParameterizeAttribute)prop.GetCustomAttributes(typeof(ParameterizeAttribute)).FirstOrDefault();
                if (prop.PropertyType.IsSingleValue() || !singleValueOnly)
                {
                    yield return (prop, attr);
                }
            }
        }
    }
}
