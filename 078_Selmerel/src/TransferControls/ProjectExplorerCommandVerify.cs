/*
 * Provides a folder command that verifies the data-model files under the current project item. The
 * popup entry is offered only when the base allows it, the item is not a catalog node, and every
 * file path of the item has the Mdl extension. Perform then verifies each path whose file type has
 * a document template with the CanVerify flag, loading the document through that template.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

internal class ProjectExplorerCommandVerify : ProjectExplorerFolderCommandBase
{
    public ProjectExplorerCommandVerify()
    {
        Descriptor = Localizable.Commands.ProjectExplorerCommandVerify;

        ImageSource image = IconManager.GetImage(Localizable.Images.Verify16);
        MenuImage = image;
        ToolbarImage = image;
    }

    public override bool PopupEnabled => base.PopupEnabled && !IsCatalogNode()
    && IsDataModel();

    private bool IsDataModel()
    {
        bool IsMdl(string filePath) => FilePath.GetExtensionWithoutDot(filePath)
            .Equals(EnumProcessor.GetDescription(FileType.Mdl), StringComparison.CurrentCultureIgnoreCase);

        // All returns true for an empty sequence, so an item with no file paths still counts as a
        // data model here.
        return GetFilePaths(CurrentItem).All(IsMdl);
    }

    protected override void Perform()
    {
        bool CanVerify(string filePath)
        {
            FileType t = filePath.GetFileType();

            // Unknown types are rejected first. A known type is verifiable only if its template
            // exists and carries the CanVerify flag.
            if (t == FileType.Unknown)
                return false;

            return IdeManager.Instance.DocumentTemplates[t] is not null &&
                   IdeManager.Instance.DocumentTemplates[t].TemplateFlags.HasFlag(DocumentTemplateFlags.CanVerify);
        }

        // A CPException from any file ends the loop, so the files after it are not verified, and
        // the error is shown against the form.
        try
        {
            foreach (string filePath in GetFilePaths(CurrentItem).Where(CanVerify))
            {
                Verifier.RunVerify(
                    IdeManager.Instance.DocumentTemplates.GetForFilePath(filePath)
                        .Load(filePath), filePath, null, true);
            }
        }
        catch (CPException ex)
        {
            InfoBoxInvoker.ShowError(Form, ex);
        }
    }
}
