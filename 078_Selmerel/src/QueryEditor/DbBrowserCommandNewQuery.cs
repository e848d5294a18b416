/*
 * Opens a new query window for the connection shown in the database browser, bound to Ctrl+N. It
 * does nothing when there is no browser control or it has no DbInfo.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.QueryEditor;

public class DbBrowserCommandNewQuery : DbBrowserCommandBase
{
    public DbBrowserCommandNewQuery()
    {
        Name = "NewQueryBrowser";
        Descriptor = Localizable.Commands.DbBrowserCommandNewQuery;
        ShortcutKeys.Add(AKeys.Control | AKeys.N);
		var image = GetImage(Localizable.Images.NewQuery16);
		ToolbarImage = image;
		MenuImage = image;
    }

    #region CommandBase Properties

    public override bool Enabled => DbBrowserControl?.DbInfo != null;

    #endregion
		
    #region Command Perform

    protected override void Perform()
    {
	    // DbInfo is read once into a local, so the same connection is both checked and passed to
	    // CreateNewWindow.
	    var dbInfo = default(DatabaseInfo);

	    if (DbBrowserControl != null)
	    {
		    dbInfo = DbBrowserControl.DbInfo;
	    }

	    if (dbInfo != null)
	    {
		    CreateNewWindow(dbInfo);
	    }
    }
    #endregion

}
