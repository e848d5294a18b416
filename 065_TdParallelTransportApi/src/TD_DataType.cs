namespace TdParallelTransportApi
{
	/// <summary>The column types of the parallel transport's schema, as TdColumn.GetTdDataType maps Teradata's types to them.</summary>
	public enum TD_DataType
	{
		NotSet,
		BigInt,
		Byte,
		ByteInt,
		Char,
		DateTime,
		Decimal,
		Float,
		Integer,
		SmallInt,
		VarByte,
		VarChar
	}
}
