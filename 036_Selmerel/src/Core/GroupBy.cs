/*
 * Chooses whether jobs are grouped by job group or parent.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum GroupBy
{
    None,
    JobGroup,
    JobParent
}
