/*
 * Contract for an editor that gets and sets a WebConnectInfo instance.
 */
using Selmerel.Core;

namespace Selmerel.BaseControls.Web
{
    public interface ICredentialEditor
    {
        WebConnectInfo Instance { get; set; }
    }
}
