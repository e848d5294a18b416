using System;
using System.Collections.Generic;
using System.Linq;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Checks whether the enum type and given value are same. Basically performs type.Value == value. Returns false if value is not the same underlying
        /// type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool Is<T>(this Enum type, T value)
        {
            try
            {
                return Convert.ToInt64(type) == Convert.ToInt64(value);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Appends value to enum. returns the new value as a result.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T Add<T>(this Enum type, T value)
        {
            try
            {
                return (T)Enum.ToObject(typeof(T), Convert.ToInt64(type) | Convert.ToInt64(value));
            }
            catch (Exception ex)
            {
                throw new ArgumentException(
                    string.Format(Messages.CouldNotAppendValueFromEnumeratedTypeP0.Text,
                        typeof(T).Name), ex);
            }
        }

        /// <summary>
        /// Removes a value from enum and returns the new value as a result.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T Remove<T>(this Enum type, T value)
        {
            try
            {
                return (T)Enum.ToObject(typeof(T), Convert.ToInt64(type) & ~Convert.ToInt64(value));
            }
            catch (Exception ex)
            {
                throw new ArgumentException(
                    string.Format(Messages.CouldNotRemoveValueFromEnumeratedTypeP0.Text,
                        typeof(T).Name), ex);
            }
        }

        /// <summary>
        /// Gets array of values for each flag that is on
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T[] GetOnFlags<T>(this Enum type, T value)
        {
            List<T> enums = new();

            foreach (var item in GetAllValues(type))
            {
                long intValue = Convert.ToInt64(value);
                long flagValue = Convert.ToInt64(item);

                if ((intValue & flagValue) != 0)
                {
                    enums.Add((T)item);
                }
            }

            return [.. enums];
        }

        /// <summary>
        /// Gets whether Flag is on/off.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static bool HasAnyFlags<T>(this T value, T flags) where T : Enum
        {
            return (Convert.ToInt64(value) & Convert.ToInt64(flags)) != 0;
        }

        public static bool HasFlagEx<T>(this T value, T flag) where T : Enum
        {
            return HasAnyFlags(value, flag);
        }

        /// <summary>
        /// Gets the description for the current enum value
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetDescription(this Enum type, object value)
        {
            return EnumProcessor.GetDescription(type.GetType(), value);
        }

        /// <summary>
        /// Gets descriptions of this Enum value
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static string[] GetDescriptions(this Enum type)
        {
            return EnumProcessor.GetDescriptions(type.GetType());
        }

        /// <summary>
        /// Gets all the enclosing values of the current Enumerated type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static object[] GetAllValues(this Enum type)
        {
            return EnumProcessor.GetAllValues(type.GetType()).ToArray();
        }

        /// <summary>
        /// Gets enum value for corresponding description
        /// </summary>
        /// <param name="type"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public static object GetValueForDescription(this Enum type, string description)
        {
            return EnumProcessor.GetValueForDescription(type.GetType(), description);
        }
    }
}
