/*
 * Reports whether an item was found, or missing from source or target.
 */
using Selmerel.Core;

namespace Selmerel.Core{public enum FoundType
{
    Found,
    NotFoundInSource,
    NotFoundInTarget,
}}
