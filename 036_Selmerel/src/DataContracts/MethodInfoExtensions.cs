/*
 * Turns reflected methods and types into function definitions and nested parameter trees, taking
 * descriptions from the assembly's XML documentation file. ToFunctionDefinition loads an
 * XmlDocReader for the declaring assembly, builds one tree per method parameter through the
 * recursive CreateFunctionParameter, and adds a schema from McpParameterSchemaBuilder with an
 * extra McpToolCallReason string parameter. It also looks up the method summary. XmlDocReader
 * finds members by documentation ID strings it composes, such as M:Type.Method(args) and
 * P:Type.Property. Parsed documents are cached per XML file path and property summaries per
 * property, both in static concurrent dictionaries shared process-wide.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Selmerel.Core.AI.Tools;

namespace Selmerel.DataContracts;

public static class MethodInfoExtensions
{
    /// <summary>
    /// Keyed by declaring type full name plus property name, so a summary found once is reused for
    /// every later lookup of that property, whichever reader is passed then.
    /// </summary>
    private static readonly ConcurrentDictionary<string, string> _propertyDocCache = new();

    /// <summary>
    /// Converts a MethodInfo object into a FunctionDefinition.
    /// </summary>
    /// <param name="method">The MethodInfo to convert.</param>
    /// <returns>A FunctionDefinition representing the method.</returns>
    public static FunctionDefinition ToFunctionDefinition(this MethodInfo method)
    {
        try
        {
            // Only the XML file beside the declaring type's assembly is searched, for the method,
            // its parameters and every nested property type alike.
            var xmlDocReader = XmlDocReader.Load(method.DeclaringType!.Assembly);

            var parameters = method.GetParameters()
                .Select(p => CreateFunctionParameter(p, method, xmlDocReader))
                .ToList();

            var schemaBuilder = new McpParameterSchemaBuilder(method);
            // McpToolCallReason goes into the schema only; it does not appear in the Parameters
            // list built above.
            schemaBuilder.AddParameter("McpToolCallReason", typeof(string), "This is the message that will be shown to the user while the tool is being called. Examples: 'Fetching data' or 'Getting the current project' or 'Adding action to the dataflow'", true);
            var paramsSchema = schemaBuilder.BuildParameterSchema();

            var methodDoc = GetMethodDocumentation(method, xmlDocReader);

            return new FunctionDefinition
            {
                Name = method.Name,
                DisplayName = SplitCamelCase(method.Name),
                Description = methodDoc,
                Parameters = parameters,
                ParametersSchema = paramsSchema,
                ReturnType = method.ReturnType.Name.ToLower(),
            };
        }
        catch (Exception ex)
        {
            // Any failure above is rethrown with the declaring type and method name prefixed,
            // keeping the original as the inner exception.
            throw new InvalidOperationException(
                $"Failed to create function definition for method '{method.DeclaringType?.Name}.{method.Name}'. {ex.Message}", ex);
        }
    }
    /// <summary>
    /// Inserts a space before an upper-case letter that follows a non-upper-case one:
    /// AddActionToDataflow becomes "Add Action To Dataflow", and GetHTTPData becomes "Get HTTPData"
    /// because runs of capitals stay together. Null or empty input is returned unchanged.
    /// </summary>
    private static string SplitCamelCase(string input)
    {
        if (string.IsNullOrEmpty(input))
            return input;

        var result = new StringBuilder();
        result.Append(input[0]);

        for (int i = 1; i < input.Length; i++)
        {
            if (char.IsUpper(input[i]) && !char.IsUpper(input[i - 1]))
            {
                result.Append(' ');
            }
            result.Append(input[i]);
        }

        return result.ToString();
    }

    private static FunctionParameter CreateFunctionParameter(ParameterInfo p, MethodInfo method, XmlDocReader xmlDocReader)
    {
        var paramDoc = GetParameterDocumentation(method, p.Name, xmlDocReader);

        // Each top-level parameter starts with a fresh visited set, so types seen under one
        // parameter never cut short another parameter's tree.
        var visitedTypes = new HashSet<Type>();
        return CreateFunctionParameter(p.Name, p.ParameterType, paramDoc, xmlDocReader, visitedTypes, p.IsOptional);
    }

    /// <summary>
    /// Complex types get one child per readable non-indexer property, while simple types and
    /// collections get none. The visited set holds only the types on the current path, because each
    /// is removed once its children are built. A type used by two sibling properties is expanded
    /// under both, while one that contains itself stops at an empty object node.
    /// </summary>
    private static FunctionParameter CreateFunctionParameter(
        string name,
        Type type,
        string description,
        XmlDocReader docReader,
        HashSet<Type> visitedTypes,
        bool isOptional = false,
        int depth = 0)
    {
        // Prevent infinite recursion
        if (depth > 5)
        {
            // Past depth 5 the node is cut off as an object with no properties; the root is depth
            // 0, so at most six levels are expanded.
            return new FunctionParameter
            {
                Name = name,
                Description = description,
                Type = "object",
                IsRequired = !isOptional && !IsNullableType(type),
                Properties = Array.Empty<FunctionParameter>()
            };
        }

        // Handle nullable types
        var underlyingType = Nullable.GetUnderlyingType(type) ?? type;

        // Prevent circular references
        if (visitedTypes.Contains(underlyingType))
        {
            // A complex type already on the current path, directly or wrapped in Nullable, becomes
            // an empty object node here, which ends cycles such as a Node type with a Node
            // property.
            return new FunctionParameter
            {
                Name = name,
                Description = description,
                Type = "object",
                IsRequired = !isOptional && !IsNullableType(type),
                Properties = Array.Empty<FunctionParameter>()
            };
        }

        PropertyInfo[] props = Array.Empty<PropertyInfo>();
        // Only what is neither simple nor a collection is expanded, so List<Foo> gets no property
        // list even when Foo is complex.
        bool isComplexType = !IsPrimitiveOrSimpleType(underlyingType) && !IsCollectionType(underlyingType);

        if (isComplexType)
        {
            try
            {
                // The type is added before its properties are walked so that a property of the
                // same type at any depth below is caught by the check above.
                visitedTypes.Add(underlyingType);
                // Properties are read from the unwrapped type, so a Nullable<T> lists the
                // properties of T.
                props = underlyingType.GetProperties()
                    .Where(p => p.CanRead && p.GetIndexParameters().Length == 0) // Exclude indexers
                    .ToArray();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    $"Failed to get properties for type '{type.FullName}'. {ex.Message}", ex);
            }
        }

        var result = new FunctionParameter
        {
            Name = name,
            Description = description,
            Type = type.Name.ToLower(),
            IsRequired = !isOptional && !IsNullableType(type),
            Properties = props.Select(p =>
            {
                try
                {
                    string propertyDoc = string.Empty;
                    // Don't do anything for these two types
                    if (p.DeclaringType?.Assembly != typeof(string).Assembly)
                    {
                        if (p.DeclaringType?.Assembly != typeof(DateTime).Assembly)
                        {
                            propertyDoc = GetPropertyDocumentation(p, docReader);
                        }
                    }

                    return CreateFunctionParameter(
                        p.Name,
                        p.PropertyType,
                        propertyDoc,
                        docReader,
                        visitedTypes,
                        IsNullableType(p.PropertyType),
                        depth + 1
                    );
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(
                        $"Failed to process property '{p.Name}' of type '{type.FullName}'. {ex.Message}", ex);
                }
            }).ToArray()
        };
        // Runs after ToArray in the initializer has walked every property, so the type stays on
        // the path for its whole subtree and is then freed for sibling branches.
        visitedTypes.Remove(underlyingType);
        return result;
    }

    private static bool IsPrimitiveOrSimpleType(Type type)
    {
        return type.IsPrimitive
               || type.IsEnum
               || type == typeof(string)
               || type == typeof(decimal)
               || type == typeof(DateTime)
               || type == typeof(DateTimeOffset)
               || type == typeof(TimeSpan)
               || type == typeof(Guid);
    }

    /// <summary>
    /// Counts arrays and every IEnumerable except string, so lists and dictionaries are both
    /// collections.
    /// </summary>
    private static bool IsCollectionType(Type type)
    {
        return type.IsArray
            || (type != typeof(string) && typeof(System.Collections.IEnumerable).IsAssignableFrom(type));
    }

    private static bool IsNullableType(Type type)
    {
        // True for every reference type and for Nullable<T>; false for other value types such as
        // int or a struct.
        return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
    }

    private static string GetMethodDocumentation(MethodInfo method, XmlDocReader xmlDocReader)
    {
        try
        {
            return xmlDocReader.GetMethodSummary(method) ?? string.Empty;
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException(
                $"Failed to get documentation for method '{method.DeclaringType?.Name}.{method.Name}'. {ex.Message}", ex);
        }
    }

    private static string GetParameterDocumentation(MethodInfo method, string parameterName, XmlDocReader xmlDocReader)
    {
        try
        {
            return xmlDocReader.GetParameterDescription(method, parameterName) ?? string.Empty;
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException(
                $"Failed to get documentation for parameter '{parameterName}' in method '{method.Name}'. {ex.Message}", ex);
        }
    }

    /// <summary>
    /// Reads the XML summary of a property and caches it for reuse.
    /// </summary>
    public static string GetPropertyDocumentation(PropertyInfo property, XmlDocReader xmlDocReader)
    {
        // A null property yields an empty string without touching the cache.
        if (property == null)
            return string.Empty;

        var cacheKey = property.DeclaringType?.FullName + "." + property.Name;

        // If the lookup throws, the wrapped exception propagates out of GetOrAdd and nothing is
        // stored, so the next call retries; a missing summary is cached as an empty string.
        return _propertyDocCache.GetOrAdd(cacheKey, _ =>
        {
            try
            {
                return xmlDocReader?.GetPropertySummary(property) ?? string.Empty;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException(
                    $"Failed to get documentation for property '{property.Name}' of type '{property.DeclaringType?.FullName}'. {ex.Message}", ex);
            }
        });
    }

    /// <summary>
    /// Converts any C# object to FunctionParameter with full type introspection and XML docs.
    /// </summary>
    /// <param name="obj">The object to convert.</param>
    /// <param name="parameterName">Optional parameter name (defaults to "parameter")</param>
    /// <returns>FunctionParameter representation of the object</returns>
    public static FunctionParameter ToFunctionParameter(this object obj, string parameterName = "parameter")
    {
        // Uses the instance's runtime type, so a derived object lists the derived type's
        // properties; a null object throws NullReferenceException here.
        var type = obj.GetType();

        // Load XML documentation
        XmlDocReader docReader = XmlDocReader.Load(type.Assembly);
        var visitedTypes = new HashSet<Type>();

        // Create the parameter definition
        return CreateFunctionParameter(
            parameterName,
            type,
            string.Empty, // No description for standalone object conversion
            docReader,
            visitedTypes
        );
    }

    /// <summary>
    /// Converts a System.Type to a FunctionParameter with full type introspection and XML docs.
    /// </summary>
    /// <param name="type">The type to convert.</param>
    /// <param name="parameterName">Optional parameter name (defaults to "parameter")</param>
    /// <returns>FunctionParameter representation of the type</returns>
    public static FunctionParameter ToFunctionParameter(this Type type, string parameterName = "parameter")
    {
        // Load XML documentation from the type's assembly
        XmlDocReader docReader = XmlDocReader.Load(type.Assembly);
        var visitedTypes = new HashSet<Type>();

        // Create the parameter definition
        return CreateFunctionParameter(
            parameterName,
            type,
            string.Empty,
            docReader,
            visitedTypes
        );
    }
}

public class XmlDocReader
{
    /// <summary>
    /// One reader per XML file path, kept for the life of the process.
    /// </summary>
    private static readonly ConcurrentDictionary<string, XmlDocReader> _cache = new();
    private readonly XDocument _xmlDoc;

    private XmlDocReader(XDocument xmlDoc)
    {
        _xmlDoc = xmlDoc;
    }

    public static XmlDocReader Load(Assembly assembly)
    {
        try
        {
            // Looks for the documentation file beside the assembly, e.g. Foo.dll gives Foo.xml in
            // the same folder.
            var xmlFilePath = Path.ChangeExtension(assembly.Location, ".xml");
            if (!File.Exists(xmlFilePath))
            {
                // A missing file gives a new empty reader that is not cached, so a file that
                // appears later is picked up on the next Load.
                return new XmlDocReader(new XDocument(new XElement("doc")));
            }

            return _cache.GetOrAdd(xmlFilePath, path =>
            {
                try
                {
                    return new XmlDocReader(XDocument.Load(path));
                }
                catch
                {
                    // A file that fails to parse is cached as an empty reader and not retried for
                    // the rest of the process.
                    return new XmlDocReader(new XDocument(new XElement("doc")));
                }
            });
        }
        catch
        {
            // Any other failure also yields an empty reader, so Load itself does not throw.
            return new XmlDocReader(new XDocument(new XElement("doc")));
        }
    }

    public string? GetMethodSummary(MethodInfo method)
    {
        var memberName = GetMemberName(method);
        var memberElement = GetMemberElement(memberName);

        // Returns the trimmed text of the member's summary element, or null when either the member
        // or its summary is absent.
        return memberElement?.Element("summary")?.Value.Trim();
    }

    /// <summary>
    /// Gets the summary of a property from the XML documentation.
    /// </summary>
    /// <param name="property">The property to find the summary for.</param>
    /// <returns>The summary of the property, or null if not found.</returns>
    public string? GetPropertySummary(PropertyInfo property)
    {
        var memberName = GetPropertyMemberName(property);
        var memberElement = GetMemberElement(memberName);

        return memberElement?.Element("summary")?.Value.Trim();
    }

    /// <summary>
    /// Gets the description of a parameter from the XML documentation.
    /// </summary>
    /// <param name="method">The method that contains the parameter.</param>
    /// <param name="parameterName">The name of the parameter.</param>
    /// <returns>The description of the parameter, or an empty string if not found.</returns>
    public string GetParameterDescription(MethodInfo method, string parameterName)
    {
        var memberName = GetMemberName(method);
        var memberElement = GetMemberElement(memberName);

        // Takes the first param element whose name attribute equals the parameter name exactly; no
        // match gives an empty string, never null.
        return memberElement?.Elements("param")
            .FirstOrDefault(p => p.Attribute("name")?.Value == parameterName)
            ?.Value.Trim() ?? string.Empty;
    }

    private XElement? GetMemberElement(string memberName)
    {
        // Scans every member element in document order on each call; the first with a matching
        // name attribute wins.
        return _xmlDoc.Descendants("member")
            .FirstOrDefault(m => m.Attribute("name")?.Value == memberName);
    }

    private string GetMemberName(MethodInfo method)
    {
        try
        {
            // Nested types appear in FullName with a plus sign, which the documentation IDs write
            // as a dot.
            var typeName = method.DeclaringType?.FullName?.Replace("+", ".") ?? string.Empty;
            var visitedTypes = new HashSet<Type>();

            // Handle various parameter types safely
            var parameters = string.Join(",", method.GetParameters()
                .Select(p => GetTypeName(p.ParameterType, visitedTypes, 0)));

            // For N.C.Foo(List<int> x) this gives
            // M:N.C.Foo(System.Collections.Generic.List{System.Int32}); a method with no
            // parameters gets no parentheses.
            return $"M:{typeName}.{method.Name}{(string.IsNullOrEmpty(parameters) ? "" : $"({parameters})")}";
        }
        catch
        {
            // Fallback to simple method name without parameters
            var typeName = method.DeclaringType?.FullName?.Replace("+", ".") ?? string.Empty;
            // If building the parameter list throws, the name without parameters is used, which
            // matches only members documented that way.
            return $"M:{typeName}.{method.Name}";
        }
    }

    private string GetPropertyMemberName(PropertyInfo property)
    {
        var typeName = property.DeclaringType?.FullName?.Replace("+", ".");
        // For property Name on nested type N.Outer+Inner this gives P:N.Outer.Inner.Name.
        return $"P:{typeName}.{property.Name}";
    }

    private string GetTypeName(Type type, HashSet<Type> visitedTypes, int depth)
    {
        // Prevent infinite recursion
        if (depth > 10)
            return "System.Object";

        // Handle arrays specially
        if (type.IsArray)
        {
            var elementType = type.GetElementType();
            // Recurses once per array level, so int[][] gives System.Int32[][].
            return elementType != null ? $"{GetTypeName(elementType, visitedTypes, depth + 1)}[]" : "System.Array";
        }

        // Handle circular references in collections
        if (visitedTypes.Contains(type))
        {
            // A generic type already being named higher up is written as its plain FullName
            // instead of being expanded again.
            return type.FullName ?? "System.Object";
        }

        // Handle generic types
        if (type.IsGenericType)
        {
            visitedTypes.Add(type);
            try
            {
                // Strips the arity suffix and lists the arguments in braces:
                // Dictionary<string,int> becomes
                // System.Collections.Generic.Dictionary{System.String,System.Int32}.
                var genericTypeName = type.GetGenericTypeDefinition().FullName;
                var genericArgs = string.Join(",", type.GetGenericArguments()
                    .Select(t => GetTypeName(t, visitedTypes, depth + 1)));
                return $"{genericTypeName?.Split('`')[0]}{{{genericArgs}}}";
            }
            finally
            {
                // Removed in finally so the type is freed for sibling arguments even when naming
                // an argument throws.
                visitedTypes.Remove(type);
            }
        }

        return type.FullName ?? "System.Object";
    }
}
