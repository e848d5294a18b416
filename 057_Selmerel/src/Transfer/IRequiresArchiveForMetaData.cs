using Selmerel.Core;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Sets archive for items that requires access to API
	/// </summary>
	public interface IRequiresArchiveForMetaData
	{
		/// <summary>
		/// Supplies the archive used to reach the API for metadata.
		/// </summary>
		void SetArchive(IArchive archive);
	}
}
