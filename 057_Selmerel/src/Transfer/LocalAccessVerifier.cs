/*
 * Adds a verifier error for each file path an action would use on the local file system when local
 * files are not allowed. Cloud paths, SQL script and transfer files are exempt. So are actions
 * whose item data implements IHasSharedResourcePaths or IHasUnrestrictedLocalAccess.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class LocalAccessVerifier(FlowDocumentVerifier flowVerifier)
{
    private readonly FlowDocumentVerifier _FlowVerifier = flowVerifier;
    private readonly FileType[] _UnrestrictedFileTypes = [ FileType.SqlScript, FileType.Xfer];

    private bool HasUnrestrictedAccess(IFlowItemData itemData)
    {
        return itemData is IHasSharedResourcePaths or IHasUnrestrictedLocalAccess;
    }

    public void VerifyLocalPaths(FlowDocumentActionList actions)
    {
        actions.ForEach(action =>
        {
            if (HasUnrestrictedAccess(action.ItemData))
            {
                return;
            }

            action.FilePaths.ForEach(filePath => VerifyLocalFileAccess(filePath.Path, action.Name));
        });
    }

    private void VerifyLocalFileAccess(string filePath, string actionName)
    {
        if (_UnrestrictedFileTypes.Contains(FilePath.GetFileType(filePath, false)))
        {
            return;
        }

        // One error per offending path, so an action with two local paths yields two errors.
        if (!JaldaLinContext.AllowLocalFiles && !CloudPath.IsCloudPath(filePath))
        {
            _FlowVerifier.AddError(actionName, Localizable.Strings.LocalFileAccessNotAllowed);
        }
    }
}
