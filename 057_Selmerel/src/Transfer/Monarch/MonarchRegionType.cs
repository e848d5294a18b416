/*
 * Four internal region kinds, Header as 0 through Append as 3.
 */
namespace Selmerel.Transfer.Monarch
{
    enum MonarchRegionType
    {
        Header,
        Footer,
        Detail,
        Append
    }
}
