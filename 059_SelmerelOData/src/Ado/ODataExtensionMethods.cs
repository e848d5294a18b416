/*
 * Converts between the rules engine's data types, storage types and operators and the
 * Microsoft.OData EDM primitive kinds, type references and operator kinds. Kind-to-type lookups go
 * through a lazily built cache of EdmCoreModel primitive types, which every GetTypeReference
 * overload ends in or bypasses with EdmCoreModel facet builders. The column-aware overload first
 * refines integer width from the storage type, then adds length, precision and scale facets. The
 * mappings lose detail: Int16, Int32 and Int64 all come back as Integer, and Is/IsNot fold into
 * Equal/NotEqual, so a round trip need not return the starting value. Unmapped values throw
 * ODataException or ODataProviderException with a localized message.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;

using static Selmerel.Localization.Localizable;

namespace Selmerel.OData.Ado;

internal static class ODataExtensionMethods
{
    /// <summary>
    /// Guards the one-time build of the primitive type cache.
    /// </summary>
    private static readonly object _Locker = new object();

    /// <summary>
    /// Cache from primitive kind to its EdmCoreModel type. It stays null until the first read of
    /// PrimitiveTypes.
    /// </summary>
    private static Dictionary<EdmPrimitiveTypeKind, IEdmPrimitiveType> _PrimitiveTypes;

    private static Dictionary<EdmPrimitiveTypeKind, IEdmPrimitiveType> PrimitiveTypes
    {
        get
        {
            // Once the cache is built, reads skip the lock. Threads that pass this check together
            // each rebuild an identical dictionary inside the lock, and the later assignment
            // replaces the earlier one.
            if (_PrimitiveTypes != null)
            {
                return _PrimitiveTypes;
            }

            lock (_Locker)
            {
                var dict = new Dictionary<EdmPrimitiveTypeKind, IEdmPrimitiveType>();

                // Every enum value is tried, and kinds with no matching primitive in EdmCoreModel
                // are left out by the null check. For those kinds GetTypeReference throws rather
                // than returning a reference.
                foreach (EdmPrimitiveTypeKind primitiveTypeKind in Enum.GetValues(typeof(EdmPrimitiveTypeKind)).Cast<EdmPrimitiveTypeKind>())
                {
                    var primitiveType = EdmCoreModel.Instance.SchemaElements.OfType<IEdmPrimitiveType>().Where(primitiveType => primitiveType.PrimitiveKind == primitiveTypeKind).FirstOrDefault();

                    if (primitiveType != null)
                    {
                        dict[primitiveTypeKind] = primitiveType;
                    }
                }

                // The dictionary is assigned only after it is fully filled, so lock-free readers
                // never see a partial map.
                return _PrimitiveTypes = dict;
            }
        }
    }

    /// <summary>
    /// Binary and Blob both map to Binary, and Any maps to None. Unknown and any other unlisted
    /// value reach the default case and throw.
    /// </summary>
    public static EdmPrimitiveTypeKind GetEdmTypeKind(this DataType dataType)
    {
        switch (dataType)
        {
            case DataType.Integer:
                return EdmPrimitiveTypeKind.Int32;
            case DataType.Real:
                return EdmPrimitiveTypeKind.Double;
            case DataType.Decimal:
                return EdmPrimitiveTypeKind.Decimal;
            case DataType.Date:
                return EdmPrimitiveTypeKind.Date;
            case DataType.TimeSpan:
                return EdmPrimitiveTypeKind.Duration;
            case DataType.Boolean:
                return EdmPrimitiveTypeKind.Boolean;
            case DataType.String:
                return EdmPrimitiveTypeKind.String;
            case DataType.Binary:
                return EdmPrimitiveTypeKind.Binary;
            case DataType.Blob:
                return EdmPrimitiveTypeKind.Binary;
            case DataType.Guid:
                return EdmPrimitiveTypeKind.Guid;
            case DataType.DateTimeWithOffset:
                return EdmPrimitiveTypeKind.DateTimeOffset;
            case DataType.Any:
                return EdmPrimitiveTypeKind.None;
            default:
                throw new ODataException(string.Format(Messages.InvalidDataTypeP0.Text, dataType));
        }
    }

    /// <summary>
    /// The storage type only refines integer width. For example, DataType.Integer with
    /// CoreDbType.Int64 gives Int64. Every other storage type falls back to the DataType mapping.
    /// </summary>
    public static EdmPrimitiveTypeKind GetEdmTypeKind(this DataType dataType, CoreDbType coreDbType)
    {
        // Only coreDbType is inspected here. For example, DataType.String with CoreDbType.Int64
        // also yields Int64, and only non-integer storage types reach the DataType switch.
        switch (coreDbType)
        {
            case CoreDbType.Int16:
                return EdmPrimitiveTypeKind.Int16;
            case CoreDbType.Int32:
                return EdmPrimitiveTypeKind.Int32;
            case CoreDbType.Int64:
                return EdmPrimitiveTypeKind.Int64;
            default:
                return GetEdmTypeKind(dataType);
        }
    }

    /// <summary>
    /// Several EDM kinds collapse onto one DataType: Int16/Int32/Int64 become Integer,
    /// Double/Single become Real, Byte/SByte/GeographyPoint become String, and TimeOfDay becomes
    /// Date. Kinds not listed, such as other spatial kinds, throw.
    /// </summary>
    public static DataType GetDataType(this EdmPrimitiveTypeKind edmType)
    {
        switch (edmType)
        {
            case EdmPrimitiveTypeKind.None:
                return DataType.Unknown;
            case EdmPrimitiveTypeKind.Binary:
                return DataType.Binary;
            case EdmPrimitiveTypeKind.Boolean:
                return DataType.Boolean;
            case EdmPrimitiveTypeKind.Byte:
                return DataType.String;
            case EdmPrimitiveTypeKind.GeographyPoint:
                return DataType.String;
            case EdmPrimitiveTypeKind.Stream:
                return DataType.Binary;
            case EdmPrimitiveTypeKind.Decimal:
                return DataType.Decimal;
            case EdmPrimitiveTypeKind.Double:
                return DataType.Real;
            case EdmPrimitiveTypeKind.Guid:
                return DataType.Guid;
            case EdmPrimitiveTypeKind.Int16:
                return DataType.Integer;
            case EdmPrimitiveTypeKind.Int32:
                return DataType.Integer;
            case EdmPrimitiveTypeKind.Int64:
                return DataType.Integer;
            case EdmPrimitiveTypeKind.SByte:
                return DataType.String;
            case EdmPrimitiveTypeKind.Single:
                return DataType.Real;
            case EdmPrimitiveTypeKind.String:
                return DataType.String;
            case EdmPrimitiveTypeKind.Duration:
                return DataType.TimeSpan;
            case EdmPrimitiveTypeKind.Date:
                return DataType.Date;
            case EdmPrimitiveTypeKind.DateTimeOffset:
                return DataType.DateTimeWithOffset;
            case EdmPrimitiveTypeKind.TimeOfDay:
                return DataType.Date;

            default:
                throw new ODataException(string.Format(Messages.DataTypeP0IsNotSupported.Text, edmType));
        }
    }

    /// <summary>
    /// Only Integer, Real and Boolean are written bare. Every other type, Decimal and Guid
    /// included, is reported as needing quotes in a URI literal.
    /// </summary>
    public static bool RequiresUriQuotes(this DataType dataType) => dataType switch
    {
        DataType.Integer or DataType.Real or DataType.Boolean => false,
        _ => true,
    };

    public static CoreDbType GetCoreDbType(this IEdmTypeReference type) => GetCoreDbType(type.PrimitiveKind());

    public static CoreDbType GetCoreDbType(this EdmPrimitiveTypeKind edmType)
    {
        // The kind name is tried as written, for example "Int32", and then upper-cased as "INT32".
        // The second lookup runs only when the first yields null. If both miss, the result is
        // CoreDbType.Default.
        var dataType = ODataDataTypeSchema.DataTypes[edmType.ToString()] ?? ODataDataTypeSchema.DataTypes[edmType.ToString().ToUpperInvariant()];
        return dataType?.CoreDbType ?? CoreDbType.Default;
    }

    public static IEdmTypeReference GetTypeReference(this DataType dataType, bool isNullable)
    {
        return GetTypeReference(dataType.GetEdmTypeKind(), isNullable);
    }

    /// <summary>
    /// The cached EdmCoreModel type is wrapped with the requested nullability. Kinds missing from
    /// the cache throw ODataProviderException.
    /// </summary>
    public static IEdmTypeReference GetTypeReference(this EdmPrimitiveTypeKind edmType, bool isNullable)
    {
        if (PrimitiveTypes.TryGetValue(edmType, out var primitiveType))
        {
            return new EdmPrimitiveTypeReference(primitiveType, isNullable);
        }

        throw new ODataProviderException(string.Format(Messages.TypeP0IsNotSupported1.Text, edmType));
    }

    public static IEdmTypeReference GetTypeReference(this DataType dataType, TableColumn column)
    {
        int? binaryLength = null;
        // A column length of 0 means unbounded (max), and a positive length becomes the length
        // facet. For example, Length 50 gives max false with length 50, and Length 0 gives max
        // true with no length.
        var max = column.Length == 0;

        if (column.Length > 0)
        {
            binaryLength = (int)column.Length;
        }

        // The storage type takes part here, so an Int64 column surfaces as Edm.Int64 rather than
        // the Int32 that DataType.Integer alone gives.
        var edmType = dataType.GetEdmTypeKind(column.CoreDbType);

        switch (edmType)
        {
            case EdmPrimitiveTypeKind.Binary:
                return EdmCoreModel.Instance.GetBinary(max, binaryLength, column.AllowsNull);
            case EdmPrimitiveTypeKind.String:
                return EdmCoreModel.Instance.GetString(max, binaryLength, null, column.AllowsNull);
            case EdmPrimitiveTypeKind.Decimal:
                // For decimals the column length is the precision and DecimalLength is the scale,
                // so Length 18 with DecimalLength 2 gives Decimal(18,2). A length beyond the int
                // range makes int.Parse throw OverflowException.
                return EdmCoreModel.Instance.GetDecimal(int.Parse(column.Length.ToString()), column.DecimalLength, column.AllowsNull);
            default:
                // All remaining kinds get the default facets of the cached primitive type, with
                // only the column's nullability applied.
                return GetTypeReference(edmType, column.AllowsNull);
        }
    }

    public static IEdmCollectionTypeReference GetCollectionTypeReference(this IEdmCollectionType edmType)
    {
        return new EdmCollectionTypeReference(edmType);
    }

    /// <summary>
    /// The element type is built non-nullable, so every collection made from a DataType holds
    /// non-null items.
    /// </summary>
    public static EdmCollectionType GetCollectionType(this DataType dataType)
    {
        return GetCollectionType(GetTypeReference(dataType, false));
    }

    public static EdmCollectionType GetCollectionType(this IEdmTypeReference type)
    {
        return new EdmCollectionType(type);
    }

    /// <summary>
    /// Is and IsNot collapse to Equal and NotEqual (a null test is "eq null" in OData). The reverse
    /// mapping therefore never yields them.
    /// </summary>
    public static BinaryOperatorKind GetODataOperatorKind(this AeBinaryOpType @operator)
    {
        switch (@operator)
        {
            case AeBinaryOpType.And:
                return BinaryOperatorKind.And;
            case AeBinaryOpType.Or:
                return BinaryOperatorKind.Or;
            case AeBinaryOpType.Multiply:
                return BinaryOperatorKind.Multiply;
            case AeBinaryOpType.Divide:
                return BinaryOperatorKind.Divide;
            case AeBinaryOpType.Modulo:
                return BinaryOperatorKind.Modulo;
            case AeBinaryOpType.Plus:
                return BinaryOperatorKind.Add;
            case AeBinaryOpType.Minus:
                return BinaryOperatorKind.Subtract;
            case AeBinaryOpType.LessThan:
                return BinaryOperatorKind.LessThan;
            case AeBinaryOpType.LessThanOrEqual:
                return BinaryOperatorKind.LessThanOrEqual;
            case AeBinaryOpType.GreaterThan:
                return BinaryOperatorKind.GreaterThan;
            case AeBinaryOpType.GreaterThanOrEqual:
                return BinaryOperatorKind.GreaterThanOrEqual;
            case AeBinaryOpType.NotEqual:
                return BinaryOperatorKind.NotEqual;
            case AeBinaryOpType.Equal:
                return BinaryOperatorKind.Equal;
            case AeBinaryOpType.Is:
                return BinaryOperatorKind.Equal;
            case AeBinaryOpType.IsNot:
                return BinaryOperatorKind.NotEqual;
            default:
                throw new ODataException(string.Format(Messages.UnsupportedODataOperatorP0.Text, @operator));
        }
    }

    /// <summary>
    /// Kinds not listed here, for example Has, throw ODataException.
    /// </summary>
    public static AeBinaryOpType GetAeOperator(this BinaryOperatorKind @operator)
    {
        switch (@operator)
        {
            case BinaryOperatorKind.And:
                return AeBinaryOpType.And;
            case BinaryOperatorKind.Or:
                return AeBinaryOpType.Or;
            case BinaryOperatorKind.Multiply:
                return AeBinaryOpType.Multiply;
            case BinaryOperatorKind.Divide:
                return AeBinaryOpType.Divide;
            case BinaryOperatorKind.Modulo:
                return AeBinaryOpType.Modulo;
            case BinaryOperatorKind.Add:
                return AeBinaryOpType.Plus;
            case BinaryOperatorKind.Subtract:
                return AeBinaryOpType.Minus;
            case BinaryOperatorKind.LessThan:
                return AeBinaryOpType.LessThan;
            case BinaryOperatorKind.LessThanOrEqual:
                return AeBinaryOpType.LessThanOrEqual;
            case BinaryOperatorKind.GreaterThan:
                return AeBinaryOpType.GreaterThan;
            case BinaryOperatorKind.GreaterThanOrEqual:
                return AeBinaryOpType.GreaterThanOrEqual;
            case BinaryOperatorKind.NotEqual:
                return AeBinaryOpType.NotEqual;

            case BinaryOperatorKind.Equal:
                return AeBinaryOpType.Equal;
            default:
                throw new ODataException(string.Format(Messages.UnsupportedODataOperatorP0.Text, @operator));
        }
    }

    /// <summary>
    /// Only Negate and Not are supported; Negate maps to the rules engine's Minus.
    /// </summary>
    public static AeUnaryOpType GetAeOperator(this UnaryOperatorKind op)
    {
        switch (op)
        {
            case UnaryOperatorKind.Negate:
                return AeUnaryOpType.Minus;
            case UnaryOperatorKind.Not:
                return AeUnaryOpType.Not;
            default:
                throw new ODataException(string.Format(Messages.UnsupportedODataOperatorP0.Text, op));
        }
    }

    /// <summary>
    /// This is the mirror of the method above. Other unary operators throw ODataException.
    /// </summary>
    public static UnaryOperatorKind GetODataOperatorKind(this AeUnaryOpType op)
    {
        switch (op)
        {
            case AeUnaryOpType.Minus:
                return UnaryOperatorKind.Negate;
            case AeUnaryOpType.Not:
                return UnaryOperatorKind.Not;
            default:
                throw new ODataException(string.Format(Messages.UnsupportedODataOperatorP0.Text, op));
        }
    }

    /// <summary>
    /// The service (data model) name is the first node of the request path, e.g. "Northwind" for
    /// "Northwind/Customers".
    /// </summary>
    public static string GetServiceName(this string uri) => uri.GetFirstNode('/');
}
