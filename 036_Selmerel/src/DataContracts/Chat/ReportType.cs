/*
 * Tabular report layouts, serialized to JSON as their member names.
 */
using System.Text.Json.Serialization;
using Selmerel.Core.AI.Tools;

namespace Selmerel.DataContracts.Chat;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ReportType
{
    List,
    Summary,
    CrossTab,
    TimeSeries
}
