/*
 * A record holding an optional space id and title, settable only at initialization.
 */
namespace Selmerel.DataContracts;

public record GitBookSpaceDTO
{
    public string? SpaceId { get; init; }
    public string? SpaceTitle { get; init; }
}
