/*
 * Exposes a settable LookupFileType.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public interface IHasLookUpFileType
    {
        LookupFileType LookupFileType { get; set; }
    }
}
