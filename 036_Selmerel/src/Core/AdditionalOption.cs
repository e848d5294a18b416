/*
 * Two options; None is 0, the default for an unset field.
 */
namespace Selmerel.Core
{
    public enum AdditionalOption
    {
        None,
        WithOrganizationKey
    }
}
