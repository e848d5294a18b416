/*
 * Export command that offers only the Excel file type, so the base creates an Excel destination.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor;

internal class DbBrowserCommandExportTableToExcel : DbBrowserCommandExportTableBase
{
    public DbBrowserCommandExportTableToExcel()
    {
        Descriptor = Commands.DbBrowserCommandExportToExcel;
    }

    protected override FileType[] FileTypes
    {
        get { return new[] { FileType.Excel }; }
    }
}
