/*
 * Runs UI tests for the selected project item. The command records the item's path in
 * CurrentItemPath and then hands control to the base class's Perform.
 */
using System.Windows.Media;
using Selmerel.Versioning;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

internal class ProjectExplorerFileCommandRunUITest : ProjectExplorerCommandRunUITestBase
{
    public ProjectExplorerFileCommandRunUITest()
    {
        Descriptor = Localizable.Commands.ProjectExplorerFileCommandRunUITest;

        ImageSource image = IconManager.GetImage(Localizable.Images.RunTestCase);
        MenuImage = image;
        ToolbarImage = image;
    }

    protected override void Perform()
    {
        // The path is taken from the item that is current at run time and is assigned before the
        // base run starts.
        CurrentItemPath = ProjectItemExtensionMethods.GetItemPath(CurrentItem);
        base.Perform();
    }
}
