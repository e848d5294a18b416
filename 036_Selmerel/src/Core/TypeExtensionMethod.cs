using System.Collections;
using System.Reflection;
using System.Linq.Expressions;
using Selmerel.Localization;

namespace Selmerel.Core;

public static class TypeExtensionMethods
{
    internal static readonly Type[,] ConvertMatrix =
    {
        // scale upwards
        { typeof(ushort), typeof(double) },
        { typeof(short), typeof(double) },
        { typeof(uint), typeof(double) },
        { typeof(int), typeof(double) },
        { typeof(float), typeof(double) },
        { typeof(long), typeof(double) },
        { typeof(long), typeof(int) },
        { typeof(long), typeof(short) },
        { typeof(long), typeof(uint) },
        { typeof(long), typeof(ushort) },

        // scale downwards 
        { typeof(int), typeof(long) },
        { typeof(ushort), typeof(long) },
        { typeof(short), typeof(long) },
        { typeof(uint), typeof(long) },
        { typeof(double), typeof(long) },
        { typeof(float), typeof(long) },

        // bidirectional
        { typeof(decimal), typeof(double) },
        { typeof(decimal), typeof(long) },
        { typeof(double), typeof(decimal) },
        { typeof(long), typeof(decimal) },
        { typeof(int), typeof(decimal) },
        { typeof(ushort), typeof(decimal) },
        { typeof(short), typeof(decimal) },
        { typeof(uint), typeof(decimal) }
    };

    private static readonly List<TypeCode> notSupported = new() { TypeCode.DBNull, TypeCode.Empty };

    private static readonly Dictionary<Type, CoreDbType> TypeCoreTypeMap = new()
    {
        { typeof(int), CoreDbType.Int32 },
        { typeof(long), CoreDbType.Int64 },
        { typeof(string), CoreDbType.NVarChar },
        { typeof(byte[]), CoreDbType.Blob },
        { typeof(decimal), CoreDbType.Decimal },
        { typeof(float), CoreDbType.Single },
        { typeof(double), CoreDbType.Double },
        { typeof(bool), CoreDbType.Boolean },
        { typeof(DateTime), CoreDbType.DateTime },
        { typeof(TimeSpan), CoreDbType.TimeSpan },
        { typeof(Guid), CoreDbType.Guid },
        { typeof(DateTimeOffset), CoreDbType.DateTimeWithZone },
        { typeof(double[]), CoreDbType.Vector },
        { typeof(float[]), CoreDbType.Vector },
        { typeof(Dictionary<int, double>), CoreDbType.SVector },
        { typeof(Dictionary<int, float>), CoreDbType.SVector }
    };


    private static readonly HashSet<Type> NumericTypes = new()
    {
        typeof(byte), typeof(sbyte), typeof(ushort), typeof(uint), typeof(ulong),
        typeof(short), typeof(int), typeof(long), typeof(decimal), typeof(double), typeof(float)
    };

    public static bool IsCollection(this Type type)
    {
        if (type == typeof(byte[]))
        {
            return false;
        }

        return
            (ImplementsInterface(type, typeof(IList<>)) || ImplementsInterface(type, typeof(IList))) &&
            ((type.IsArray || type.GetInterface("ICollection") != null));
    }

    public static bool IsEnumerable(this Type type)
    {
        return type != typeof(byte[]) && type != typeof(string) && ImplementsInterface(type, typeof(IEnumerable<>));
    }

    public static Type GetUnderlyingNullableType(this Type type)
    {
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            return Nullable.GetUnderlyingType(type);
        }

