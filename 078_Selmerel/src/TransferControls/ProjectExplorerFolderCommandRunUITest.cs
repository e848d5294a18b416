/*
 * Project-explorer command that runs UI tests for the current item after building the item path
 * that the base test runner reads.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Media;

namespace Selmerel.TransferControls
{
    class ProjectExplorerFolderCommandRunUITest : ProjectExplorerCommandRunUITestBase
    {
        public ProjectExplorerFolderCommandRunUITest()
        {
            Descriptor = Localizable.Commands.ProjectExplorerFolderCommandRunUITest;

            ImageSource image = IconManager.GetImage(Localizable.Images.RunTestCases);
            object toolbarImage = image;

            MenuImage = image;
            ToolbarImage = toolbarImage;
        }

        protected override void Perform()
        {
            // The path always ends with a backslash; for a project file the item name is appended
            // after it, giving the folder path, a backslash and the name.
            CurrentItemPath = CurrentItem.GetItemPath() + "\\";
            if (CurrentItem.IsProjectFile)
            {
                CurrentItemPath += CurrentItem.Name;
            }
            base.Perform();
        }
    }
}
