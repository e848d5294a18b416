namespace Selmerel.Core;

/// <summary>
/// One page of server events and the number of events that match the request in all.
/// </summary>
public class ServerLogsResponseDTO
{
    public ServerLogsResponseDTO()
    {
    }

    public ServerLogsResponseDTO(ServerEvent[] events, long count)
    {
        Events = events;
        Count = count;
    }

    public ServerEvent[] Events { get; set; }

    public long Count { get; set; }
}
