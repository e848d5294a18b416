namespace Selmerel.Core
{
	using System;

	using System.Data;
	using System.Data.Common;

	using Selmerel.Core;

	/// <summary>
	/// Summary description for BaseParameter.
	/// </summary>
	public class BaseParameter : DbParameter
	{
		public BaseParameter()
		{

		}

		public BaseParameter(string name, SqlDbType type)
		{
			ParameterName = name;
			DbType = GetDbType(type);
		}

		public BaseParameter(string name, SqlDbType type, int size)
		{
			ParameterName = name;
			DbType = GetDbType(type);
			Size = size;
		}

		public BaseParameter(string name, SqlDbType type, object value)
		{
			ParameterName = name;
			DbType = GetDbType(type);
			Value = value;
		}

		public override DbType DbType { get; set; }

		public CoreDbType CoreDbType { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether the parameter is input-only, output-only, bidirectional, 
		/// or a stored procedure return value parameter.
		/// </summary>
		public override ParameterDirection Direction { get; set; }

		public override bool IsNullable { get; set; }

		/// <summary>
		/// Gets or sets the name of the Microsoft.Data.SqlClient.SqlParameter. 
		/// </summary>
		/// <returns> The name of the Microsoft.Data.SqlClient.SqlParameter. The default is an
		/// empty string. </returns>
		public override string ParameterName { get; set; }

		/// <summary>
		/// Gets or sets the maximum size, in bytes, of the data within the column. 
		/// </summary>
		/// <returns> The maximum size, in bytes, of the data within the column. The default
		/// value is inferred from the parameter value. </returns>
		/// <exception cref="ArgumentException">The property is set to a value that is less than 0. </exception>
		public override int Size { get; set; }

		/// <summary>
		/// Gets or sets the name of the source column mapped to the System.Data.DataSet
		/// and used for loading or returning the System.Data.IDataParameter.Value. 
		/// </summary>
		/// <returns> The name of the source column mapped to the System.Data.DataSet. The
		/// default is an empty string. </returns>
		public override string SourceColumn { get; set; }

		public override bool SourceColumnNullMapping { get; set; }

		/// <summary>
		/// Gets or sets the System.Data.DataRowVersion to use when loading Overload:System.Data.IDataParameter.Value
		/// . 
		/// </summary>
		/// <returns> One of the System.Data.DataRowVersion values. The default is System.Data.DataRowVersion.Current. </returns>
		public override DataRowVersion SourceVersion { get; set; }

		/// <summary>
		/// Gets or sets the value of the parameter. 
		/// </summary>
		/// <returns> An System.Object that is the value of the parameter. The default value
		/// is null. </returns>
		public override object Value { get; set; }

		private DbType GetDbType(SqlDbType type)
		{
			return type switch
			{
				SqlDbType.Char or SqlDbType.NChar or SqlDbType.NVarChar or SqlDbType.Text or SqlDbType.VarChar => DbType.String,
				SqlDbType.DateTime or SqlDbType.Date or SqlDbType.Time or SqlDbType.DateTime2 => DbType.DateTime,
				SqlDbType.Bit => DbType.Boolean,
				SqlDbType.Decimal or SqlDbType.Float or SqlDbType.Money or SqlDbType.Real or SqlDbType.SmallMoney => DbType.Decimal,
				SqlDbType.BigInt => DbType.Int64,
				SqlDbType.Int => DbType.Int32,
				SqlDbType.SmallInt => DbType.Int16,
				_ => DbType.String
			};
		}

		public override void ResetDbType()
		{
		}
	}
}
