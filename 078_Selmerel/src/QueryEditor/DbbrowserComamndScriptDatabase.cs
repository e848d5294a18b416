/*
 * Writes a schema script for the browser's database to a file the user picks, reporting any
 * failure in an error box.
 */
using System;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;
using ToolbarIcon = System.Windows.Media.ImageSource;
using Selmerel.Localization;

namespace Selmerel.QueryEditor
{
    internal class DbbrowserComamndScriptDatabase : DbBrowserDatabaseCommands
    {
        public DbbrowserComamndScriptDatabase()
        {
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.CDCTableScript16);
            Descriptor = Localizable.Commands.DbBrowserCommandScriptDatabase;
        }

        protected override void Perform()
        {
            try
            { 
                // Only script files are offered, with "SchemaOutput" as the suggested name; an
                // empty or whitespace result stops without generating.
                string file = GetFileToWrite(Localizable.Strings.SchemaOutputFile, new[] { FileType.Script }, "SchemaOutput",
                    null);
                if (string.IsNullOrWhiteSpace(file))
                    return;
                // The generator is always given PostgreSQL and the "public" schema, whatever
                // provider the source database uses.
                DbSchemaGenerator generator = new DbSchemaGenerator(DbBrowserControl.DbInfo, DataProviderType.PostgreSql,
                    "public", file);
                generator.Generate();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
