using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using PerCederberg.Grammatica.Runtime;

namespace Selmerel.RulesEngine
{
    /// <summary>
    /// Maps between .NET types, engine DataType values and their normalized runtime forms.
    /// </summary>
    public static class Common
    {
        #region Private Static readonly Variables

        /// <summary>
        /// Collection of valid .NET types that are encompassed in
        /// an element.
        /// </summary>
        private static readonly Dictionary<Type, Type> _ValidElementTypes =
            new()
            {
                { typeof(byte), typeof(long) },
                { typeof(short), typeof(long) },
                { typeof(int), typeof(long) },
                { typeof(long), typeof(long) },
                { typeof(char), typeof(long) },
                { typeof(sbyte), typeof(long) },
                { typeof(ushort), typeof(long) },
                { typeof(uint), typeof(long) },
                { typeof(ulong), typeof(long) },
                { typeof(float), typeof(double) },
                { typeof(double), typeof(double) },
                { typeof(decimal), typeof(decimal) },
                { typeof(bool), typeof(bool) },
                { typeof(string), typeof(string) },
                { typeof(DateTime), typeof(DateTime) },
                { typeof(TimeSpan), typeof(TimeSpan) },
                { typeof(Guid), typeof(Guid) },
                { typeof(DateTimeOffset), typeof(DateTimeOffset) },
                { typeof(byte[]), typeof(byte[]) }
            };

        /// <summary>
        /// Collection of valid data types that are encompassed in
        /// an element.
        /// </summary>
        private static readonly List<DataType> _ValidDataTypes =
            new()
            {
                DataType.Integer,
                DataType.Real,
                DataType.Real,
                DataType.Integer,
                DataType.Integer,
                DataType.Integer,
                DataType.Integer,
                DataType.Integer,
                DataType.Real,
                DataType.Boolean,
                DataType.Any,
                DataType.String,
                DataType.Date,
                DataType.TimeSpan,
                DataType.String,
                DataType.Guid,
                DataType.String,
                DataType.DateTimeWithOffset,
                DataType.Binary,
                DataType.Decimal,
                DataType.Integer,
                DataType.Real,
                DataType.Date
            };

        /// <summary>
        /// Localized string for returning error message when a certain data type
        /// cannot be mapped to a .NET System type.
        /// </summary>
        private static readonly string TypeCannotBeMapped =
            Localizable.Messages.TypeP0CannotBeMapped.Text;

        #endregion

        #region Valid Element Type

        /// <summary>
        /// Determine if a system type is a valid element type.
        /// </summary>
        /// <param name="type">The system type being tested.</param>
        /// <returns>True if the system type is a valid property element type.  False otherwise.</returns>
        public static bool IsValidElementType(Type type)
        {
            // Exact type match only: nullable and derived types are not valid element types.
            return _ValidElementTypes.ContainsKey(type);
        }

        /// <summary>
        /// Determine if a data type is a valid element data type.
        /// </summary>
        public static bool IsValidElementDataType(DataType dataType)
        {
            // The DataType list and the system-type table are kept by hand.
            return _ValidDataTypes.Contains(dataType);
        }

        /// <summary>
        /// Get the normalized type for a non-normalized type.
        /// </summary>
        /// <param name="type">Non-normalized type.</param>
        /// <returns>Normalized type.</returns>
        public static Type GetNormalizedType(Type type)
        {
            // Narrower integers and char widen to long, and float widens to double; for example
            // typeof(int) gives typeof(long).
            if (_ValidElementTypes.TryGetValue(type, out var normType) && normType != null)
            {
                return normType;
            }

            // Types missing from the table come back unchanged instead of raising an error.
            return type;
        }

        #endregion

        #region Convert

        /// <summary>
        /// Converts the specified value to the target element data type.
        /// </summary>
        /// <param name="val">The value to convert.</param>
        /// <param name="newType">The target element data type.</param>
        /// <returns>The converted value.</returns>
        public static object Convert(object val, DataType newType)
        {
            // For DataType.Any this is null, and ChangeType with a null type throws
            // ArgumentNullException.
            var otType = GetSystemType(newType);

            // Uses the current culture for strings and throws on a value that cannot be converted
            // or would overflow, for example 1e30 to long.
            return System.Convert.ChangeType(val, otType);
        }

        #endregion

        #region GetSystemType

        /// <summary>
        /// Gets the system type to which a data type is mapped.
        /// </summary>
        /// <param name="type">The <see cref="DataType"/> to get the system type for.</param>
        /// <returns>The system type to which the specified <see cref="DataType" /> is mapped.</returns>
        public static Type GetSystemType(DataType type)
        {
            switch (type)
            {
                case DataType.Integer:
                    return typeof(long);
                case DataType.Real:
                    return typeof(double);
                case DataType.Decimal:
                    return typeof(decimal);
                case DataType.String:
                    return typeof(string);
                case DataType.Boolean:
                    return typeof(bool);
                case DataType.Date:
                case DataType.TimeStamp:
                // Time has no dedicated type and is carried as a DateTime.
                case DataType.Time:
                    return typeof(DateTime);
                case DataType.TimeSpan:
                    return typeof(TimeSpan);
                case DataType.DateTimeWithOffset:
                    return typeof(DateTimeOffset);
                case DataType.Any:
                // An untyped null constant has no system type either.
                case DataType.Null:
                    // Object has no fixed system type, so callers must handle null.
                    return null;
                case DataType.Binary:
                case DataType.ByteArray:
                    return typeof(byte[]);
                case DataType.Guid:
                    return typeof(Guid);
                default:
                    // Unlisted values end up here.
                    throw new LangException(string.Format(TypeCannotBeMapped,
                        AeExpression.GetTypeName(type)));
            }
        }

        #endregion
    }
}
