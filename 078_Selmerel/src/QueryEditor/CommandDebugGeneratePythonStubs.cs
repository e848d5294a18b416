/*
 * Writes a Python stub module for AiAgentContext and, recursively, for the project types reached
 * through its public methods and properties. GenerateStubs and GetPythonTypeFromSystemType call
 * each other. Mapping a member's type to a Python name first emits a class for any project type
 * not yet seen, so those classes are appended before the class that refers to them. The static
 * CreatedTypes list records emitted types across the recursion and is reset at the start of each
 * run. Import lines are inserted at the top of the builder the first time a Dict or an Enum is
 * needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text;
using Selmerel.Transfer.AiAgent;
using Selmerel.Core;

namespace Selmerel.QueryEditor;

class CommandDebugGeneratePythonStubs : DevCommandBase
{
    /// <summary>
    /// Types already emitted. A type is added before its members are visited, so a type that refers
    /// back to itself does not recurse forever, and each class or enum is written once per run.
    /// </summary>
    public static List<Type> CreatedTypes = new List<Type>();

    public CommandDebugGeneratePythonStubs()
    {
        Descriptor = Localization.Localizable.Commands.GeneratePythonStubs;
    }

    protected override void Perform()
    {
        GenerateStubForAgentContext();
    }

    public static void GenerateStubForAgentContext()
    {
        // Reset so that a second run writes every class again into a fresh builder.
        CreatedTypes = new();
        StringBuilder sb = new();


        GenerateStubs(sb, typeof(AiAgentContext));
        var output = sb.ToString();


        var path = FilePath.Combine( AssemblyExtensionMethods.GetDirectory(Assembly.GetExecutingAssembly()),
                       "PythonInterpreterScripts", "python_stubs", "selmerel", "ai_agent", "__init__.py");
        File.WriteAllText(path, output);

    }

    public static void GenerateStubs(StringBuilder sb, Type type)
    {
        // Array and by-ref types such as Foo[] or Int32& get no class of their own; their names
        // carry these markers.
        if (type.Name.Contains("[]") || type.Name.Contains("&"))
            return;

        CreatedTypes.Add(type);


        // GetMethods also returns inherited public methods, so this first pass emits types used by
        // base-class members as well. The later pass writes only the members declared on this
        // type.
        var methods = type.GetMethods();
        foreach (var method in methods)
        {
            // IsSpecialName filters out property and event accessors and operators.
            if (method.IsPublic && !method.IsSpecialName)
            {
                foreach (var attrib in method.GetParameters())
                {
                    GetPythonTypeFromSystemType(sb, attrib.ParameterType);
                }

                GetPythonTypeFromSystemType(sb, method.ReturnType);
            }
        }

        var properties = type.GetProperties();
        foreach (var prop in properties)
        {
            // Matching the declaring type by simple name keeps only properties declared on this
            // type itself.
            if (prop.DeclaringType.Name != type.Name)
                continue;

            GetPythonTypeFromSystemType(sb, prop.PropertyType);
        }

        // The header comes after the two preparatory passes, so referenced classes not emitted
        // before appear above it.
        sb.AppendLine($"class {type.Name}:");
        sb.AppendLine("\tdef __init__(self):...");




        foreach (var method in methods)
        {
            if (!method.IsPublic || method.IsSpecialName || method.DeclaringType.Name != type.Name)
                continue;

            // For a type handled in the first pass, this call finds it in CreatedTypes and returns
            // only its name.
            var returnType = GetPythonTypeFromSystemType(sb, method.ReturnType);
            if (returnType.Contains("[]") || returnType.Contains("&"))
                continue;

            // Static methods get no self. For example, an instance method Run(int count) returning
            // string becomes "def Run(self, count : int) -> str : ...".
            List<string> parameters = method.IsStatic ? new List<string>() : new List<string> { "self" };
            foreach (var attrib in method.GetParameters())
            {
                var typeName = GetPythonTypeFromSystemType(sb, attrib.ParameterType);
                // Only the parameter is dropped here; the method is still written without it.
                if (typeName.Contains("[]") || typeName.Contains("&"))
                    continue;
                parameters.Add(attrib.Name + " : " + typeName);
            }

            sb.AppendLine($"\tdef {method.Name}({string.Join(", ", parameters)}) -> {returnType} : ...");
        }

        foreach (var prop in properties)
        {
            if (prop.DeclaringType.Name != type.Name)
                continue;

            var typeName = GetPythonTypeFromSystemType(sb, prop.PropertyType);
            if (typeName.Contains("[]") || typeName.Contains("&"))
                continue;
            // Each property is written as a method that takes self, unless its getter is static. A
            // property without a getter is treated as an instance member.
            sb.AppendLine($"\tdef {prop.Name}({(prop.GetMethod?.IsStatic == true ? "" : "self")}) -> {typeName} : ...");
        }
    }


    /// <summary>
    /// Maps a CLR type to a Python annotation, for example long to int, Guid to str and
    /// Dictionary&lt;string, int&gt; to Dict[str, int]. Other types in non-project namespaces
    /// become None, and project types return their own name after being emitted if they are new.
    /// </summary>
    public static string GetPythonTypeFromSystemType(StringBuilder sb, Type type)
    {
        if (type == typeof(string))
            return "str";

        if (type == typeof(int) || type == typeof(long))
            return "int";

        if (type == typeof(double) || type == typeof(float))
            return "float";

        if (type == typeof(Guid))
            return "str";

        if (type == typeof(bool))
            return "bool";

        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            // Searching the whole text keeps the import to one occurrence, placed above every
            // class.
            if (!sb.ToString().Contains("from typing import Dict"))
                sb.Insert(0, "from typing import Dict\n\n");

            Type keyType = type.GetGenericArguments()[0];
            Type valueType = type.GetGenericArguments()[1];

            return $"Dict[{GetPythonTypeFromSystemType(sb, keyType)}, {GetPythonTypeFromSystemType(sb, valueType)}]";
        }

        if (type.IsEnum)
        {
            // Enums are recorded here rather than through GenerateStubs, so each enum class is
            // written only once.
            if (!CreatedTypes.Contains(type))
            {
                CreatedTypes.Add(type);
                if (!sb.ToString().Contains("from enum import Enum"))
                    sb.Insert(0, "from enum import Enum\n\n");

                // get all the names in the enum
                var enumNames = Enum.GetNames(type);
                sb.AppendLine($"class {type.Name}(Enum):");
                foreach (var enumName in enumNames)
                {
                    // Only the member names are written; the values stay as the Python ellipsis.
                    sb.AppendLine($"    {enumName} = ...");
                }

                sb.AppendLine("");
            }

            return type.Name;
        }

        if (IsSystemType(type))
        {
            return "None";
        }

        if (CreatedTypes.Contains(type))
            return type.Name;


        GenerateStubs(sb, type);
        return type.Name;
    }

    public static bool IsSystemType(Type type)
    {
        // A type outside both namespace prefixes counts as a system type. A type with no namespace
        // does not count, so it is generated as a class.
        return type.Namespace != null && (!type.Namespace.StartsWith("Selmerel.Transfer.AiAgent") && !type.Namespace.StartsWith("Selmerel.DataContracts.PythonServer"));
    }
}
