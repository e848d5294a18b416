/*
 * Base for index commands. Perform passes the selected index to PerformIndexCommand and does
 * nothing when none is selected.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;
using Index = Selmerel.Core.Index;

namespace Selmerel.QueryEditor;

internal abstract class DbBrowserCommandIndexBase : DbBrowserCommandBase
{
    protected abstract void PerformIndexCommand(Index index);

    public DbBrowserCommandIndexBase()
    {
        Name = "IndexBase";
    }

    public override bool PopupEnabled
    {
        // Replaces the base popup rule, so the popup depends only on the source not being a flat
        // file.
        get { return DbInfo.DataProvider != DataProviderType.FlatFile; }
    }

    protected override void Perform()
    {
        if (SelectedIndex == null)
            return;

        // Reads the selection again rather than keeping the checked value.
        PerformIndexCommand(SelectedIndex);
    }
}
