using System.IO;
using System.Linq;
using System.Reflection;

namespace Selmerel.DataContracts;

/// <summary>
/// Reads the LLM templates and prompt texts embedded under Selmerel.DataContracts.Resources.LlmTemplates.
/// A prefix is either a full resource path or a folder path below that root ("Loaders.").
/// </summary>
public static class LlmResourceProvider
{
    private const string ResourceRoot = "Selmerel.DataContracts.Resources.LlmTemplates.";
    private const string TemplateExtension = ".template";

    private static Assembly ResourceAssembly => typeof(LlmResourceProvider).Assembly;

    private static string FullPrefix(string prefix) =>
        string.IsNullOrEmpty(prefix) ? ResourceRoot : prefix.StartsWith(ResourceRoot) ? prefix : ResourceRoot + prefix;

    /// <summary>
    /// The embedded template of this name, or null when there is none.
    /// </summary>
    public static Stream GetTemplateStream(string templateName, string prefix = "") =>
        ResourceAssembly.GetManifestResourceStream(FullPrefix(prefix) + templateName + TemplateExtension);

    /// <summary>
    /// The names (with extension) of the templates embedded under the prefix.
    /// </summary>
    public static string[] GetEmbeddedTemplateFiles(string prefix = "")
    {
        var fullPrefix = FullPrefix(prefix);
        return ResourceAssembly.GetManifestResourceNames()
            .Where(n => n.StartsWith(fullPrefix) && n.EndsWith(TemplateExtension))
            .Select(n => n.Substring(fullPrefix.Length))
            .ToArray();
    }

    public static Stream GetExpressionSyntaxStream() =>
        ResourceAssembly.GetManifestResourceStream(ResourceRoot + "ExpressionSyntax.md");

    public static Stream GetExpressionExamplesStream() =>
        ResourceAssembly.GetManifestResourceStream(ResourceRoot + "ExpressionExamples.md");
}
