/*
 * Lists paging styles with explicit values 0 to 4, where NoPaging is the default.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST;

[Serializable]
public enum RestPagingPattern
{
    NoPaging = 0,
    NextPageNumber = 1,
    ItemNumRange = 2,
    NextPageUrl = 3,
    Custom = 4
}
