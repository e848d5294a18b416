/*
 * Maps catalog artifact paths to tool function names and back, and maps file types to category
 * suffixes for artifact paths.
 */
using Selmerel.Core;

namespace Selmerel.AI.Tools;

public class CatalogArtifactAiFunctionCallPathBuilder
{
    private const string FunctionNamePrefix = "CATALOG-";

    /// <summary>
    /// Dots become hyphens after the prefix, so Agents.Sales becomes CATALOG-Agents-Sales.
    /// </summary>
    public static string BuildFunctionName(string artifactPath)
    {
        return FunctionNamePrefix + artifactPath.Replace('.', '-');
    }

    public static bool TryGetArtifactNameFromFunctionName(string functionName, out string artifactName)
    {
        if (functionName.StartsWith(FunctionNamePrefix))
        {
            // Reverses BuildFunctionName: CATALOG-Agents-Sales gives Agents.Sales.
            artifactName = functionName.Replace(FunctionNamePrefix, "").Replace('-', '.');
            return true;
        }

        artifactName = null;
        return false;
    }
    
    public static string GetArtifactCategory(FileType type)
    {
        var category = type switch
        {
            FileType.Capi => "Agents",
            FileType.Aif => "Agents",
            FileType.Df => "Dataflows",
            FileType.Wf => "Workflows",
            FileType.AiToolFlow => "Workflows",
            FileType.ApiEndpoint => "API",
            FileType.DataSource => "Sources",
            _ => "",
        };
        
        // An unlisted type gives an empty string, and a listed one gets a leading dot, so
        // FileType.Df gives .Dataflows, ready to append to a path.
        return string.IsNullOrWhiteSpace(category)
            ? category
            : $".{category}";
    }
}
