/*
 * Template for new virtual data model documents. It sets the display name, image, Vmdl file type
 * and window class, plus flags for the new-file dialog and caching. Creating, loading and
 * verifying go through DataModelDocumentVirtualPersister. Verify loads the file, runs a
 * DataModelVirtualVerifier over it, and flattens the verifier's grouped messages into one list.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferControls;

internal class DocumentTemplateDatamodelVirtual : DocumentTemplateFlowBase
{
    public DocumentTemplateDatamodelVirtual ()
    {
        Name = "Virtual Data Model";
        Description = Localization.Localizable.DocDesc.VirtualDataModel.Description;
        ImageName = Localization.Localizable.Images.DataModelVirtualFile;
        FileType = FileType.Vmdl;
        DocumentWindowClass = typeof (DocumentWindowDataModelVirtualWpf);
        NewFileNamePrefix = Localization.Localizable.DocDesc.VirtualDataModel.NewFilePrefix;
        TemplateFlags = DocumentTemplateFlags.NewFileDialog | DocumentTemplateFlags.Caching;
    }

    public override void CreateAndSaveEmptyDocument (string filePath)
    {
        // The persister is built with the same null and false arguments here and in Load.
        var persister = new DataModelDocumentVirtualPersister(null, false);
        persister.CreateAndSaveInstance (filePath);
    }

    public override VerificationMessageList Verify (string filePath)
    {
        // The cast throws if the loaded object is not a DataModelDocumentVirtual.
        var dataModelDocument = (DataModelDocumentVirtual) Load (filePath);
        var flowDocumentContext = new FlowDocumentContext (dataModelDocument);
        var verifier = new DataModelVirtualVerifier (flowDocumentContext);

        dataModelDocument.Verify (verifier);

        var messageList = new VerificationMessageList();
        // The verifier keeps its messages in groups; every group is flattened in turn, and each
        // message is cloned through XML serialization so the returned list holds copies.
        foreach (var messages in verifier.Messages.Values)
        {
            foreach (var message in messages)
            {
                messageList.Add (message.CloneWithXmlSerialization());
            }
        }

        return messageList;
    }

    public override object Load (string filePath)
    {
        var persister = new DataModelDocumentVirtualPersister(null, false);
        var dataModelDocument = persister.LoadXmlFromFile (filePath);
        return dataModelDocument;
    }
}
