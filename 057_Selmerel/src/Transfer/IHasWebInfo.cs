/*
 * Carries settable web connection info.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IHasWebInfo
    {
        WebConnectInfo WebInfo { get; set; }
    }
}
