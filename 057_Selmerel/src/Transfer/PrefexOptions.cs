/*
 * Prefix choices None, Database and Schema, each with matching EnumDescription text; None is the
 * default.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    
    public enum PrefexOptions
    {
        [EnumDescription("None")]
        None,

        [EnumDescription("Database")]
        Database,
        
        [EnumDescription("Schema")]
        Schema

    }
}
