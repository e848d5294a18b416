/*
 * Base class for turning a shared action into a saved REST API flow and catalog entry. Build first
 * calls the subclass's BuildApiDocument, which returns a temporary path and the generated flow
 * document. It saves that document as XML at that path, then creates a catalog document and saves
 * it beside the flow, and returns all three. Subclasses supply SourceDescription, which names both
 * the temp file prefix and the catalog namespace. Shared helpers derive the API path from the
 * artifact path and build file-based endpoint info from the item's field layout.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.Server.Components;

public abstract class SharedActionToApiFlowBuilderBase
{
    protected readonly SharedAction _SharedAction;
    private readonly string _ArtifactPath;
    private readonly ResourceCatalogArtifact _Artifact;

    protected abstract string SourceDescription {get;}
    protected abstract string BuildApiDocument(out RDataflowDocument document);

    protected SharedActionToApiFlowBuilderBase(SharedAction sharedAction, ResourceCatalogArtifact artifact)
    {
        _SharedAction = sharedAction;
        _ArtifactPath = artifact.ArtifactPath;
        _Artifact = artifact;
    }

    public (string APIPath, RDataflowDocument ApiDocument, CatalogDocument CatalogDocument) Build()
    {
        // The subclass must fill document and return a writable path; saving happens here, not in
        // the subclass.
        var apiPath = BuildApiDocument(out var document);

        new RDataflowPersister().SaveXmlToFile(document, apiPath);

        var catalogInfo = CreateCatalogInfo();
        // The catalog file sits next to the flow file: its name is the flow path, a dot, and the
        // RCF file type value.
        var path = $"{apiPath}.{FileType.RCF}";
        BuildCatalogFile(catalogInfo, path);
        return (apiPath, document, catalogInfo);
    }

    private void BuildCatalogFile(CatalogDocument catalogInfo, string path)
    {
        var catalogPersister = new CatalogDocumentPersister();
        catalogPersister.SaveXmlToFile(catalogInfo, path);
    }

    protected string BuildApiPath()
    {
        return  ResourceCatalogPathHandler.ConvertArtifactPathToApiPath(_ArtifactPath);
    }

    /// <summary>
    /// Columns follow the layout's field order, each with its declared name and data type; an empty
    /// layout gives a table with no columns.
    /// </summary>
    private static Table CreateTable(DataflowItemDataWithLayout itemData)
    {
        var fields = itemData.Layout.Fields;
        var table = new Table();
        foreach (var field in fields) 
        {
            table.Columns.Add(field.Name, field.DataType);
        }
        return table;
    }
    
    /// <summary>
    /// Shared by the file-based builders; the item data's layout supplies the columns and its file
    /// path becomes the endpoint's file source, with pagination on.
    /// </summary>
    protected FileEndpointCrudInfo CreateCrudEndpointInfo(DataflowItemDataSourceFile itemData)
    {
        var table = CreateTable(itemData);
        var endpointInfo = new FileEndpointCrudInfo(new FilePath(itemData.FilePath, true) , BuildApiPath())
        {
            Table = table, 
            Description = "this is a generated api flow",
            EnablePagination = true,
        };
        return endpointInfo;
    }

    protected CatalogDocument CreateCatalogInfo()
    {
        var catalogInfo = new CatalogDocument
        {
            Name = _Artifact.ArtifactPath,
            Namespace = SourceDescription,
            ShortDescription = "this is a generated api flow",
            ArtifactFileType = FileType.RDLX,
        };
        // Marks the catalog entry, keyed by its name (the artifact path), to be published.
        catalogInfo.PublishToCatalog.Add(new SerialKeyValuePair<string, bool>(catalogInfo.Name, true));

        return catalogInfo;
    }

    protected string GetTempApiPath()
    {
        // The source description becomes the temp file name prefix and the extension is RDLX, the
        // same type the catalog document declares.
        var tempFileName = TempFileManager.GetTempFileName(SourceDescription, FileType.RDLX.GetExtention());
        return tempFileName;
    }
}
