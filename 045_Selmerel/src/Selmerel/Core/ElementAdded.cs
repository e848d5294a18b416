/*
 * Handler signature taking the PKElement sender and plain EventArgs, with no custom payload.
 */
namespace Selmerel.Core
{
    public delegate void ElementAdded(PKElement sender, System.EventArgs element);
}
