using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer;

namespace Selmerel.QueryEditor;

/// <summary>
///     Document template for catalog documents.
/// </summary>
internal class DocumentTemplateCatalog : DocumentTemplateBase
{
    /// <summary>
    ///     Initializes a new instance of <see cref="DocumentTemplateCatalog"/> class.
    /// </summary>
    public DocumentTemplateCatalog()
    {
        // The name is a fixed identifier, not localized; the description, image and new-file
        // prefix come from the localization tables.
        Name = "DocumentTemplateCatalog";
        Description = Localizable.DocDesc.CatalogFile.Description;
        ImageName = Localizable.Images.Catalog;
        FileType = FileType.CatalogDocument;
        DocumentWindowClass = typeof(DocumentWindowCatalog);
        NewFileNamePrefix = Localizable.DocDesc.CatalogFile.NewFilePrefix;
        // Both flags are combined with a bitwise OR, so the template counts as help-system related
        // and needs a designer.
        TemplateFlags = DocumentTemplateFlags.HelpSystemRelated | DocumentTemplateFlags.RequreDesigner;
    }
    
    /// <summary>
    ///     Creates a new empty document with no objects at the specified file path and then saves it to the file.
    /// </summary>
    /// <param name="filePath">File path to create at.</param>
    public override void CreateAndSaveEmptyDocument(string filePath)
    {
        // _Note_		: This function is called without current project context, hence passed `projectContext` will be null.
        // _Situation_  : `CreateAndSaveInstance` creates new instance of `CatalogDocument` and by invoking `CatalogDocumentPersister` will assume `projectContext` to be null.
        new CatalogDocumentPersister().CreateAndSaveInstance(filePath);
    }
    
    /// <summary>
    ///     Verifies the document at the given file path.
    /// </summary>
    /// <param name="filePath">File path to the document to verify.</param>
    /// <returns>Verification result.</returns>
    public override VerificationMessageList Verify(string filePath)
    {
        // Verify reads the file through Load, the same persister used for opening. The cast throws
        // InvalidCastException if the loaded object is not a CatalogDocument.
        var catalog = (CatalogDocument)Load(filePath);
        var verifier = new CatalogInfoVerifier();

        verifier.Verify(catalog);

        // The messages gathered during Verify are copied into a new list for the caller.
        return new VerificationMessageList(verifier.Messages);
    }

    public override object Load(string filePath)
    {
        // Each call builds its own persister, so loads share no state.
        return new CatalogDocumentPersister().LoadXmlFromFile(filePath);
    }
}
