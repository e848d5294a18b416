/*
 * Base for metric settings. XmlInclude lets XmlSerializer read and write the Card and Table
 * subclasses through this type.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Visualization;

[XmlInclude(typeof(CardMetricProperties))]
[XmlInclude(typeof(TableMetricProperties))]
[Serializable]
public class MetricPropertiesBase
{
    public virtual HtmlSerializationType HtmlSerialization { get; }
}
