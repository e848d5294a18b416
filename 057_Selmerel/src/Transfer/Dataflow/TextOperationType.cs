/*
 * Two operation kinds, Parse as 0 and Build as 1.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum TextOperationType
    {
        Parse,
        Build        
    }
}