        return type;
    }

    public static bool HasAttribute(this MemberInfo propInfo, Type attributeType, bool inherit = true)
    {
        return propInfo.GetCustomAttributes(attributeType, inherit).Length > 0;
    }

    public static bool ImplementsInterface(this Type type, Type interfaceType)
    {
        return type.GetInterface(interfaceType.Name) != null;
    }

    public static IEnumerable<PropertyInfo> GetPropertiesWithAttribute<T>(this Type type)
    {
        return type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
            .Where(item => item.HasAttribute(typeof(T)));
    }

    public static bool IsSingleValue(this Type type)
    {
        if (type == typeof(void))
        {
            return false;
        }

        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            type = type.GetGenericArguments()[0];
        }

        if (type == typeof(TimeSpan))
        {
            return true;
        }
        if (type == typeof(DateTimeOffset))
        {
            return true;
        }
        if (type == typeof(object) || type == typeof(byte[]))
        {
            return true;
        }

        if (type == typeof(Guid))
        {
            return true;
        }


        if (Type.GetTypeCode(type) == TypeCode.Object)
        {
            return false;
        }

        if (notSupported.Contains(Type.GetTypeCode(type)))
        {
            throw new CPException(string.Format(Localizable.Messages.TypeP0IsNotSupported.Text, type.Name));
        }

        return true;
    }

    public static CoreDbType GetCoreDbType(this Type? type)
    {
        if (type == null)
        {
            return CoreDbType.Unsupported;
        }
        return TypeCoreTypeMap.GetValueOrDefault(type, CoreDbType.Unsupported);
    }

    internal static bool IsDataOfNumericType(this object obj)
    {
        return obj != null && NumericTypes.Contains(obj.GetType());
    }

    public static void SetMemberValue(this MemberInfo memberInfo, object obj, object? value)
    {
        if (memberInfo is PropertyInfo propInfo)
        {
            if (value != null && value.GetType() != propInfo.PropertyType && propInfo.PropertyType.IsValueType)
            {
                propInfo.SetValue(
                    obj,
                    Convert.ChangeType(value, propInfo.PropertyType),
                    null);
            }
            else
            {
                propInfo.SetValue(obj, value, null);
            }

            return;
        }

        if (memberInfo is FieldInfo fieldInfo)
        {
            if (value != null && value.GetType() != fieldInfo.FieldType && fieldInfo.FieldType.IsValueType)
            {
                fieldInfo.SetValue(
                    obj,
                    Convert.ChangeType(value, fieldInfo.FieldType));
            }
            else
            {
                fieldInfo.SetValue(obj, value);
            }

            return;
        }

        throw new ArgumentException(Localizable.Messages.InvalidMemberInfo.Text);
    }

    public static object GetMemberValue(this MemberInfo memberInfo, object obj)
    {
        if (memberInfo is PropertyInfo propInfo)
        {
            return propInfo.GetValue(obj, null);
        }

        if (memberInfo is FieldInfo fieldInfo)
        {
            return fieldInfo.GetValue(obj);
        }

        throw new ArgumentException(Localizable.Messages.InvalidMemberInfo.Text);
    }

    public static bool IsReadonlyMember(this MemberInfo memberInfo)
    {
        return memberInfo is FieldInfo ||
               memberInfo is PropertyInfo p && p.GetSetMethod() == null;
    }

    public static bool IsReadable(this MemberInfo memberInfo)
    {
        return memberInfo is FieldInfo ||
               memberInfo is PropertyInfo { CanRead: true };
    }

    public static bool IsWriteableMember(this MemberInfo memberInfo)
    {
        return memberInfo is FieldInfo ||
               memberInfo is PropertyInfo p && p.GetSetMethod() != null && p.GetSetMethod().IsPublic;
    }

    public static Type GetMemberClass(this MemberInfo memberInfo)
    {
        return memberInfo is PropertyInfo info ? info.PropertyType : ((FieldInfo)memberInfo).FieldType;
    }

    public static Func<object, object> BuildGetter(this MemberInfo memberInfo)
    {
        try
        {
            if (!IsReadable(memberInfo))
            {
                return null;
            }

            ParameterExpression instance = Expression.Parameter(typeof(object), "obj");
            UnaryExpression instanceCast = Expression.Convert(instance, memberInfo.ReflectedType);

            Expression property = memberInfo.MemberType == MemberTypes.Field
                ? Expression.Field(instanceCast, (FieldInfo)memberInfo)
                : Expression.Property(instanceCast, (PropertyInfo)memberInfo);
            if (memberInfo.GetMemberClass().IsValueType)
            {
                property = Expression.Convert(property, typeof(object));
            }

            BlockExpression block = Expression.Block(property);

            return Expression.Lambda<Func<object, object>>(block, instance).Compile();
        }
        catch (Exception ex)
        {
            throw new CPException(ex);
        }
    }

    public static Action<object, object> BuildSetter(this MemberInfo memberInfo)
    {
        if (!IsWriteableMember(memberInfo))
        {
            return null;
        }

        ParameterExpression instance = Expression.Parameter(typeof(object), "obj");
        ParameterExpression value = Expression.Parameter(typeof(object), "value");

        BinaryExpression mapping = Expression.Assign(
            Expression.PropertyOrField(Expression.Convert(instance, memberInfo.DeclaringType), memberInfo.Name),
            Expression.Convert(value, memberInfo.GetMemberClass()));

        ConditionalExpression ifStatement = Expression.IfThen(
            Expression.NotEqual(value, Expression.Constant(null)), mapping);

        BlockExpression block = Expression.Block(instance, value, ifStatement);

        return Expression.Lambda<Action<object, object>>(block, instance, value).Compile();
    }

    public static Func<object, object> BuildCreateInstanceAndSet(this MemberInfo memberInfo)
    {
        ParameterExpression cont = Expression.Parameter(typeof(object), "container");

        NewExpression newExpression = Expression.New(memberInfo.GetMemberClass());

        MemberExpression member = Expression.Property(Expression.Convert(cont, memberInfo.DeclaringType), memberInfo.Name);

        BinaryExpression assignExpression = Expression.Assign(member, newExpression);

        return (Func<object, object>)Expression.Lambda(Expression.Convert(assignExpression, typeof(object)), cont).Compile();
    }

    public static Func<object, object> BuildCreateArrayInstanceAndSet(this MemberInfo memberInfo, int count)
    {
        ParameterExpression cont = Expression.Parameter(typeof(object), "container");

        var arrayInitializer = Expression.NewArrayBounds(memberInfo.GetMemberClass().GetElementType(), Expression.Constant(count));

        MemberExpression member = Expression.Property(Expression.Convert(cont, memberInfo.DeclaringType), memberInfo.Name);

        BinaryExpression assignExpression = Expression.Assign(member, arrayInitializer);

        return (Func<object, object>)Expression.Lambda(Expression.Convert(assignExpression, typeof(object)), cont).Compile();
    }

    public static bool CanConvertToType(this Type fromType, Type toType)
    {
        if (fromType == toType)
        {
            return true;
        }

        if (toType == typeof(string))
        {
            return true;
        }

        for (int i = 0; i < ConvertMatrix.GetLength(0) ; i++)
        {
            if (ConvertMatrix[i, 0] == fromType && ConvertMatrix[i, 1] == toType)
            {
                return true;
            }
        }

        return false;
    }

    public static bool DoesTypeMatch(this Type argType, Type functionParameterType, bool useImplicitConversion)
    {
        return functionParameterType == argType
        || functionParameterType == typeof(object)
        || argType.IsSubclassOf(functionParameterType)
        || useImplicitConversion && argType.CanConvertToType(functionParameterType);
    }

    public static MethodInfo GetConvertMethod(this Type type)
    {
        string methodName = type.GetConvertMethodName();

        if (string.IsNullOrWhiteSpace(methodName))
        {
            return null;
        }

        return typeof(Convert).GetMethod(methodName, new[] { typeof(object) });
    }

    public static bool IsNullable(this Type type)
    {
        return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
    }

    private static string GetConvertMethodName(this Type type)
    {
        Type underlyingType = type.IsNullable() ? type.GetUnderlyingNullableType() : type;

        if (underlyingType == typeof(TimeSpan))
        {
            return null;
        }

        TypeCode typeCode = Type.GetTypeCode(underlyingType);

        return typeCode switch
        {
            TypeCode.Boolean => "ToBoolean",
            TypeCode.Single => "ToSingle",
            TypeCode.Double => "ToDouble",
            TypeCode.Int16 => "ToInt16",
            TypeCode.Int32 => "ToInt32",
            TypeCode.Int64 => "ToInt64",
            TypeCode.String => "ToString",
            TypeCode.DateTime => "ToDateTime",
            TypeCode.Decimal => "ToDecimal",
            _ => null
        };
    }


    
    private static readonly Dictionary<Type, DataType> _netTypeToDataType = new()
    {
        { typeof(byte), DataType.Integer },
        { typeof(sbyte), DataType.Integer },
        { typeof(short), DataType.Integer },
        { typeof(int), DataType.Integer },
        { typeof(long), DataType.Integer },
        { typeof(ushort), DataType.Integer },
        { typeof(uint), DataType.Integer },
        { typeof(ulong), DataType.Integer },

        { typeof(char), DataType.String },
        { typeof(string), DataType.String },

        { typeof(DateTime), DataType.Date },

        { typeof(float), DataType.Real },
        { typeof(double), DataType.Real },
        { typeof(decimal), DataType.Decimal },
        { typeof(bool), DataType.Boolean },

        // Arrays
        { typeof(float[]), DataType.Vector },     // Dense vector

        // Other Types
        { typeof(Guid), DataType.Guid },
        { typeof(byte[]), DataType.ByteArray },
        { typeof(TimeSpan), DataType.TimeSpan },
        { typeof(object), DataType.Any },
        { typeof(DateTimeOffset), DataType.DateTimeWithOffset }
    };

    public static DataType GetDataTypeForNetType(this Type? netType)
    {
        if (netType == null)
        {
            return DataType.Unknown;
        }

        if (netType.IsGenericType && netType.GetGenericTypeDefinition() == typeof(Nullable<>))
        {
            netType = netType.GetGenericArguments()[0];
        }

        if (netType.IsEnum)
        {
            return DataType.String;
        }

        return _netTypeToDataType.GetValueOrDefault(netType, DataType.Unknown);
    }

    private static readonly Dictionary<Type, Func<bool, object>> _typeInitValues = new()
        {
            { typeof(int), _ => 0 },
            { typeof(long), _ => 0L },
            { typeof(TimeSpan), _ => TimeSpan.Zero },
            { typeof(DateTime), _ => new DateTime(0) },
            { typeof(string), emptyString => emptyString ? string.Empty : null },
            { typeof(double), _ => 0.0 },
            { typeof(bool), _ => false },
            { typeof(Guid), _ => Guid.Empty },
            { typeof(byte[]), _ => Array.Empty<byte>() },
            { typeof(DateTimeOffset), _ => default(DateTimeOffset) }
        };



    public static object GetInitValue(this Type type, bool emptyString = true)
    {
        if (_typeInitValues.TryGetValue(type, out var func))
        {
            return func(emptyString);
        }
        return Activator.CreateInstance(type);
    }



    private static readonly Dictionary<DataType, Type> _dataTypeToSystemType = new()
    {
        { DataType.Integer, typeof(long) },
        { DataType.Real, typeof(double) },
        { DataType.Decimal, typeof(decimal) },
        { DataType.TimeStamp, typeof(DateTime) },
        { DataType.Date, typeof(DateTime) },
        { DataType.DateTimeWithOffset, typeof(DateTimeOffset) },
        { DataType.TimeSpan, typeof(TimeSpan) },
        { DataType.String, typeof(string) },
        { DataType.Boolean, typeof(bool) },
        { DataType.Image, typeof(byte[]) },
        { DataType.ByteArray, typeof(byte[]) },
        { DataType.Base64, typeof(string) },
        { DataType.Any, typeof(object) },
        { DataType.Guid, typeof(Guid) },
        { DataType.Stream, typeof(Stream) },
        { DataType.DbInfo, typeof(DatabaseInfo) },
        { DataType.WebInfo, typeof(WebConnectInfo) },
        { DataType.FtpInfo, typeof(FtpConnectInfo) },
        { DataType.RestApiInfo, typeof(RestApiConnectInfo) },
        { DataType.Geography, typeof(string) },
        { DataType.Geometry, typeof(string) },
        { DataType.Vector, typeof(double[]) },
        { DataType.BVector, typeof(double[]) },
        { DataType.SVector, typeof(double[]) },
        { DataType.TsVector, typeof(string) },
        { DataType.Time, typeof(TimeSpan) },
        { DataType.Binary, typeof(byte[]) },
        { DataType.CharArray, typeof(char[]) },
        { DataType.Json, typeof(string) },
        { DataType.Xml, typeof(string) },
        { DataType.Blob, typeof(byte[]) },
        { DataType.DateOnly, typeof(DateOnly) },
        { DataType.TimeOnly, typeof(TimeOnly) },
        { DataType.BusinessObject, typeof(object) },
        { DataType.ClassObject, typeof(object) },
        { DataType.Int64Nullable, typeof(long?) },
        { DataType.Int32Nullable, typeof(int?) },
        { DataType.Int16Nullable, typeof(short?) },
        { DataType.SingleNullable, typeof(float?) },
        { DataType.DoubleNullable, typeof(double?) },
        { DataType.Int64Array, typeof(long[]) },
        { DataType.Int32Array, typeof(int[]) },
        { DataType.Int16Array, typeof(short[]) },
        { DataType.DataTable, typeof(System.Data.DataTable) },
        { DataType.DataSet, typeof(System.Data.DataSet) }
    };


    public static Type GetSystemType(this DataType type)
    {
        if (_dataTypeToSystemType.TryGetValue(type, out var systemType))
        {
            return systemType;
        }

        throw new CPException(string.Format(Localizable.Messages.InvalidDataTypeP0.Text, type));
    }




}

