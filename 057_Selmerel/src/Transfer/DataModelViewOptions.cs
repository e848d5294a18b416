/*
 * Selects which kinds of data model items and relationships a diagram shows. All thirteen flags
 * start true, so a default instance hides nothing. Because it is a record, two instances with the
 * same flags compare equal.
 */
namespace Selmerel.Transfer;

/// <summary>
/// Options selector for data model diagram items
/// </summary>
public record DataModelViewOptions
{
    public bool ShowFacts { get; set; } = true;

    public bool ShowDimensions { get; set; } = true;

    public bool ShowGeneralEntities { get; set; } = true;

    public bool ShowHubs { get; set; } = true;

    public bool ShowLinks { get; set; } = true;

    public bool ShowSatellites { get; set; } = true;

    public bool ShowPointInTimeTables { get; set; } = true;

    public bool ShowBridgeTables { get; set; } = true;

    public bool ShowEfSatellites { get; set; } = true;

    public bool ShowPhysicalRelationships { get; set; } = true;

    public bool ShowGhostRelationships { get; set; } = true;

    public bool ShowAggregates { get; set; } = true;

    public bool ShowStatusTrackingSatellites { get; set; } = true;
}
