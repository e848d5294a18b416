namespace Selmerel.Core
{
	/// <summary>
	/// Enum representing different types of vector database providers.
	/// </summary>
	public enum VectorDbProviderGroup
	{
		/// <summary>
		/// Represents the vector database provider.
		/// </summary>
		Vector = 0,
		/// <summary>
		/// These explicit values pair with Vector = 0 and must stay stable wherever group numbers
		/// are stored.
		/// </summary>
		Sql = 1,
		NoSql = 2
	}

	/// <summary>
	/// Enum representing different types of vector database providers.
	/// </summary>
	public enum VectorDbProviderType
	{
		/// <summary>
		/// Represents the NullProvider, a default or placeholder provider that does not perform any operations.
		/// </summary>
		NullProvider = 0,

		/// <summary>
		/// Represents the Pinecone provider.
		/// </summary>
		Pinecone = 1,

		/// <summary>
		/// Represents the PostgreSql provider.
		/// </summary>
		PostgreSql = 2
	}
}
