/*
 * Extends the shared profiler context with primary-key settings: a detection-only flag, a callback
 * id, PrimaryKeyOptions, and the simplified per-entity key results.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	public class DataModelProfilerPrimaryKeysContext : DataModelProfilerContextBase
	{
		public bool DetectionOnlyMode { get; set; }

		public string CallbackId { get; set; }

		[ParameterContainer(130)]
		public PrimaryKeyOptions PrimaryKeyOptions { get; set; } = new PrimaryKeyOptions();

		public PrimaryKeyDetector.SimplifiedEntityKeys[] SimplifiedEntities { get; set; } = [];
	}
}
