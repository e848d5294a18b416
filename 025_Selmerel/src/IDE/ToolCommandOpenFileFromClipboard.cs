/*
 * Opens the file whose path is on the clipboard: project files are loaded as a project, and any
 * other path is opened as a single file.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.IDE
{
    public class ToolCommandOpenFileFromClipboard : StandardCommand
    {
        public ToolCommandOpenFileFromClipboard()
        {
            Category = "Tools";
            Name = "OpenFileFromClipboard";
            Descriptor = Localizable.Commands.ToolCommandOpenFromClipboard;
            MenuImage = ToolbarImage = GetImage(Localizable.Images.Open16_Image);
            IsAsync = true;
        }

        /// <summary>
        /// Enabled by default; only a selected document that implements ISupportsOpenFromClipBoard
        /// can disable it, through CanOpenFromClipBoard.
        /// </summary>
        public override bool Enabled => !(IdeManager.Instance.SelectedDocument is ISupportsOpenFromClipBoard fromClipBoard) || fromClipBoard.CanOpenFromClipBoard;

        protected override async Task PerformAsync()
        {
             try
             {
                var text = System.Windows.Clipboard.GetText();
                
                if (string.IsNullOrEmpty(text)) return;

                // The extension is compared with the project file type's description after
                // uppercasing both sides, so "PRJ" and "prj" match alike.
                if (FilePath.GetExtensionWithoutDot(text).ToUpper().Equals(EnumProcessor.GetDescription(FileType.Project).ToUpper()))
                {
                    await IdeManager.Instance.ProjectController.OpenProjectAsync(text, JaldaLinContext.Client.ResourceCatalogContext, true, true);
                    return;
                }
                
                IdeManager.Instance.ProjectController.OpenFile(text);
                
            }
             catch (Exception e)
             {
                 InfoBoxWPF.ShowError(e);
             }
        }
    }
}
