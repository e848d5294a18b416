/*
 * Defines chart kinds and data connection kinds for dashboard items. Both serialize to JSON as
 * their member names rather than as numbers.
 */
using System.Text.Json.Serialization;
using DataType = System.ComponentModel.DataAnnotations.DataType;

namespace Selmerel.DataContracts.Chat;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum GraphType
{
    Pie,
    Bar,
    Line,
    TimeSeriesChart,
    Composed,
    Scatter,
    Area,
    Score,
    UnknownGraph,
    NotAvailable
}



[JsonConverter(typeof(JsonStringEnumConverter))]
public enum DashboardItemConnectionType
{
    Database,
    File
}
