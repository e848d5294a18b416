/*
 * Gates moving forward from a file editor on the chosen path. Reading CanMoveNext reruns the
 * checks each time. The checks run in order: designer mode, missing FilePath, blank UNC path,
 * malformed path or cloud directory, and a file-existence check that applies only to read usage.
 * Each failure shows a message box before returning false, so reading the property can raise a
 * dialog. Any exception is shown as an error and treated as a failure.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;

namespace Selmerel.BaseControls
{
    public class BaseDataFlowItemFileEditorControlWPF : BaseDataFlowItemEditorControlWPF, ISupportFileItemData
    {
        /// <summary>
        /// Not cached: each read revalidates and may show a dialog.
        /// </summary>
        public bool CanMoveNext
        {
            get
            {
                return ValidatedToMoveNext();
            }
        }

        private bool ValidatedToMoveNext()
        {
            try
            {
                // Inside the designer the result is false and no message is shown.
                if (DesignMode)
                    return false;

                // Window.GetWindow yields null when the control is not hosted in a window, and
                // that null becomes the message-box owner.
                var window = Window.GetWindow(this);

                if (FilePath == null)
                {
                    InfoBoxWPF.Show(window, Localizable.Messages.FilePathMustBeProvided.Text);
                    return false;
                }

                // Validation runs on the UNC form of the path, not on any other form FilePath may
                // hold.
                var path = FilePath.UncPath;

                if (string.IsNullOrWhiteSpace(path))
                {
                    InfoBoxWPF.Show(window, Localizable.Messages.FilePathMustBeProvided.Text);
                    return false;
                }

                // A path that is well formed but names a cloud directory is rejected with the same
                // invalid-path message.
                if ((!Core.Common.IsFilePathValid(path)) || CloudPath.IsCloudDirectory(path))
                {
                    InfoBoxWPF.Show(window, Localizable.Messages.FilePathIsInvalid.Text);
                    return false;
                }

                if (FileUsage == FileUsage.Read)
                {
                    // Only read usage needs an existing file, and any path containing "$" skips
                    // the check; for example, "C:\in\$Name.csv" passes even when no such file
                    // exists.
                    if (!Core.FilePath.FileExists(path, DesignerContext?.DocumentContext) && !path.Contains("$"))
                    {
                        InfoBoxWPF.Show(window, Localizable.Messages.FileDoesNotExistOrCaseMismatch.Text);
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // An exception from any check is reported with this control as the owner, and the
                // move is refused.
                InfoBoxWPF.ShowError(this, ex);

                return false;
            }
        }

        public virtual FilePath FilePath { get; set; }

        public virtual FileUsage FileUsage { get; set; }
    }
}
