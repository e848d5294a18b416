using Selmerel.Core;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Marks that an action can take the specified ordering
	/// </summary>
	public interface ICanDoOrderBy
	{
        /// <summary>
        /// Returns false when the action cannot take the given order.
        /// </summary>
        bool SetOrderBy(SortKey[] elements);
	}
}
