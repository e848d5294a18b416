using Selmerel.Core;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Marks that the Action is capable of building it's own Map Groups
	/// and gives an extensibility point
	/// </summary>
	public interface IBuildsMapGroups
	{
		/// <summary>
		/// When false, map groups are not taken from GetMapGroups.
		/// </summary>
		bool BuildMapGroups { get; }

        /// <summary>
        /// Problems are added to messages rather than thrown.
        /// </summary>
        MapGroup[] GetMapGroups(IDataflowDocumentContext verifier, VerificationMessageList messages);
	}
}
