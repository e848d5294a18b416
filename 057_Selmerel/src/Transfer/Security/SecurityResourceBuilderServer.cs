/*
 * Builds URL resources without running the class loader. It scans every loaded assembly for types
 * marked with UriTemplateClassAttribute and passes each of their public constant string fields to
 * ProcessUrlClass.
 */
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.Transfer.Security;

public class SecurityResourceBuilderServer : SecurityResourceBuilder
{
    /// <summary>
    /// One URL resource for each route constant of the loaded [UriTemplateClass] classes.
    /// </summary>
    public static SecurableResourceList BuildFromUriTemplates()
    {
        var builder = new SecurityResourceBuilderServer();
        var templateClasses = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetLoadableTypes())
            .Where(t => t.IsDefined(typeof(UriTemplateClassAttribute), false));

        foreach (var type in templateClasses)
        {
            // Only literal string constants count. Each one is passed with no method type or
            // description, so its URI becomes its description, and routes of four characters or
            // fewer are dropped.
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static)
                         .Where(f => f.IsLiteral && f.FieldType == typeof(string)))
            {
                builder.ProcessUrlClass((string)field.GetRawConstantValue(), field.Name, string.Empty, null);
            }
        }

        return builder.Resources;
    }
}
