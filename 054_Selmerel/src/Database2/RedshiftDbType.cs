namespace Selmerel.Database2
{
	/// <summary>
	/// Redshift native column types, one member per type that RedshiftDataTypes lists.
	/// </summary>
	public enum RedshiftDbType
	{
		Bigint,
		Boolean,
		Varchar,
		Char,
		Date,
		Double,
		Integer,
		Numeric,
		Real,
		Smallint,
		Text,
		TimestampTZ,
		Timestamp
	}
}
