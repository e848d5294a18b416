/*
 * Account kinds with explicit values: Individual = 0 and Organization = 1.
 */
namespace Selmerel.Core
{
    public enum UserAccountType
    {
        Individual = 0,
        Organization = 1,
    }
}
