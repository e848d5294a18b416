/*
 * Previews one side of a merge conflict for a file. The merge option picks the icon, the
 * descriptor and what the controller is asked to show, so one class serves both the ours and
 * theirs menu items. Enablement is decided by the caller.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Core.Versioning.Git;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class GitCommandPreviewConflict : GitCommandBase
{
    private readonly string _FilePath;
    private readonly bool _IsEnabled;
    private readonly GitMergeOption _MergeOption;

    public GitCommandPreviewConflict(string filePath, GitMergeOption option, bool isEnabled)
    {
        _FilePath = filePath;
        _MergeOption = option;
        Name = "GitCommandPreviewConflict";

        // Ours uses the destination image and Theirs the source image; any other option falls back
        // to the missing-icon image.
        var icon = GetImage(option);
        ToolbarImage = icon;
        MenuImage = icon;
        Descriptor = AddDescriptor(_MergeOption);
        // Taken from the caller as is and fixed for the life of this instance.
        _IsEnabled = isEnabled;
    }

    public override bool Enabled => base.Enabled && _IsEnabled;

    protected override void Perform()
    {
        try
        {
            // Runs synchronously; a failure becomes an error toast, and no view is refreshed.
            GitController.PreviewFileMergeConflict(_FilePath, _MergeOption);
        }
        catch (Exception exc)
        {
            ToastNotification.ShowError(exc);
        }
    }

    private ImageSource GetImage(GitMergeOption option) =>
        option switch
        {
            GitMergeOption.Ours => IconManager.GetImage(Localizable.Images.GitDestination, ImageMode.DrawingImage),
            GitMergeOption.Theirs => IconManager.GetImage(Localizable.Images.GitSource, ImageMode.DrawingImage),
            _ => IconManager.MissingIconImage
        };

    /// <summary>
    /// Reuse the same command for using a different descriptor.
    /// </summary>
    private LocalizableCommand AddDescriptor(GitMergeOption option) =>
        option switch
        {
            GitMergeOption.Ours => Localizable.Commands.GitCommandPreviewConflictPreviewOurs,
            GitMergeOption.Theirs => Localizable.Commands.GitCommandPreviewConflictPreviewTheirs,
            _ => Localizable.Commands.GitCommandPreviewConflictPreviewNone
        };
}
