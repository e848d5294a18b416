using Selmerel.Core;
using Selmerel.Transfer;


namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// JSON-serializable state for the Filter action.
	/// Contains all serializable properties including loaded layout and filter expression.
	/// </summary>
	public class FilterActionState
	{
		public bool DoNotProcessRecordsWithErrors { get; set; }



		/// <summary>
		/// Defaults to an empty expression, not null, when the JSON leaves it out.
		/// </summary>
		public string Expression { get; set; } = string.Empty;

		/// <summary>
		/// Defaults to true when the JSON leaves it out.
		/// </summary>
		public bool UseExpressionGenerator { get; set; } = true;

    }
}
