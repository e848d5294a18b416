namespace Selmerel.Core
{
	/// <summary>
	/// This interface specifies the database specific settings for DbBase type objects
	/// </summary>
	public interface IDbType
	{
		/// <summary>
		/// These flags are read and written separately, so an implementer should keep
		/// IsLengthRequired from being true while IsLengthAllowed is false.
		/// </summary>
		bool IsLengthAllowed { get; set; } 
		bool IsDecimalAllowed { get; set; } 
		bool IsLengthRequired { get; set; } 
	}
}
