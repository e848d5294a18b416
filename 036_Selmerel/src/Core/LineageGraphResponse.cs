/*
 * Serializable message pairing a lineage path with its graph, both held as strings.
 */
using System;

namespace Selmerel.Core
{
	[Serializable]
	public class LineageGraphResponse
	{
		public string LineagePath { get; set; }
		public string LineageGraph { get; set; }
	}
}
