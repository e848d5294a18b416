/*
 * Base for foreign key commands. Perform passes the selected key to PerformForeignKeyCommand and
 * skips it when nothing is selected.
 */
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor;

internal abstract class DbBrowserCommandForeignKeyBase : DbBrowserCommandBase
{
    protected abstract void PerformForeignKeyCommand(ForeignKey key);

    public override bool PopupEnabled
    {
        // Adds a DDL-support requirement to the base popup rule.
        get { return base.PopupEnabled && DbInfo.GetProvider().SupportsDdl; }
    }

    protected override void Perform()
    {
        var key = SelectedForeignKey;
        if (key == null) return;

        PerformForeignKeyCommand(key);
    }
}
