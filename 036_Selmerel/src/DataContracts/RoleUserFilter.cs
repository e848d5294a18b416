/*
 * Filter for role users that adds nothing to PersistableFilterBase.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public class RoleUserFilter : PersistableFilterBase
    {
       
    }
}
