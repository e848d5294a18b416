using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Selmerel.Core
{
    /// <summary>
    /// Reflection helpers that turn enumeration values into names, descriptions and XML names, and
    /// back again. Nearly every entry point rejects non-enum types with a CPException.
    /// </summary>
    public static class EnumProcessor
    {
        /// <summary>
        ///     Get all the item descriptions for an enum
        /// </summary>
        public static string[] GetDescriptions(Type enumType)
        {
            CheckForEnum(enumType);
            return GetAllValues(enumType).Select(item => GetDescription(enumType, item)).ToArray();
        }

        /// <summary>
        ///     Get the description of the item.
        /// </summary>
        private static string GetDescription(FieldInfo fieldInfo)
        {
            // Only the first EnumDescriptionAttribute is used; the loop returns on its first pass.
            foreach (EnumDescriptionAttribute attr in fieldInfo.GetCustomAttributes(false).OfType<EnumDescriptionAttribute>().Select(attribute => attribute))
            {
                return attr.Description;
            }

            // Without an attribute, the description is built from the camel-case field name.
            return BuildDescription(fieldInfo.Name);
        }

        /// <summary>
        ///     Build a description from an enum name using the camelcase
        /// </summary>
        private static string BuildDescription(string name)
        {
            return Common.BuildDescriptionFromCamelCase(name, true);
        }

        /// <summary>
        ///     Get the values for the named items in the enum
        /// </summary>
        private static IEnumerable<FieldInfo> GetFieldInfos(Type enumType)
        {
            return enumType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.SetField);
        }

        /// <summary>
        ///     Validate the enum type from all the other methods in this utility.
        /// </summary>
        private static void CheckForEnum(Type enumType)
        {
            if (!enumType.IsEnum)
            {
                // The message is formatted with the short type name, not the full name.
                throw new CPException(string.Format(Messages.EnumProcessorCanOnlyProcessEnumTypes_P0IsNotAnEnumType.Text, enumType.Name));
            }
        }

        /// <summary>
        /// Gets an enum item's names.
        /// </summary>
        /// <param name="enumType">The type of enum.</param>
        public static string[] GetNames(Type enumType)
        {
            return Enum.GetNames(enumType);
        }

        /// <summary>
        /// Gets the name of the item from the provided value.
        /// </summary>
        public static string GetName(Type enumType, object value)
        {
            CheckForEnum(enumType);
            return Enum.GetName(enumType, value);
        }

        public static string GetName<T>(this T value)
            where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(Messages.TMustBeAnEnumeratedType.Text);
            }

            return GetName(typeof(T), value);
        }

        /// <summary>
        /// Parse the provided string value into an enum of the specified type
        /// </summary>
        /// <param name="enumType"></param>
        /// <param name="value"></param>
        public static object Parse(Type enumType, string value)
        {
            CheckForEnum(enumType);
            return Enum.Parse(enumType, value);
        }

        public static T ParseOrDefault<T>(this string value, T defaultValue = default) where T : struct
        {
            CheckForEnum(typeof(T));
            if (string.IsNullOrWhiteSpace(value))
            {
                return defaultValue;
            }

            return TryParse<T>(value, out var parsedValue) ? parsedValue : defaultValue;
        }

        public static bool TryParse<T>(string value, out T result) where T : struct
        {
            CheckForEnum(typeof(T));
            return Enum.TryParse(value, out result);
        }

        public static string GetDescription<T>(this T value) where T : Enum
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(Messages.TMustBeAnEnumeratedType.Text);
            }

            return GetDescription(typeof(T), value);
        }

        public static string GetDescriptionAttribute<T>(this T value) where T : Enum, IComparable
        {
            // The zero value, or whatever value equals default, always yields an empty string,
            // even when that member has a description.
            if (EqualityComparer<T>.Default.Equals(value, default(T)))
                return string.Empty;

            object[] attributes = typeof(T).GetField(value.ToString()).GetCustomAttributes(false);

            // A member with no attributes falls back to its name. A member whose first attribute
            // is not a DescriptionAttribute yields null.
            if (attributes.Length == 0)
                return value.ToString();

            return (attributes[0] as DescriptionAttribute)?.Description;
        }

        /// <summary>
        /// Gets the description of the item from the provided value.
        /// </summary>
        public static string GetDescription(Type enumType, object value)
        {
            CheckForEnum(enumType);

            // Localized text from Enums takes priority over attributes; a null localized text
            // falls through to the attribute or name lookup.
            if (Enums.TryGetDescForValue(enumType, value, out var enumDesc) && enumDesc != null)
            {
                return enumDesc;
            }

            // Otherwise get the item name
            string name = Enum.GetName(enumType, value);

            // Check if name is null if so return empty string
            if (name == null)
            {
                return string.Empty;
            }

            // Get the FieldInfo using the item name
            FieldInfo item = enumType.GetField(name);

            // return the value for Description
            return GetDescription(item);
        }

        /// <summary>
        /// Gets a localized enum object from the provided value.
        /// </summary>
        private static LocalizedEnum GetLocalizedEnum(Type enumType, object value)
        {
            Enums.TryGetDescForValue(enumType, value, out var enumDesc);

            return new LocalizedEnum(Enum.GetName(enumType, value), enumDesc);
        }

        /// <summary>
        /// Gets an xml enum's value.
        /// </summary>
        public static string GetXmlEnum<T>(this T value)
            where T : Enum
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(Messages.TMustBeAnEnumeratedType.Text);
            }

            return GetXmlEnum(typeof(T), value);
        }

        /// <summary>
        /// Gets an xml enum's value.
        /// </summary>
        public static string GetXmlEnum(Type enumType, object value)
        {
            CheckForEnum(enumType);
            string name = Enum.GetName(enumType, value);
            foreach (XmlEnumAttribute attr in enumType.GetField(name).GetCustomAttributes(false).OfType<XmlEnumAttribute>().Select(attribute => attribute))
            {
                // A null name on XmlEnumAttribute falls back to the member name, as XML
                // serialization does.
                return attr.Name ?? name;
            }

            return name;
        }

        /// <summary>
        /// Gets the enum item for the specified description.
        /// </summary>
        public static object GetValueForDescription(Type enumType, string description)
        {
            CheckForEnum(enumType);
            foreach (FieldInfo fieldInfo in GetFieldInfos(enumType))
            {
                // The full list of localized values is rebuilt for every field, so the cost grows
                // with the square of the member count.
                LocalizedEnum item =
                    GetAllValues(enumType)
                        .Select(item => GetLocalizedEnum(enumType, item))
                        .FirstOrDefault(o => (o.LocalizedName == description) && o.OrignalName == fieldInfo.Name);

                // Matches either the attribute/camel-case description or the localized name for
                // this same field; the first matching field wins.
                if (description == GetDescription(fieldInfo) || item != null)
                {
                    // Returns the underlying numeric constant, not a boxed enum value.
                    return fieldInfo.GetRawConstantValue();
                }
            }

            throw new CPException(
            string.Format(
                Messages.EnumP0DoesNotHaveAnyItemWithDescriptionMatchingP1.Text, enumType.Name, description));
        }

        /// <summary>
        /// Gets all items name for the given filter.
        /// </summary>
        public static IEnumerable<string> GetNamesWithFilter<T>(T filter) where T : Enum
        {
            return GetNamesWithFilter(typeof(T), filter);
        }

        public static IEnumerable<string> GetNames<T>(IEnumerable<T> items) where T : Enum
        {
            return items.Select(item => GetName(typeof(T), item));
        }

        /// <summary>
        /// Gets all items name for the given filter.
        /// </summary>
        public static IEnumerable<string> GetNamesWithFilter(Type enumType, Enum filter)
        {
            CheckForEnum(enumType);
            List<string> output = new List<string>();
            // The filter must fit in int; larger flag values make ChangeType throw.
            int filterValue = (int)Convert.ChangeType(filter, typeof(int));
            var itemValues = GetAllValues(enumType);

            foreach (object itemValue in itemValues)
            {
                // This unboxing cast only succeeds for enums backed by int; other underlying types
                // throw InvalidCastException.
                int itemIntValue = (int)(itemValue);
                // Keeps members whose bits are all set in the filter and skips the zero member.
                // For example, a filter of 5 keeps members 1, 4 and 5 but not 2.
                if ((itemIntValue & filterValue) == itemIntValue && itemIntValue != 0)
                {
                    string itemDesc = GetDescription(enumType, itemValue);
                    output.Add(itemDesc);
                }
            }

            return output;
        }

        /// <summary>
        /// An enumerable containing all of the values for the specified enum type.
        /// </summary>
        public static IEnumerable<object> GetAllValues(Type enumType)
        {
            CheckForEnum(enumType);

            // Parsing each name means aliases that share a value map to the same value, so their
            // descriptions repeat.
            return GetNames(enumType).Select(t => Parse(enumType, t)).ToList();
        }

        /// <summary>
        /// Gets all items descriptions for the given enum type.
        /// </summary>
        public static string[] GetDescriptions(Type enumType, bool excludeDisabled)
        {
            CheckForEnum(enumType);
            return GetNames(enumType, excludeDisabled).Select(t => Parse(enumType, t)).ToList().Select(item => GetDescription(enumType, item)).ToArray();
        }

        /// <summary>
        /// Strips the disabled items out of the provide names array.
        /// </summary>
        private static string[] GetNames(Type enumType, bool excludeDisabled)
        {
            string[] names = Enum.GetNames(enumType);
            List<string> output = new List<string>(names.Length);
            foreach (string name in names)
            {
                EnumDisabledAttribute enumDisabled = enumType.GetField(name).GetCustomAttribute<EnumDisabledAttribute>();

                // A name is dropped only when excludeDisabled is set and the attribute says
                // disabled; names with no attribute are always kept.
                if (enumDisabled?.IsDisabled != true || !excludeDisabled)
                {
                    output.Add(name);
                }
            }

            return output.ToArray();
        }

        /// <summary>
        /// Gets a value from the specified field if the description matches
        /// else default value is returned
        /// </summary>
        private static T GetValueFromField<T>(FieldInfo field, string description) where T : Enum
        {

            if (Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute attribute)
            {
                if (attribute.Description == description)
                {
                    return (T)field.GetValue(null);
                }
            }
            else
            {
                // Without a DescriptionAttribute, the check is whether the lowercased field name
                // appears inside the description text. This is case-sensitive on the description
                // side.
                if (description.Contains(field.Name.ToLower()))
                {
                    return (T)field.GetValue(null);
                }
            }

            return default;
        }

        /// <summary>
        /// Returns the enum type value of the specified description
        /// This is similar to function GetValueForDescription
        /// Sequence of checks are check the field for description
        /// if no description is found then the field name in the description
        /// if not found then the default.
        /// </summary>
        public static T GetValueFromDescription<T>(string description) where T : Enum
        {
            // typeof(T).GetFields() also returns the instance value__ field; GetValueFromField is
            // called on it as well.
            foreach (var field in typeof(T).GetFields())
            {

                // A match on the default (zero) member is indistinguishable from no match, so it
                // can never be returned as a hit.
                if (GetValueFromField<T>(field, description) is var value && value?.Equals(default(T)) == false)
                {
                    return value;
                }
            }

            return default;
        }
    }
}
