/*
 * Metric settings for table output; HtmlSerialization reports Table, so the factory picks
 * TableRenderer.
 */
using Selmerel.Core;

namespace Selmerel.Visualization;

public class TableMetricProperties : MetricPropertiesBase
{
    public override HtmlSerializationType HtmlSerialization => HtmlSerializationType.Table;
    public string Header { get; set; }
}
