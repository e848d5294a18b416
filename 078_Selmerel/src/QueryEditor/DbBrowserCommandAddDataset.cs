/*
 * Always-enabled browser command that takes its text from the AtlAddNewDataset descriptor and uses
 * the add-dataset image for both menu and toolbar.
 */
using Selmerel.Dataprep;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandAddDataset : DbBrowserCommandBase
{
    public DbBrowserCommandAddDataset()
    {
        Descriptor = Commands.AtlAddNewDataset;
        var mainImage = IconManager.GetImage(Images.DataprepAddNewDataset);
        ToolbarImage = MenuImage = mainImage;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
    }
}
