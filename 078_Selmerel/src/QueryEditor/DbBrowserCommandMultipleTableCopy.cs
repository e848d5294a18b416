/*
 * Multiple-table copy command with its own name and descriptor. Enabled returns true regardless of
 * the browser control's state.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandMultipleTableCopy : DbBrowserCommandMultipleTables
{
    public DbBrowserCommandMultipleTableCopy()
    {
        Name = "CopyMultipleTables";
        Descriptor = Commands.DbBrowserCommandMultipleTableCopy;
    }

    public override bool Enabled => true;

    protected override void Perform()
    {
    }
}
