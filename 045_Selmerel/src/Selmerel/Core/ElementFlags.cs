/*
 * Element states numbered from 0; without [Flags] they are not bit masks.
 */
namespace Selmerel.Core
{
    public enum ElementFlags
    {
        Dirty,
        Hidden,
        Disabled,
        DisallowedEdit,
        DisallowedView,
        ValueSet       
    }
}
