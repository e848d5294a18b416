/*
 * Maps a metric's HtmlSerialization value to a new renderer: Card gives CardRenderer and Table
 * gives TableRenderer. Any other value throws NotImplementedException.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Visualization;

public class MetricRendererFactory
{
	public static IMetricRenderer GetRenderer(HtmlSerializationType serializationType)
	{
		return serializationType switch
		{
			HtmlSerializationType.Card => new CardRenderer(),
			HtmlSerializationType.Table => new TableRenderer(),
			_ => throw new NotImplementedException()
        };
	}
}
