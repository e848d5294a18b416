namespace Selmerel.Core
{
	/// <summary>
	/// Specifies the write modes for interacting with a vector database.
	/// </summary>
	public enum VectorDbWriteMode
	{
		/// <summary>
		/// Represents the 'Insert' operation mode, which adds new records to the vector database.
		/// </summary>
		Insert = 0,

		/// <summary>
		/// Represents the 'Update' operation mode, which modifies existing records in the vector database.
		/// </summary>
		Update = 1,

		/// <summary>
		/// Represents the 'Upsert' operation mode, which either inserts new records or updates existing ones in the vector database.
		/// </summary>
		Upsert = 2,
		Sparse = 3
	}
}
