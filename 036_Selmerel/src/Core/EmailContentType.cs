/*
 * Chooses whether an email carries a summary or full detail.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum EmailContentType
{
    Summary,
    Detail
}
