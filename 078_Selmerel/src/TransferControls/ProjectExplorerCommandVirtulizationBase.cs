/*
 * Gives file commands a helper that offers to save the open data-model document for a path. It
 * looks for an already open document whose file name equals the path and is a
 * DocumentWindowDataModelBaseWpf, and opens the file if none is found. The user is asked only when
 * that document has unsaved changes.
 */
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

internal abstract class ProjectExplorerCommandVirtulizationBase : ProjectExplorerFileCommandBase
{
    protected void CheckAndSave(string filePath)
    {
        var docs = IdeManager.Instance.GetDocuments();

        if (string.IsNullOrEmpty(filePath))
        {
            return;
        }

        DocumentWindowDataModelBaseWpf dataModelDoc = null;

        bool documentFound = false;
        foreach (var doc in docs)
        {
            // The file names are compared with string equality, which is ordinal, so a path that
            // differs only in case or form is treated as not open.
            if (doc.FileName == filePath && doc is DocumentWindowDataModelBaseWpf documentWindowDataModelBaseWpf)
            {
                documentFound = true;
                dataModelDoc = documentWindowDataModelBaseWpf;
                break;
            }
        }

        if (!documentFound)
        {
            // A direct cast is used here, so an opened document of another type raises an
            // exception instead of giving null.
            dataModelDoc = (DocumentWindowDataModelBaseWpf)IdeManager.Instance.CreateFileDocumentAndOpen(filePath);
        }

        // Check for null after attempting to retrieve or create the document
        if (dataModelDoc == null)
        {
            return;
        }

        if (dataModelDoc.IsDirty && InfoBoxWPF.ShowYesNo(
                string.Format(Localizable.Strings.DoYouWantToSaveThisFileP0, 
                    dataModelDoc.FileName)) == System.Windows.MessageBoxResult.Yes)
        {
            dataModelDoc.Save();
        }
    }
}
