namespace Selmerel.Core
{
	/// <summary>
	/// Determines how tables names are treated in the SQL statements.
	/// </summary>
	public enum TableNameTreatment
	{
		/// <summary>
		/// SquareBrackets are applied to all the tables.
		/// </summary>
		SquareBrackets,

		/// <summary>
		/// DoubleQuotes are applied to all the tables.
		/// </summary>
		DoubleQuotes,

		/// <summary>
		/// No SquareBrackets/DoubleQuotes are applied to the tables.
		/// </summary>
		None
	}
}
