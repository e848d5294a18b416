/*
 * Cache states are Empty (the default), Writing, Complete, Invalid and Expired.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum AtlCacheStatus
{
    Empty,
    Writing,
    Complete,
    Invalid,
    Expired
}
