/*
 * Holds settable boolean facts about a map between source and destination layouts, covering layout
 * sameness and flatness, mapping coverage, type agreement and defaults.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class MapCharacteristics
{
    public bool AreSourceAndDestLayoutsSame { get; set; }

    public bool AreAllFieldsMapped { get; set; }

    public bool AreAllSourceFieldsMapped { get; set; }

    public bool AreLayoutsFlat { get; set; }

    public bool DoNamesakeElementsHaveSameType { get; set; }

    public bool AreAllIncomingMapsFromSameSourceAction { get; set; }

    public bool DoAnyDestValuesHaveDefaults { get; set; }
}
