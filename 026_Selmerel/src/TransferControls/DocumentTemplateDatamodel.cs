/*
 * Describes the data-model document type and handles its file operations: creating an empty file,
 * loading it and verifying it. Each operation makes a new DataModelDocumentPersister, so nothing
 * is kept between calls. Both Verify overloads load the file fresh and wrap it in a
 * FlowDocumentContext with no other context. The overload that takes a context type also sets the
 * verifier's mode from it.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls;

internal class DocumentTemplateDatamodel : DocumentTemplateFlowBase
{
    public DocumentTemplateDatamodel()
    {
        Name = "Data Model";
        Description = Localizable.DocDesc.DataModel.Description;
        ImageName = "DataModel";
        FileType = FileType.Mdl;
        DocumentWindowClass = typeof(DocumentWindowDataModelGeneralWpf);
        NewFileNamePrefix = Localizable.DocDesc.DataModel.NewFilePrefix;
        // Allows new documents of this type to be created and listed in the project.
        TemplateFlags = DocumentTemplateFlags.CanCreateNew | DocumentTemplateFlags.ShowInProject;
    }

    public override void CreateAndSaveEmptyDocument(string filePath)
    {
        new DataModelDocumentPersister(null, false).CreateAndSaveInstance(filePath, null);
    }

    public override VerificationMessageList Verify(string filePath)
    {
        var verifier = new DataModel2DocumentVerifier(new FlowDocumentContext(LoadDocument(filePath), null, null, null));
        return GetMessages(verifier);
    }

    private static DataModelDocument LoadDocument(string filePath)
    {
        var persister = new DataModelDocumentPersister(null, false);
        return persister.LoadXmlFromFile(filePath);
    }

    public override VerificationMessageList Verify(string filePath, ContextType verificationContextType)
    {
        var verifier = new DataModel2DocumentVerifier(new FlowDocumentContext(LoadDocument(filePath), null, null, null))
        {
            VerificationMode = verificationContextType.GetVerificationMode()
        };
        return GetMessages(verifier);
    }

    public override object Load(string filePath)
    {
        return new DataModelDocumentPersister(null, false).LoadXmlFromFile(filePath);
    }
}
