/*
 * Abstract command base that adds nothing to DbBrowserTableCommandBase beyond a protected
 * constructor.
 */
namespace Selmerel.QueryEditor
{
    internal abstract class DbBrowserCommandExportBase : DbBrowserTableCommandBase
    {
        protected DbBrowserCommandExportBase() : base()
        {
        }
    }
}
