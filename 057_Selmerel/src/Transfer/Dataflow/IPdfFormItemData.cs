using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Pdf form item Data interface
	/// </summary>
	public interface IPdfFormItemData
	{
		/// <summary>
		/// The owner password is held as an EncryptedString.
		/// </summary>
		EncryptedString OwnerPassword { get; set; }
		bool UseUtf8Encoding { get; set; }
		string FilePath { get; set; }
		BaseLayout Layout { get; set; }
	}
}
