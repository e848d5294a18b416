/*
 * Builds and takes apart the strings that identify catalog artifacts. A path is the namespace and
 * name joined by dots, with the catalog version appended only when an ICatalogInfo was supplied.
 * The other helpers add or strip the deployed prefix or the catalog file extension, or turn a path
 * into API or URI form. CatalogInfo is the only state the methods share, and derived handlers pass
 * it in through the constructor.
 */
using System.Linq;
using System.Text;
using Selmerel.Core;

#nullable enable
namespace Selmerel.DataContracts;

public class ResourceCatalogPathHandler : DisposableBase
{
    protected ICatalogInfo? CatalogInfo;

    public ResourceCatalogPathHandler(ICatalogInfo? catalogInfo = null)
    {
        CatalogInfo = catalogInfo;
    }

    /// <summary>
    /// Adds the entity name after the artifact path, for example Sales.Orders.2.Customer. The
    /// result therefore carries the version too when CatalogInfo is set.
    /// </summary>
    public string GetDatamodelEntityPath(string entityName, string artifactName, string fileNamespace)
    {
        var builder = new StringBuilder();
        builder.Append(GetArtifactPath(artifactName, fileNamespace));
        builder.Append(ResourceCatalogConstants.NamespaceSeparator);
        builder.Append(entityName);

        return builder.ToString();
    }

    public static string ConvertArtifactPathToApiPath(string artifactPath)
    {
        // Every dot becomes a slash, including dots inside a name: Sales.Orders.2 becomes
        // Sales/Orders/2.
        return artifactPath.Replace(ResourceCatalogConstants.NamespaceSeparator[0], '/');
    }

    /// <summary>
    /// Example: namespace Sales and name Orders give Sales.Orders, or Sales.Orders.2 when
    /// CatalogInfo reports version 2.
    /// </summary>
    public string GetArtifactPath(string artifactName, string fileNamespace)
    {
        var builder = new StringBuilder();
        builder.Append(fileNamespace);
        builder.Append(ResourceCatalogConstants.NamespaceSeparator);
        builder.Append(artifactName);

        if (CatalogInfo != null)
        {
            builder.Append(ResourceCatalogConstants.NamespaceSeparator);
            builder.Append(CatalogInfo?.Version);
        }

        return builder.ToString();
    }

    public string GetValidArtifactNamespace(string filePath, string projectPath)
    {
        string projectFileName = FilePath.GetFileNameWithoutExtension(projectPath);  //File Name without any file extension
        string relativeDirPath = GetRelativeDirectoryPath(filePath, projectPath);    //Relative path from File to its Parent Folder
        var appender = new[] { projectFileName, relativeDirPath };
        // Without a relative directory, the namespace comes from the project file name alone.
        // Otherwise the two parts are joined with the directory separator before being passed to
        // Common.MakeValidNamespace.
        string relativePath = string.IsNullOrEmpty(relativeDirPath)
                                                       ? projectFileName
                                                       : string.Join(FilePath.DirectorySeparatorChar.ToString(), appender);

        return Common.MakeValidNamespace(relativePath);
    }

    public string GetRelativeDirectoryPath(string filepath, string projectPath)
    {
        string projectDir = FilePath.GetDirectoryName(projectPath, true);
        return FilePath.GetRelativePath(FilePath.GetDirectoryName(filepath, true), projectDir);
    }

    public string GetRoleResourceArtifactUri(ResourceCatalogArtifact artifact)
    {
        var builder = new StringBuilder();
        builder.Append("Catalog://");
        builder.Append(EnumProcessor.GetDescription<CatalogArtifactCategory>(artifact.ArtifactCategory));
        builder.Append("/");
        builder.Append(artifact.ArtifactPath);

        return builder.ToString();
    }

    public string AppendArtifactWithDeployedPrefix(string artifact)
    {
        var builder = new StringBuilder();
        builder.Append(ResourceCatalogConstants.DeployedPrefix);
        builder.Append(artifact);

        return builder.ToString();
    }

    /// <summary>
    /// Inverse of AppendArtifactWithDeployedPrefix. SanitizeConnectionName uses it to strip the
    /// prefix from connection names.
    /// </summary>
    public string RemoveDeployedPrefixFromArtifact(string artifact)
    {
        return artifact.RemoveString(ResourceCatalogConstants.DeployedPrefix);
    }

    public string GetDeploymentFilePath(string filePath, string deploymentName)
    {
        // Example: deployment Prod and path a/b.xml give [Prod](a/b.xml).
        return $"[{deploymentName}]({filePath})";
    }
    
    public string GetValidArtifactName(string artifactName)
    {
        // Null, empty or whitespace names return an empty string without reaching
        // MakeValidCatalogName. Any other name is passed on with the 512-character cap.
        if (string.IsNullOrWhiteSpace(artifactName))
        {
            return string.Empty;
        }

        return Common.MakeValidCatalogName(artifactName, ResourceCatalogConstants.ArtifactNameMaxLength);
    }

    public string SanitizeArtifactPath(string artifactPath)
    {
        return FilePath.GetFileName(artifactPath);
    }

    public string SanitizeConnectionName(string connectionName)
    {
        return RemoveDeployedPrefixFromArtifact(connectionName);
    }

    public static string GetCatalogFilePath(string filePath)
    {
        var builder = new StringBuilder();
        builder.Append(filePath);
        builder.Append(FileType.Catalog.GetExtention());

        return builder.ToString();
    }

    public static string GetArtifactPathFromCatalogPath(string catalogPath)
    {
        // string.Replace drops every occurrence of the extension, not only a trailing one.
        return catalogPath.Replace(FileType.Catalog.GetExtention(), "");
    }
}
