/*
 * Values skip 4, so Operational is 5; the default is NoAccess.
 */
namespace Selmerel.Query
{
    public enum UserAccessType
    {
        NoAccess = 0,
        CanProvideValue = 1,
        MustProvideValue = 2,
        NoRestriction = 3,
        Operational = 5,
    }
}
