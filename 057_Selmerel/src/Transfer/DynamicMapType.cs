/*
 * Dynamic map kinds, displayed as Guide Map and Conditional Map.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer;

[Serializable]
public enum DynamicMapType
{
    [EnumDescription("Guide Map")]
    Guide,
    [EnumDescription("Conditional Map")]
    Conditional,
}
