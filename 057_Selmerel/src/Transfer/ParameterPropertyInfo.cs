/*
 * Wraps a reflected property marked as a parameter and gives the parameter system its label, value
 * type, data type and a way to read and write its value on a root object. Properties can sit
 * inside parameter containers (properties with a container attribute), so each instance keeps a
 * parent link, and reads and writes first walk that chain from the root object down to the owning
 * container. GetParameterProperties finds parameters by scanning the type and its base types and
 * then recursing into containers. GetParameters turns the results into ParameterInfoSingleValue
 * entries that link back to their wrapper.
 */
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class ParameterPropertyInfo : IPropertyInfo
{
    /// <summary>
    /// Label cache that PropertyGridParameterPropertyInfo.HumanLabel fills and reads.
    /// </summary>
    protected string _label;
    protected PropertyInfo Info { get; }

    protected ParameterPropertyInfo(System.Reflection.PropertyInfo info, ParameterPropertyInfo parentInfo = null)
    {
        Info = info;
        ParentInfo = parentInfo;
    }

    public string Name => Info.Name;
    public string FullyQualifiedTypeName => Info.DeclaringType?.AssemblyQualifiedName;

    /// <summary>
    /// Container wrapper that holds this property, or null for a property declared directly on the
    /// root type; it is virtual so the property-grid subclass can return its own type.
    /// </summary>
    protected virtual ParameterPropertyInfo ParentInfo { get; }

    /// <summary>
    /// Looks the descriptor up by property name on the declaring type; the TypeDescriptor
    /// collection indexer yields null when no property has that name.
    /// </summary>
    public PropertyDescriptor PropertyDescriptor => TypeDescriptor.GetProperties(Info.DeclaringType)[Info.Name];

    public bool SupportsInterpolation =>
        Info.GetCustomAttribute<ParameterizeAttribute>()?.SupportsInterpolation ?? false;

    protected bool IsNoLabel => Info.GetCustomAttribute<ParameterContainerAttribute>()?.NoLabel ?? false;
    protected string Category => Info.GetCustomAttribute<ParameterizeAttribute>()?.Category ?? string.Empty;

    /// <summary>
    /// GetParameters sets this when it builds the matching ParameterInfoSingleValue, so it stays
    /// null until that sequence is enumerated.
    /// </summary>
    public ParameterInfoBase ParameterInfo { get; private set; }

    object IPropertyInfo.GetValue(object obj)
    {
        return GetValue(obj);
    }

    public ParameterPropertyInfo GetParentInfo()
    {
        return ParentInfo;
    }

    public Type PropertyType => Info.PropertyType;

    public IEnumerable<Attribute> GetCustomAttributes()
    {
        return Info.GetCustomAttributes();
    }

    /// <summary>
    /// Precedence runs as follows: with no Parameterize attribute the result is Default, and a
    /// non-Default attribute value wins outright. After that, EncryptedString gives Password,
    /// FilePath gives File, IsMasked gives Masked and enums give Enum, so a masked enum property
    /// yields Masked, not Enum.
    /// </summary>
    public ParameterValueType ValueType
    {
        get
        {
            var parameterizeAttr = Info.GetCustomAttribute<ParameterizeAttribute>();
            if (parameterizeAttr == null)
            {
                return ParameterValueType.Default;
            }

            if (parameterizeAttr.ValueType != ParameterValueType.Default)
            {
                return parameterizeAttr.ValueType;
            }

            if (PropertyType == typeof(EncryptedString))
            {
                return ParameterValueType.Password;
            }

            if (PropertyType == typeof(FilePath))
            {
                return ParameterValueType.File;
            }

            if (parameterizeAttr.IsMasked)
            {
                return ParameterValueType.Masked;
            }

            return PropertyType.IsEnum ? ParameterValueType.Enum : ParameterValueType.Default;
        }
    }

    /// <summary>
    /// Resolves the owning container first, recursively, so a property two containers deep calls
    /// the outer container's getter, then the inner one's, then its own. Enum values come back as
    /// their name string, which matches the String data type that GetParameters assigns to enums.
    /// </summary>
    private object GetValue(object obj)
    {
        if (obj == null)
            return null;

        if (ParentInfo != null)
        {
            obj = ParentInfo.GetValue(obj);
        }

        object value = obj switch
        {
            null => null,
            FilePath fp => fp.UncPath,
            EncryptedString str => str.Value,
            _ => Info.PropertyType.IsEnum
                ? Info.GetMethod.Invoke(obj, null)?.ToString()
                : Info.GetMethod.Invoke(obj, null)
        };

        return value;
    }

    /// <summary>
    /// Returns the raw property value with no conversion; pass direct as true when obj is already
    /// the owning container and not the root.
    /// </summary>
    public object GetPropertyValue(object obj, bool direct = false)
    {
        if (obj == null)
        {
            return null;
        }

        if (ParentInfo != null && !direct)
        {
            obj = ParentInfo.GetValue(obj);
        }

        return obj == null ? null : Info.GetMethod.Invoke(obj, null);
    }

    /// <summary>
    /// Writes value onto the owning container and does nothing if the container chain yields null.
    /// Dispatch uses the type name with any Nullable wrapper removed. Setters are called with ?.,
    /// so a property without a setter is left unassigned.
    /// </summary>
    public void SetValue(object obj, object value)
    {
        var targetObj = obj;

        if (ParentInfo != null)
        {
            targetObj = ParentInfo.GetValue(obj);
        }

        if (targetObj == null)
        {
            return;
        }

        // The current value is read so that FilePath and EncryptedString instances can be updated
        // in place instead of replaced.
        var entry = Info.GetMethod.Invoke(targetObj, null);

        switch (PropertyType.GetUnderlyingNullableType().Name)
        {
            case "FilePath" or "SharedResourceFilePath":

                // Local variable 'entry' is either set to an existing FilePath object or creates a new one

                if (entry is FilePath path)
                {
                    // If value is a FilePath, set the path using a cast

                    if (value is FilePath p)
                    {
                        path.SetPath(p.UncPath, true);
                    }

                    // Otherwise, set the path using the value directly

                    else
                    {
                        path.SetPath((string)value, true);
                    }

                    // The existing FilePath is changed in place and then also passed back through
                    // the setter.
                    Info.SetMethod?.Invoke(targetObj, [path]);
                }

                else
                {
                    var newPath = new FilePath();

                    if (value is FilePath p)
                    {
                        newPath.SetPath(p.UncPath, true);
                    }

                    else
                    {
                        newPath.SetPath((string)value, true);
                    }

                    Info.SetMethod?.Invoke(targetObj, [newPath]);
                }

                break;

            // A TableInfo value is handed to the TableInfo constructor, and the newly constructed
            // object is assigned instead of the incoming instance.
            case "TableInfo" when value is TableInfo tableInfo:
                var newTableInfo = new TableInfo(tableInfo);
                value = newTableInfo;

                Info.SetMethod?.Invoke(targetObj, [value]);
                break;

            // A non-blank string is parsed as a full table name; blank strings and any other
            // values fall to the next case and are assigned unchanged.
            case "TableInfo" when value is string { } stringValue && !string.IsNullOrWhiteSpace(stringValue):
                var newTableInfo2 = TableInfo.CreateFromFullName(stringValue, null);
                value = newTableInfo2;

                Info.SetMethod?.Invoke(targetObj, [value]);
                break;

            case "TableInfo":
                Info.SetMethod?.Invoke(targetObj, [value]);
                break;

            case "EncryptedString":
                // An existing EncryptedString is changed in place and the setter is not called;
                // only a null entry gets a new instance through the setter.
                if (entry is EncryptedString str)
                {
                    str.Value = (string)value;
                }
                else
                {
                    var newStr = new EncryptedString() { Value = (string)value };
                    Info.SetMethod?.Invoke(targetObj, [newStr]);
                }

                break;

            default:
                // Enum properties accept names case-insensitively, so "active" matches a member
                // Active, and an unknown name throws a TransferException. All other types go
                // through ValueConverter.ChangeType.
                if (Info.PropertyType.IsEnum && value is string enumValue)
                {
                    value = ParseEnumWithErrorHandling(Info.PropertyType, enumValue);
                }
                else
                {
                    value = ValueConverter.ChangeType(value, Info.PropertyType);
                }

                Info.SetMethod?.Invoke(targetObj, [value]);
                break;
        }
    }

    private object ParseEnumWithErrorHandling(Type enumType, string value)
    {
        if (Enum.TryParse(enumType, value, true, out object result))
        {
            return result;
        }

        throw new TransferException($"Invalid value '{value}' for '{Info.Name}'. Valid values are {string.Join(", ", FormatEnumNames(enumType))}.");
    }

    /// <summary>
    /// Quotes each enum name and joins them as prose: names A, B and C give 'A', 'B' and 'C'; two
    /// names give 'A' and 'B'; one gives 'A'; and none gives an empty string.
    /// </summary>
    private string FormatEnumNames(Type enumType)
    {
        var names = Enum.GetNames(enumType).Select(name => $"'{name}'").ToArray();

        return names.Length switch
        {
            > 2 => string.Join(", ", names[..^1]) + " and " + names[^1],
            2 => string.Join(" and ", names),
            _ => string.Join(", ", names)
        };
    }

    /// <summary>
    /// Get parameter properties, including nested in parameter containers
    /// </summary>
    public static IEnumerable<ParameterInfoBase> GetParameters(Type type, ParameterPropertyInfo parent = null)
    {
        // DistinctBy keeps the first property for each descriptor name. GetParameterProperties
        // yields the type's own properties before base-type and container ones, so a property
        // redeclared on a derived type wins. The survivors are then sorted by their dotted Label.
        var items = GetParameterProperties(type, parent)
            .DistinctBy(p => p.PropertyDescriptor?.Name)
            .OrderBy(item => item.Label);
        // The Select is lazy, so each enumeration builds new ParameterInfoSingleValue objects and
        // reassigns ppi.ParameterInfo.
        var result = items.Select(BuildParameterInfo);
        return result;

        ParameterInfoSingleValue BuildParameterInfo(ParameterPropertyInfo ppi)
        {
            var parameterInfo = new ParameterInfoSingleValue(ppi.Label, GetParameterDataType(ppi.Info.PropertyType))
            {
                PropertyInfo = ppi, ValueType = ppi.ValueType, SupportsInterpolation = ppi.SupportsInterpolation
            };

            ppi.ParameterInfo = parameterInfo;

            return parameterInfo;

            // FilePath, EncryptedString and enums map to String because GetValue hands them over
            // as strings; other types use the general .NET type mapping.
            DataType GetParameterDataType(Type c)
            {
                if (c == typeof(FilePath))
                {
                    return DataType.String;
                }

                if (c == typeof(EncryptedString))
                {
                    return DataType.String;
                }

                if (c.IsEnum)
                {
                    return DataType.String;
                }

                /*
                 * DatabaseInfo is sent as a XML object. Otherwise its properties from other assemblies are
                 * not serialized when transferring parameters to a remotely executing job.
                 *
                 * This results in an error when attempting to connect to a source/destination that relies
                 * on the properties serialized from other assemblies.
                 *
                 * The property in question here is Source.Connection.CloudProvider which is of type CloudProvider from Selmerel.Cloud.
                 *
                 * Client/jobHost must have Selmerel.Cloud.dll for this to work, as the type must be available when deserializing.
                 */
                if (c == typeof(DatabaseInfo))
                {
                    return DataType.ClassObject;
                }

                return c.GetDataTypeForNetType();
            }
        }
    }

    /// <summary>
    /// Lazy iterator that yields Parameterize properties level by level, from the type itself at
    /// depth 0 up through its base types. It then recurses into each container property's type with
    /// that container as parent, so nested properties come after all direct ones.
    /// </summary>
    public static IEnumerable<ParameterPropertyInfo> GetParameterProperties(Type type,
        ParameterPropertyInfo parent = null)
    {
        var properties = GetPropertiesByHierarchy(type);
        var sortedProperties = properties
            .Where(item => item.Value.Count > 0)
            .OrderBy(item => item.Key);

        foreach (var (hierarchy, propertyInfos) in sortedProperties)
        {
            foreach (var pi in propertyInfos)
            {
                var attribute = pi.GetCustomAttribute<ParameterizeAttribute>();
                if (attribute != null)
                {
                    yield return new ParameterPropertyInfo(pi, parent);
                }
            }
        }

        var containers = GetParameterContainerProperties(type, parent)
            .SelectMany(container => GetParameterProperties(container.Info.PropertyType, container));

        foreach (var item in containers)
        {
            yield return item;
        }
    }

    /// <summary>
    /// Maps each inheritance depth to the public instance properties declared at that level, with
    /// depth 0 being the type itself.
    /// </summary>
    protected static Dictionary<int, List<PropertyInfo>> GetPropertiesByHierarchy(Type type)
    {
        var properties = new Dictionary<int, List<PropertyInfo>>();
        CollectProperties(type, properties, 0);
        return properties;
    }

    private static void CollectProperties(Type type, Dictionary<int, List<PropertyInfo>> properties, int depth)
    {
        if (type == null)
        {
            return;
        }

        // The list for this depth is created before the check below, so a level without properties
        // leaves an empty entry, which callers filter out.
        if (!properties.TryGetValue(depth, out var value))
        {
            value = [];
            properties[depth] = value;
        }

        var typeProperties = type.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public |
                                                BindingFlags.Instance);

        // A type that declares no public instance properties ends the walk, so its base types are
        // not visited.
        if (typeProperties.Length == 0)
        {
            return;
        }

        value.AddRange(typeProperties);

        CollectProperties(type.BaseType, properties, depth + 1);
    }

    /// <summary>
    /// Uses the same level-by-level scan as GetParameterProperties but yields only container
    /// properties, without recursing into them.
    /// </summary>
    public static IEnumerable<ParameterPropertyInfo> GetParameterContainerProperties(Type type,
        ParameterPropertyInfo parent = null)
    {
        var properties = GetPropertiesByHierarchy(type);
        var sortedProperties = properties
            .Where(item => item.Value.Count > 0)
            .OrderBy(item => item.Key);

        foreach (var (hierarchy, propertyInfos) in sortedProperties)
        {
            foreach (var pi in propertyInfos)
            {
                var attribute = pi.GetCustomAttribute<ParameterContainerAttribute>();

                if (attribute != null)
                {
                    yield return new ParameterPropertyInfo(pi, parent);
                }
            }
        }
    }

    /// <summary>
    /// Built from the attribute's ParameterLabel (the Parameterize attribute first, then the
    /// container attribute) or else the property name. It is prefixed by Category and then by the
    /// parent's Label unless the parent is NoLabel, so Server in category Connection inside
    /// container Source gives Source.Connection.Server.
    /// </summary>
    public string Label
    {
        get
        {
            var label = (Info.GetCustomAttribute<ParameterizeAttribute>() as IParameterAttribute ??
                         Info.GetCustomAttribute<ParameterContainerAttribute>())?.ParameterLabel ?? Info.Name;

            if (!string.IsNullOrEmpty(Category))
            {
                label = $"{Category}.{label}";
            }

            if (ParentInfo is { IsNoLabel: false })
            {
                label = $"{ParentInfo.Label}.{label}";
            }

            return label;
        }
    }
}