public static class DelegateStaticMethods
{
    public static Response<TR> RunAndRespond<TR>(this Func<TR> funcToRun)
    {
        Response<TR> response = new Response<TR>();
        try
        {
            response.Result = funcToRun.Invoke();
        }
        catch (Exception exc)
        {
            response.ErrorInfo = new ErrorInfo(exc);
            response.ResponseType = CommandResponseType.Error;
            return response;
        }

        return response;
    }

    public static Response RunAndRespond(this Action funcToRun)
    {
        Response response = new Response();
        try
        {
            funcToRun.Invoke();
        }
        catch (Exception exc)
        {
            response.ErrorInfo = new ErrorInfo(exc);
            response.ResponseType = CommandResponseType.Error;
            return response;
        }

        return response;
    }

}

#if NET8_0_OR_GREATER
public static class AssemblyExtensionMethods
{
    public static string GetDirectory(this Assembly assembly)
    {
        var path = assembly.Location;

        // Single file apps returns empty path, get the application base directory.
        if (string.IsNullOrEmpty(path))
        {
            return AppContext.BaseDirectory;
        }

        // General files.
        path = path.StartsWith("file://") ? path[8..] : path;
        return FilePath.GetDirectoryName(path, true) ?? AppContext.BaseDirectory;
    }
}
#endif

[Serializable]
public class DataConversionException : CPException
{
    public DataConversionException(string errorMessage) : base(errorMessage)
    {
    }


    public DataConversionException(string message, Exception except) : base(message, except)
    {
    }
}
