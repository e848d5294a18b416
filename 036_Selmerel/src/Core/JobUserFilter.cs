/*
 * Job list user filter; AllUsers is 0 and therefore the default.
 */
namespace Selmerel.Core;

public enum JobUserFilter
{
    AllUsers,
    Mine,
}
