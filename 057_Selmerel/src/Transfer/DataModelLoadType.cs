/*
 * Whether a data model load uses the same source and target layout or uses a map.
 */
using System;

namespace Selmerel.Transfer;

[Serializable]
public enum DataModelLoadType
{
    SourceAndTargetLayoutSame,
    UseMap
}
