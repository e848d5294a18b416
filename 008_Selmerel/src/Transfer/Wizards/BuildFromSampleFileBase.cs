/*
 * Shared file-picking step for the build-from-sample commands. GetFilePath opens a read dialog in
 * the remembered import directory. It returns null on cancel, or on an invalid path after telling
 * the user. A valid path has its directory saved as the new default before the path is returned.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	public abstract class BuildFromSampleFileBase : PageLayoutCommand
	{
		protected string GetFilePath(FileTypes fileTypes)
		{
            FileSelectionDialog dialog = new FileSelectionDialog(fileTypes, FileUsage.Read, string.Empty, false, null);
            dialog.InitialDirectory = DefaultManager.GetDefault("ImportDirectoryTag");

            if (dialog.Show() != System.Windows.Forms.DialogResult.OK)
            {
                return null;
            }

		    if (Common.IsFilePathValid(dialog.FilePath))
		    {
		        DefaultManager.SetDefault("ImportDirectoryTag",
		            Selmerel.Core.FilePath.GetDirectoryName(dialog.FilePath, true));
		    }
		    else
		    {
                InfoBox.Show(Localizable.Messages.InvalidFilePath.Text);
                return null;
		    }

			return dialog.FilePath;
		}
    }
}
