/*
 * Defines three connection document templates (database, cloud and API), each stored with the
 * DBConnection file type and a localized description, image and new-file prefix. It collects them
 * into one list and maps a template's display name to a shared-connection template name.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;

namespace Selmerel.QueryEditor;

public static class ConnectionDocumentTemplatesList
{
    /// <summary>
    /// These display-name constants serve both as template Name values and as the keys matched in
    /// GetTemplateName, so changing one changes both.
    /// </summary>
    public const string DbConnection = "Database Connection";
    public static readonly DocumentTemplateBase DatabaseConnection = new DocumentTemplateBase
    {
        Name = DbConnection,
        Description = Localizable.DocDesc.DatabaseConnection.Description,
        ImageName = Localizable.Images.DatabaseConnectionHighRes, 
        FileType = FileType.DBConnection,
        NewFileNamePrefix = Localizable.DocDesc.DatabaseConnection.NewFilePrefix,
        TemplateFlags = DocumentTemplateFlags.None
    };

    public const string ApiConnection = "API Connection";
    public const string CloudStorageConnection = "Cloud Connection";
    public static readonly DocumentTemplateBase CloudConnection = new DocumentTemplateBase
    {
        Name = CloudStorageConnection,
        Description = Localizable.DocDesc.CloudConnection.Description,
        ImageName = Localizable.Images.CloudConnectionHighRes,
        FileType = FileType.DBConnection,
        NewFileNamePrefix = Localizable.DocDesc.CloudConnection.NewFilePrefix,
        TemplateFlags = DocumentTemplateFlags.None
    };

    public static readonly DocumentTemplateBase APIConnection = new DocumentTemplateBase
    {
        Name = ApiConnection,
        Description = Localizable.DocDesc.ApiConnection.Description,
        ImageName = Localizable.Images.ApiConnectionHighRes,
        FileType = FileType.DBConnection,
        NewFileNamePrefix = Localizable.DocDesc.ApiConnection.NewFilePrefix,
        TemplateFlags = DocumentTemplateFlags.None
    };

    /// <summary>
    /// Static initializers run in textual order, so this list must stay below the three template
    /// fields or it would capture nulls. Entries are kept in database, cloud, API order.
    /// </summary>
    public static List<DocumentTemplateBase> ConnectionTemplateList = new List<DocumentTemplateBase>()
    {
        DatabaseConnection,
        CloudConnection,
        APIConnection,
    };

    /// <summary>
    /// Matches the exact, case-sensitive name: "Cloud Connection" gives "SharedWebConnection", and
    /// any other name, including null, gives "Unknown".
    /// </summary>
    public static string GetTemplateName(string documentTemplateName)
    {
        return documentTemplateName switch
        {
            ApiConnection => "SharedRestApiConnection",
            DbConnection => "SharedConnection",
            CloudStorageConnection => "SharedWebConnection",
            _ => "Unknown"
        };
    }
}
