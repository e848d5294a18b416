using Selmerel.Core;


namespace Selmerel.Database2

{
	/// <summary>
	/// Maps Redshift type names to core types and Redshift type codes, one entry per native type,
	/// with no size limits.
	/// </summary>
	public class RedshiftDataTypes : DbDataTypeList
	{		
		/// <summary>
		/// The enum type passed to the base is the set of codes that every entry below must take
		/// its third argument from.
		/// </summary>
		public RedshiftDataTypes()
			:base(typeof(RedshiftDbType))
		{
			//Data Type Name   Aliases                          Description  Typical Value Range
			Add("bigint", CoreDbType.Int64, RedshiftDbType.Bigint, 0, true);//  int8                Signed eight-byte integer  -9223372036854775808 to 9223372036854775807
			Add("boolean", CoreDbType.Boolean, RedshiftDbType.Boolean, 0, true);//bool    Logical Boolean (true/false)    
			Add("character varying", CoreDbType.NVarChar, RedshiftDbType.Varchar, 0, true);//  varchar [ (n) ]     Variable-length character string    
			Add("character", CoreDbType.NChar, RedshiftDbType.Char, 0, true);//  char [ (n) ]        Fixed-length character string
			Add("date", CoreDbType.Date, RedshiftDbType.Date, 0, true);//      Calendar date (year, month, day)  
			Add("double precision", CoreDbType.Double, RedshiftDbType.Double, 0, true);//  float8              Double precision floating-point number  
			Add("integer", CoreDbType.Int32, RedshiftDbType.Integer, 0, true);//  int , int4    Signed four-byte integer    
			Add("numeric", CoreDbType.Decimal, RedshiftDbType.Numeric, 0, true);//  decimal [ (p, s) ]  numeric [ (p, s) ]  Exact numeric of selectable precision  
			Add("real", CoreDbType.Single, RedshiftDbType.Real, 0, true);//  float4              Single precision floating-point number  
			Add("smallint", CoreDbType.Int16, RedshiftDbType.Smallint, 0, true);//  int2                Signed two-byte integer  
			Add("text", CoreDbType.Text, RedshiftDbType.Text, 0, true);//          Variable-length character string  
			// Both timestamp forms map to CoreDbType.DateTime, so a core type alone cannot say
			// which of the two a column was.
			Add("timestamp with time zone", CoreDbType.DateTime, RedshiftDbType.TimestampTZ, 0, true);//  timestamp [ (p) ]  with time zone  timestamptz   Date and time with time zone  
			Add("timestamp without time zone", CoreDbType.DateTime, RedshiftDbType.Timestamp, 0, true);//  timestamp [ (p) ]   [ without time zone ]  Date and time (no time zone)  

		}	
	}
}
