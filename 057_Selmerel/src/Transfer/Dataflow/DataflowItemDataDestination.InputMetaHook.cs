/*
 * Declares the destination base's abstract list of supported field properties and an empty hook
 * that derived classes can override for when input meta is assigned.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
	public abstract class DataflowItemDataDestination : DataflowItemDataWithLayout, IDataflowItemDataDestination
	{
		public abstract FieldPropertyTypes[] SupportedFieldProperties { get; }

		public virtual void OnInputMetaAssigned()
		{
			
		}
	}
}
