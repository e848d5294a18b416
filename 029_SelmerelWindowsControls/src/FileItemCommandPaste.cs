/*
 * Paste command that reads a list of clipboard objects stored under the CloudClipboardObject type
 * name. It gives the list to the control's PasteCommand for the target directory and then
 * refreshes the WPF list on the UI thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces.FileBrowser;
using System.Windows;

namespace Selmerel.WindowsControls
{
    internal class FileItemCommandPaste : FileItemCommandBase
    {
        public FileItemCommandPaste(IFileBrowserListControl fileBrowserListControl, string directory)
            : base(fileBrowserListControl, null, directory)
        {
            Descriptor = Localizable.Commands.FileBrowserPaste;
            var image = IconManager.GetImage(Localizable.Images.Paste16);
            ToolbarImage = image;
            MenuImage = image;
            IsAsync = true;
        }

        public override bool Enabled
        {
            get
            {
                // Both the clipboard format and the control's flag must be present. The format
                // check uses only the name, not the type of the stored data.
                return System.Windows.Clipboard.ContainsData(typeof(CloudClipboardObject).FullName!) &&
                       FileBrowserListControl.PasteButtonEnabled;
            }
        }

        protected override async Task PerformAsync()
        {
            var clipboardItemList = System.Windows.Clipboard.GetData(typeof(CloudClipboardObject).FullName!) as List<CloudClipboardObject>;
            // The as cast yields null when the data is missing or is not a List of
            // CloudClipboardObject. In that case the command ends before TaskInProgress is set.
            if (clipboardItemList is null)
            {
                return;
            }

            FileBrowserListControl.TaskInProgress = true;
            await FileBrowserListControl.PasteCommand(Directory, clipboardItemList);

            // After the paste has finished, Dispatcher.Invoke runs the callback and then the
            // refresh on the UI thread. A control that is not a FileBrowserListControlWPF gets
            // neither.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (FileBrowserListControl is FileBrowserListControlWPF fileBrowserListView)
                {
                    fileBrowserListView.OnPasteComplete?.Invoke();
                    fileBrowserListView.RefreshView();
                }
            });
        }
    }
}
