/*
 * Serializable message holding a single lineage path string.
 */
using System;

namespace Selmerel.Core
{
	[Serializable]
	public class LineageGraphReqeust
	{
		public string LineagePath { get; set; }
	}
}
