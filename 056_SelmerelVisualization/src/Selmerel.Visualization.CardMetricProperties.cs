/*
 * Holds the settings for a single-value metric card: a title, a unit, and an input value type that
 * defaults to Decimal. HtmlSerialization reports Card, which MetricRendererFactory maps to
 * CardRenderer.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Visualization;

public class CardMetricProperties : MetricPropertiesBase
{
	public string Title { get; set; }
	public string Unit { get; set; }
	public string NameOfMetric => Localizable.Strings.Calculation;
	public DataType InputValueType { get; set; } = DataType.Decimal;

	public CardMetricProperties() { }
	public CardMetricProperties(string title, string unit)
	{
		Title = title;
		Unit = unit;
	}


	public override HtmlSerializationType HtmlSerialization => HtmlSerializationType.Card;
}
