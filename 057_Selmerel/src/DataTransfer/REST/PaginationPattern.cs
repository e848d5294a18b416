/*
 * Lists pagination styles with explicit values, where None = 0 is the default.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST;

[Serializable]
public enum PaginationPattern
{
    None = 0,
    Link = 1,
    StartAndCount = 2
}
