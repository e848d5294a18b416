/*
 * A base class for development-category commands. They are always enabled in menus and popups, and
 * each one's Name comes from its runtime type.
 */
namespace Selmerel.QueryEditor;

internal abstract class DevCommandBase : QueryEditorCommandBase
{
    protected const string xmlOutputFile = "XmlOutputFile";
    
    public DevCommandBase()
    {
        Category = "Development";
        Name     = GetType().Name;
    }

    #region CommandBase Properties

    public override bool Enabled      => true;
    public override bool PopupEnabled => true;

    #endregion
}
