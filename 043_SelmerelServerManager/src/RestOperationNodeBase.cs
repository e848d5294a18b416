/*
 * A popup-enabled tree node for a REST operation, whose full URL defaults to an empty string until
 * a subclass supplies one.
 */
using Selmerel.BaseControls;

namespace Selmerel.ServerManager;

public class RestOperationNodeBase : TreeNodeWithPopupMenu
{
    public RestOperationNodeBase(string text) : base(text)
    {
    }

    public virtual string GetFullUrl()
    {
        return string.Empty;
    }
}
