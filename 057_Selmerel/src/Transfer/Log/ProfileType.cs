/*
 * Four profile scopes, Complete being value 0 and the default.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Log
{
    public enum ProfileType
    {
        Complete,
        RecordLog,
        FieldStatistics,        
        Dataflow,
    }
}
