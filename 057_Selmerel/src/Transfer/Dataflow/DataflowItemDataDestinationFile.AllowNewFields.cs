using Selmerel.Core;
using Selmerel.Transfer;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Base for destinations that write to files, adding the options for growing the target schema
	/// at runtime.
	/// </summary>
	public abstract class DataflowItemDataDestinationFile : DataflowItemDataDestination
	{
		/// <summary>
		/// Updates whether or not new fields will be added to the target when new fields are detected while running the job.
		/// </summary>
		public bool AllowNewFields { get; set; }

		/// <summary>
		/// Updates whether or not new objects will be added to the outbound meta
		/// based upon the incoming meta. Only applies to data flows with file targets
		/// capable of supporting hierarchal data
		/// </summary>
		public bool AllowNewObjects { get; set; }
	}
}
