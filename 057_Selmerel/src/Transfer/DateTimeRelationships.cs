using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Describes the Date and Time relationships that are selected for dimension modelling
/// </summary>
public enum DateTimeRelationships
{
    /// <summary>
    /// EnumDescription supplies the display text.
    /// </summary>
    [EnumDescription("Date Relationships")]
    DateRelationships, 
    [EnumDescription("Time Relationships")]
    TimeRelationships,
    [EnumDescription("Both Date & Time Dimensions")]
    DateTimeRelationships,
    [EnumDescription("None")]
    None,
};
