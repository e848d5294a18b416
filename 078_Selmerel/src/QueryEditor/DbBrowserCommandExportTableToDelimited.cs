/*
 * Export command that limits the file types to delimited, so the base builds a CSV destination.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandExportTableToDelimited : DbBrowserCommandExportTableBase
{
    public DbBrowserCommandExportTableToDelimited()
    {
        Descriptor = Commands.DbBrowserCommandExportToDelimited;
    }

    protected override FileType[] FileTypes
    {
        get { return new[] { FileType.Delimited }; }
    }
}
