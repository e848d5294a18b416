using Selmerel.Core.AI;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Defines a client context for interacting with the AI data model window.
/// </summary>
/// <seealso cref="AiClientContext" />
public class DataModelClientContext : AiClientContext, IDataModelClientContext
{
	#region Properties

	/// <summary>
	/// Gets a value indicating the category.
	/// </summary>
	/// <value>The category.</value>
	public override string Category => base.Category + ".Data Model";

	#endregion
}
