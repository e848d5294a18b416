/*
 * Defines the fixed set of Dynamics attribute type names this provider knows, and maps each one to
 * a SQL Server type, a .NET type and a CoreDbType. FillTable writes one row per name into the
 * schema table that the base class builds. GetSchema caches that table in a static field. On first
 * access, the DataTypes property calls LoadTypes, which turns those rows into a DbDataTypeList.
 * Other code looks types up by name in DataTypes, so a name added to the constants must also get a
 * row in FillTable before it can be found.
 */
using System;
using System.Data;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Oql.Ado;

namespace DynamicsCrm.Ado.Net
{
	public class DynDataTypeSchema : BaseDataTypeSchema
	{
		/// <summary>
		/// Each constant is both the row name written by FillTable and the lookup key in DataTypes;
		/// BuildColumn matches it against the attribute type name ignoring case.
		/// </summary>
		internal const string Boolean = "Boolean";  
		internal const string DateTime = "DateTime";  
		internal const string Decimal = "Decimal";  
		internal const string Float = "Float";  
		internal const string Integer = "Integer";  
		internal const string BigInt = "BigInt";
        internal const string Internal = "Internal";  
		internal const string Lookup = "Lookup";  
		internal const string Memo = "Memo";  
		internal const string Money = "Money";  
		internal const string Owner = "Owner";  
		internal const string Double = "Double";  
		internal const string State = "State";  
		internal const string Status = "Status";  
		internal const string String = "String";  
		internal const string UniqueIdentifier = "UniqueIdentifier";  
		internal const string Guid = "Guid";  
		internal const string PrimaryKey = "PrimaryKey";  
		internal const string PickList = "PickList";  
		internal const string Virtual = "Virtual";  
		internal const string Customer = "Customer";  
		internal const string PartyList = "PartyList";  
		internal const string CalendarRules = "CalendarRules";  
		internal const string EntityName = "EntityName";  
		internal const string ManagedProperty = "ManagedProperty";
		/// <summary>
		/// Serializes the build of _DataTypes inside LoadTypes.
		/// </summary>
		private static readonly object _Locker = new object();
		/// <summary>
		/// Static, so it is shared by every instance: after the first GetSchema call, all instances
		/// return the same DataTable object.
		/// </summary>
		private static DataTable _CachedTable;
		private static DbDataTypeList _DataTypes;
		public static DbDataTypeList DataTypes
		{
			get
			{
				// Later calls return the list built by the first access, so the table is built
				// once.
				if (_DataTypes != null) 
                    return _DataTypes;
				LoadTypes();
				return _DataTypes;
			}
		}

		public override DataTable GetSchema()
		{
			_CachedTable ??= base.GetSchema();
			return _CachedTable;
		}

		protected override void FillTable(DataTable table)
		{
			// Each row gives the type name, SqlDbType, .NET type and CoreDbType in that order.
			// Several names share one mapping; for example, Lookup, Memo and State all become
			// VarChar strings.
			table.Rows.Add(Boolean, SqlDbType.Bit, typeof(bool), CoreDbType.Boolean);
			table.Rows.Add(Customer, SqlDbType.VarChar, typeof(string), CoreDbType.VarChar);
			table.Rows.Add(DateTime, SqlDbType.DateTime, typeof(System.DateTime), CoreDbType.DateTime);
			table.Rows.Add(Decimal, SqlDbType.Decimal, typeof(double), CoreDbType.Decimal);
			table.Rows.Add(Float, SqlDbType.Float, typeof(double), CoreDbType.Real);
			table.Rows.Add(Integer, SqlDbType.Int, typeof(int), CoreDbType.Int32);
			table.Rows.Add(BigInt, SqlDbType.BigInt, typeof(long), CoreDbType.Int64);
            table.Rows.Add(Internal, SqlDbType.VarChar, typeof(string), CoreDbType.VarChar);
			table.Rows.Add(Lookup, SqlDbType.VarChar, typeof(string), CoreDbType.VarChar);
			table.Rows.Add(Memo, SqlDbType.VarChar, typeof(string), CoreDbType.VarChar);
			table.Rows.Add(Money, SqlDbType.Money, typeof(double), CoreDbType.Money);
			table.Rows.Add(Owner, SqlDbType.UniqueIdentifier, typeof(Guid), CoreDbType.VarChar);
			table.Rows.Add(Double, SqlDbType.Decimal, typeof(double), CoreDbType.Float);
			table.Rows.Add(State, SqlDbType.VarChar, typeof(string), CoreDbType.VarChar);
			table.Rows.Add(Status, SqlDbType.VarChar, typeof(string), CoreDbType.VarChar);
			table.Rows.Add(String, SqlDbType.VarChar, typeof(string), CoreDbType.VarChar);
			table.Rows.Add(UniqueIdentifier, SqlDbType.UniqueIdentifier, typeof(Guid), CoreDbType.Guid);
			table.Rows.Add(Guid, SqlDbType.UniqueIdentifier, typeof(Guid), CoreDbType.Guid);
			table.Rows.Add(PrimaryKey, SqlDbType.UniqueIdentifier, typeof(Guid), CoreDbType.Guid);
			table.Rows.Add(PartyList, SqlDbType.Int, typeof(long), CoreDbType.Int64);
			table.Rows.Add(PickList, SqlDbType.Int, typeof(long), CoreDbType.Int64);
			table.Rows.Add(Virtual, SqlDbType.VarChar, typeof(string), CoreDbType.VarChar);
			table.Rows.Add(CalendarRules, SqlDbType.VarChar, typeof(string), CoreDbType.VarChar);
			table.Rows.Add(EntityName, SqlDbType.VarChar, typeof(string), CoreDbType.VarChar);
			table.Rows.Add(ManagedProperty, SqlDbType.VarChar, typeof(string), CoreDbType.VarChar);
		}

		private static void LoadTypes()
		{
			lock (_Locker)
			{
				var types = new DynDataTypeSchema().GetSchema();
				var dataTypes = new DbDataTypeList();
				foreach (DataRow row in types.Rows)
					dataTypes.Add(CreateDbDataType(row));
			    // The list is assigned to the static field only after every row has been added to
			    // it.
			    _DataTypes = dataTypes;

				BuildDefaultTypeSpecs();
			}
		}

		private static DbProviderDataType CreateDbDataType(DataRow row)
		{			
			// Example: the Integer row yields Name and ProviderEnumName "Integer",
			// ProviderEnumValue (int)SqlDbType.Int and CoreDbType.Int32. CoreDbType is parsed with
			// Enum.Parse from the stored value, so CORE_DB_TYPE must hold a CoreDbType member name
			// as text.
			return new DbProviderDataType
			{
				Name = (string) row["TypeName"], 
				ProviderEnumName = (string) row["TypeName"],
				CoreDbType = (CoreDbType) Enum.Parse(typeof (CoreDbType), (string) row["CORE_DB_TYPE"]),
				IsSupported = true,
				ProviderEnumValue = (int) row["SQL_TYPE"]
			};
		}

		private static void BuildDefaultTypeSpecs()
		{
		}
	}
}
