/*
 * Rename-column command built on the column base. Its column handler only calls NotYetImplemented.
 */
using Selmerel.Core;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandRenameColumn : DbBrowserCommandColumnBase
{
    public DbBrowserCommandRenameColumn()
    {
        Name = "RenameColumn";
        Descriptor = Localization.Localizable.Commands.DbBrowserCommandRenameColumn;
    }

    protected override void PerformColumnCommand(Table table, TableColumn column)
    {
        NotYetImplemented();
    }
}
