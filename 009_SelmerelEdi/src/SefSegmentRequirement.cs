/*
 * Segment requirement levels with Description texts for display; F, numbered 3, is shown as
 * "<Period>".
 */
using System;
using System.ComponentModel;

namespace Selmerel.Edi
{
    [Serializable]
    public enum SefSegmentRequirement
    {
        [Description("Mandatory")]
        Mandatory,
        [Description("Optional")]
        Optional,
        [Description("Conditional")]
        Conditional,
        [Description("<Period>")]
        F
    }
}
