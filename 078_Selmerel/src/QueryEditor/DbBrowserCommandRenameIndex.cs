/*
 * Rename-index command built on the index base. Its index handler calls NotYetImplemented with the
 * selected index.
 */
using Selmerel.Core;
using Index = Selmerel.Core.Index;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandRenameIndex : DbBrowserCommandIndexBase
{
    public DbBrowserCommandRenameIndex()
    {
        Name = "RenameIndex";
        Descriptor = Localization.Localizable.Commands.DbBrowserCommandRenameIndex;
    }

    protected override void PerformIndexCommand(Index index)
    {
        NotYetImplemented();
    }
}
