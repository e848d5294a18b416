/*
 * Pairs a payload of type T with a status, written to JSON as the enum member's name, and an
 * integer progress value.
 */
using System.Text.Json.Serialization;

namespace Selmerel.DataTransfer;

public class EventProgressDTO<T>
{
    public T Data { get; set; }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public EventProgressStatus Status { get; set; }

    public int Progress { get; set; }
}
