/*
 * A processor type built from a database lookup map that keeps no state of its own.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class LookupCacheManager : ProcessorBase
    {
        public LookupCacheManager(DataflowItemDataDbLookupMap lookup)
        {
            
        } 
    }
}
