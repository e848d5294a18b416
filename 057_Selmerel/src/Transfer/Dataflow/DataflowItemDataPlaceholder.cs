using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Step holding only a layout and a list of parameters to edit.
	/// </summary>
	public class DataflowItemDataPlaceholder : DataflowItemDataWithLayout
	{
		public readonly ParameterInfoList ParametersToEdit = new ParameterInfoList();

		public DataflowItemDataPlaceholder()
		{
		}

		/// <summary>
		/// The placeholder only carries parameters for editing; it never runs.
		/// </summary>
		public override IProcessor CreateProcessor(DataflowRuntimeContext context) => null;
	}
}
