using System.Collections.Generic;

namespace Selmerel.Core
{
	/// <summary>
	/// Maps provider type names to core types for a single provider.
	/// </summary>
	public interface IDatabaseTypePrcessor
	{
		IReadOnlyList<IDbProviderDataType> DataTypes { get; }
		IDbProviderDataType this[string name] { get; }
		IDbProviderDataType this[CoreDbType type] { get; }

		bool Contains(string name);
		bool Contains(CoreDbType coreDbType);

		/// <summary>
		/// A length or scale of zero means none was given.
		/// </summary>
		IDbProviderDataType GetDbDataType(string name, long length = 0, int scale = 0,
			DatabaseInfo dbInfo = null);

		/// <summary>
		/// When omitDisallowed is set, types not allowed are skipped.
		/// </summary>
		IDbProviderDataType GetDbDataType(IHasDbType column, DatabaseInfo dbInfo,
			bool omitDisallowed = false);

		IDbProviderDataType GetDbDataType(CoreDbType type, DatabaseInfo dbInfo);

		bool IsSupported(string name);
		/// <summary>
		/// A value of -1 means fall back to the default length or precision.
		/// </summary>
		IDbTypeSpec GetDefaultDbTypeSpec(DataType dataType, long fieldLength = -1,
			int decimalLength = -1);

		IDbTypeSpec GetDefaultDbTypeSpec(IColumn column);

		IEnumerable<IDbProviderDataType> GetDbDataTypes(DataType dataType, bool omitDisallowed = false);

		/// <summary>
		/// Remaps the column type when moving to the target provider type.
		/// </summary>
		void ChangeProvider(IColumn column, TableInfo tableInfo,
			DataProviderType DbTargetProviderType);

		void SetDataTypeFromDbSchemaType(IColumn column, DatabaseInfo dbInfo);
		void SetDataType(IColumn column, IDbProviderDataType dbDataType, DatabaseInfo dbInfo);

		/// <summary>
		/// Gets the <see cref="System.Type"/> that corresponds to the supplied SqlDbType Text
		/// </summary>
		/// <remarks>
		/// this was implemented so as to not require a reference to the System.Data outside of the interface implementation
		/// </remarks>
		/// <param name="sqlDbTypeName"></param>
		/// <returns><see cref="System.Type"/></returns>
		System.Type GetSystemType(string sqlDbTypeName);

		/// <summary>
		/// Reports problems through the context instead of throwing.
		/// </summary>
		void VerifyDataType(VerificationContext context, IColumn column);
		IDbProvider Provider { get; set; }
		void LoadTypes(IEnumerable<IDbProviderDataType> types);
		IEnumerable<DbProviderDataType> GetProviderDataTypes();
		string GetColumnTypeString(IColumn column);
	}
}
