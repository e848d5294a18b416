/*
 * Plain data carriers handed to the publishing action builders. They hold the REST resource, the
 * SQL text, the card or table properties, and the table columns, each a name with its headers.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Visualization;

namespace Selmerel.Transfer
{
	[Serializable]
	public class MetricGenerationInfo
	{
		public string Resource { get; set; }
		public string QueryText { get; set; }
		public MetricPropertiesBase MetricProperties { get; set; }
		public IEnumerable<MetricNameHeader> ColumnInfo { get; set; }
	}

	public class MetricNameHeader
	{
		public MetricNameHeader()
		{
		}
		public MetricNameHeader(string name, string headers)
		{
			Name = name;
			Headers = headers;
		}

		public string Name { get; set; }
		public string Headers { get; set; }
	}
}
