/*
 * Holds the data types of one provider, looked up by name, together with the type specs that
 * provider names as its defaults. Add registers a type under its main name and adds one more entry
 * for each synonym. Every entry shares the same settings, and only the synonyms are marked
 * IsSynonym.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core;

public class DbDataTypeList : List<DbProviderDataType>
{
	public DbDataTypeList(IEnumerable<DbProviderDataType> types)
	{
		AddRange(types);
	}

	public DbDataTypeList()
	{
	}

	/// <summary>
	/// Only this constructor sets ProviderEnumType; the others leave it null.
	/// </summary>
	public DbDataTypeList(Type providerEnumType)
	{
		ProviderEnumType = providerEnumType;
	}

	/// <summary>
	/// The name must match exactly with ==, and the first match wins. It returns null when no entry
	/// has that name.
	/// </summary>
	public IDbProviderDataType this[string name] => this.FirstOrDefault((DbProviderDataType item) => item.Name == name);

	public Type ProviderEnumType { get; }

	/// <summary>
	/// Type specs a provider names as its default for a DataType; the type processor built from
	/// this list uses them before its own choice.
	/// </summary>
	public List<DbTypeSpec> DefaultDbTypes { get; } = new List<DbTypeSpec>();

	/// <summary>
	/// For example, Add("int", …, synonyms: "integer", "int4") appends three entries to this list
	/// and returns them as [int, integer, int4], with the main name first.
	/// </summary>
	public DbProviderDataType[] Add(string name, CoreDbType coreDbType, object providerEnumValue, long maxLengthOrPrecision = 0L, bool canConvertTo = true, int lengthOrPrecision = 0, int scale = 0, string nameFormat = null, bool? isLengthOrPrecisionSupported = null, bool? isScaleSupported = null, bool? isLengthRequired = null, params string[] synonyms)
	{
		DbProviderDataType AddDataType(string typeName, bool isSynonym = false)
		{
			DbProviderDataType dbProviderDataType = CreateDataType(typeName, isSynonym);
			Add(dbProviderDataType);
			return dbProviderDataType;
		}

		DbProviderDataType CreateDataType(string typeName, bool isSynonym = false)
		{
			return new DbProviderDataType(typeName, coreDbType, providerEnumValue, maxLengthOrPrecision, lengthOrPrecision, scale, isLengthOrPrecisionSupported, isLengthRequired, isScaleSupported, nameFormat, canConvertTo)
			{
				IsSynonym = isSynonym
			};
		}

		List<DbProviderDataType> list = new List<DbProviderDataType> { AddDataType(name) };
		// AddRange enumerates the Select right away, so the synonym entries go into this list now,
		// straight after the main entry.
		list.AddRange(synonyms.Select((string item) => AddDataType(item, isSynonym: true)));
		return list.ToArray();
	}
}
