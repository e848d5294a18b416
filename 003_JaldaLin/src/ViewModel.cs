/*
 * Target view enums for display mode, map gesture state and map module kind.
 */
using System;
using System.Collections.Generic;
using JaldaLin;

namespace JaldaLin
{
    public enum TargetsViewMode
    {
        Grid = 0,
        List = 1,
        Map = 2,
        Unknown = 3
    }

    public enum TargetMapItemState
    {
        Idle = 0,
        Moving = 1,
        Scaling = 2
    }

    /// <summary>
    /// Marked as Flags, yet Brightness (3) equals Target | Program and Edit (5) equals Target |
    /// Identify.
    /// </summary>
    [Flags]
    public enum TargetMapModuleType
    {
        None = 0,
        Target = 1,
        Program = 2,
        Brightness = 3,
        Identify = 4,
        Edit = 5
    }
}
