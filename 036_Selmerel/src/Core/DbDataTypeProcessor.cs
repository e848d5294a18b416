/*
 * Maps database provider type definitions to the application's column types and back. Types are
 * registered through Add or LoadTypes into two indexes: one keyed by type name ignoring case, and
 * one keyed by CoreDbType. LoadTypes also files each type under those of its CoreDbType synonyms
 * that already have an entry. Lookups by name, CoreDbType or DataType gather candidate types from
 * these indexes and hand them to SelectType, which picks one by length, scale and character type.
 * The chosen type is written into a column and normalized by a fixed chain of length and scale
 * steps, or wrapped in a DbTypeSpec.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selmerel.Core
{
	/// <summary>
	/// The purpose of this class is to take a list of database provider types and
	/// create a list with sufficient information to describe the database type in
	/// terms of the application
	/// </summary>
	public partial class DbDataTypeProcessor : IDatabaseTypePrcessor
	{
		/// <summary>
		/// Cache of type lists per database, built with this instance. Clear empties it, and the
		/// missing-name fallback reads it when a name is not registered here.
		/// </summary>
		private readonly LoadedDataTypes _loadedDataTypes;
		/// <summary>
		/// When true, the missing-name fallback skips the per-database cache, logs an error and
		/// resolves to a String type.
		/// </summary>
		internal bool _isLoaded;
		/// <summary>
		/// Re-entry guard for the missing-name fallback; while it is set, an unknown name resolves
		/// straight to a String type.
		/// </summary>
		private bool _DoNotLoadTypes;

		/// <summary>
		/// Built on the first read of DataTypes and reset to null only by Clear, which LoadTypes
		/// calls.
		/// </summary>
		private List<IDbProviderDataType> _dataTypes;
		/// <summary>
		/// A type sits under its own CoreDbType and, after LoadTypes, under each synonym key that
		/// already exists. AddToCoreDbTypeDictionary keeps a list from holding the same reference
		/// twice.
		/// </summary>
		private readonly Dictionary<CoreDbType, List<IDbProviderDataType>> _providerTypes = [];
		/// <summary>
		/// One name can hold several types, for example the same name registered twice; lookups
		/// here ignore case.
		/// </summary>
		private readonly Dictionary<string, List<IDbProviderDataType>> _providerTypesByName = new(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Per-DataType defaults, read only when the constructor receives a DbDataTypeList.
		/// Otherwise this stays null and GetDefaultDbTypeSpec always goes through GetType.
		/// </summary>
		private readonly List<DbTypeSpec> _defaultDbTypes;

		/// <summary>
		/// Constructs a new instance of the DataTypeProcessor object with a
		/// provided list of database provider data types.
		/// </summary>
		public DbDataTypeProcessor(IEnumerable<DbProviderDataType> types)
		{
			_loadedDataTypes = new LoadedDataTypes(this);
			// The as-cast gives null for any other collection type, which leaves no defaults.
			_defaultDbTypes = (types as DbDataTypeList)?.DefaultDbTypes;
			// LoadTypes clears both indexes before registering, so the defaults read above are the
			// only state this constructor keeps from the source list.
			LoadTypes(types);
		}

		/// <summary>
		/// Starts empty; lookups fail or fall back until types arrive through Add or LoadTypes.
		/// </summary>
		public DbDataTypeProcessor()
		{
			_loadedDataTypes = new LoadedDataTypes(this);
		}

		/// <summary>
		/// Resets both indexes, the per-database cache and the DataTypes cache. Defaults and
		/// Provider are kept.
		/// </summary>
		private void Clear()
		{
			_loadedDataTypes.Clear();
			_providerTypes.Clear();
			_providerTypesByName.Clear();
			_dataTypes = null;
		}

		public IDbProvider Provider { get; set; }

		/// <summary>
		/// Registers the main name plus one copy per synonym name; every copy shares the
		/// CoreDbType, enum value, length, scale and convertibility. The result lists the main name
		/// first. For example, name "int" with synonyms "int4" and "integer" registers and returns
		/// three types in that order.
		/// </summary>
		public DbProviderDataType[] Add(
			string name, CoreDbType coreDbType, object providerEnumValue,
			long maxLength = 0, bool canConvertTo = true,
			int precision = 0, int scale = 0,
			params string[] synonyms)
		{
			var types = new List<DbProviderDataType>
			{
				AddType(new DbProviderDataType(
					name: name,
					coreDbType: coreDbType,
					providerEnumValue: providerEnumValue,
					maxLengthOrPrecision: maxLength,
					lengthOrPrecision: precision,
					scale: scale,
					canConvertTo: canConvertTo))
			};
			// AddRange enumerates the Select, so each synonym is registered here, in the order
			// given.
			types.AddRange(synonyms.Select(typeName => AddType(new(
				name: typeName,
				coreDbType: coreDbType,
				providerEnumValue: providerEnumValue,
				maxLengthOrPrecision: maxLength,
				lengthOrPrecision: precision,
				scale: scale,
				canConvertTo: canConvertTo))));
			return types.ToArray();
		}


		public void Add(DbProviderDataType type)
		{
			AddType(type);
		}

		/// <summary>
		/// Appends to the name list, creating it for a new name, then files the type under its
		/// CoreDbType. There is no duplicate check by name, so registering a name twice keeps both
		/// entries.
		/// </summary>
		private DbProviderDataType AddType(DbProviderDataType type)
		{
			if (_providerTypesByName.TryGetValue(type.Name, out var matchingType))
			{
				matchingType.Add(type);
			}
			else
			{
				_providerTypesByName.Add(type.Name, [type]);
			}

			AddToCoreDbTypeDictionary(type.CoreDbType, type);
			return type;
		}

		/// <summary>
		/// A type already in the list for this key is skipped, so repeated synonym passes add
		/// nothing twice.
		/// </summary>
		private void AddToCoreDbTypeDictionary(CoreDbType coreDbType, IDbProviderDataType type)
		{
			if (_providerTypes.TryGetValue(coreDbType, out var values))
			{
				if (!values.Contains(type))
				{
					values.Add(type);
				}
			}
			else
			{
				_providerTypes.Add(coreDbType, [type]);
			}
		}

		/// <summary>
		/// An array of types allowed by this implementation
		/// </summary>
		public IReadOnlyList<IDbProviderDataType> DataTypes => _dataTypes ??=
			[.. _providerTypes.Values.SelectMany(x => x)];

		/// <summary>
		/// Gets a data type by its name. Throws an exception if not found
		/// </summary>
		public IDbProviderDataType this[string name] => GetDbDataType(name);

		/// <summary>
		/// Gets a field type by its <see cref="CoreDbType"/>.
		/// </summary>
		public IDbProviderDataType this[CoreDbType type] => GetType(type);

		/// <summary>
		/// Returns a boolean value indicating if the type exists in the list
		/// </summary>
		/// <param name="name">The name os the type to test</param>
		/// <returns>True if the type exists in the list, False otherwise</returns>
		public bool Contains(string name) => _providerTypesByName.ContainsKey(name);

		/// <summary>
		/// Returns a boolean value indicating if the a given type exists in the list
		/// </summary>
		/// <param name="coreDbType">The type to test</param>
		/// <returns>True if the type exists in the list, False otherwise</returns>
		public bool Contains(CoreDbType coreDbType) => _providerTypes.ContainsKey(coreDbType);

		/// <summary>
		/// Enumerates the live index lazily, so a type filed under several CoreDbTypes appears once
		/// per key.
		/// </summary>
		public IEnumerable<IDbProviderDataType> GetProviderTypes()
		{
			return _providerTypes.Values.SelectMany(x => x);
		}

		/// <summary>
		/// Copies to an array so callers never enumerate the live list, and an unknown key gives an
		/// empty array. With omitDisallowed set, only types whose CanConvertTo is true remain.
		/// </summary>
		private IEnumerable<IDbProviderDataType> GetTypes(CoreDbType coreDbType, bool omitDisallowed = false)
		{
			var types = _providerTypes.TryGetValue(coreDbType, out var value) ? value.ToArray() : [];
			return omitDisallowed ? types
				.Where(item => item.CanConvertTo)
				.ToArray()
				: types;
		}

		/// <summary>
		/// Checks if given type is present in the list of provider data types
		/// </summary>
		/// <param name="coreDbType">Type to check</param>
		/// <returns>true if the type is contained or false otherwise</returns>
		public bool ContainsType(CoreDbType coreDbType)
		{
			return _providerTypes.ContainsKey(coreDbType);
		}

		/// <summary>
		/// Checks if given type is present in the list of provider data types
		/// </summary>
		/// <param name="name">Type to check</param>
		/// <returns>true if the type is contained or false otherwise</returns>
		public bool ContainsType(string name)
		{
			return _providerTypesByName.ContainsKey(name);
		}

		/// <summary>
		/// Checks if given database type is supported by the processor's database provider
		/// </summary>
		/// <param name="coreDbType">SQL Server type to check</param>
		/// <returns>true if the type is supported or false otherwise</returns>
		public bool IsSupported(CoreDbType coreDbType)
		{
			return _providerTypes.ContainsKey(coreDbType);
		}


		/// <summary>
		/// Provides a collection of <see cref="DbProviderDataType"/> that match the
		/// provided database type name.
		/// </summary>
		/// <param name="name">The database type name</param>
		/// <returns>
		/// A collection of <see cref="DbProviderDataType"/> if the name maps one or more
		/// database types or an empty collection if there is no mapping
		/// </returns>
		public IEnumerable<IDbProviderDataType> GetTypes(string name)
		{
			// Returns the live list from the name index rather than a copy; GetTypesForName
			// returns a copy instead.
			return _providerTypesByName.TryGetValue(name, out var types) ? types : [];
		}

		/// <summary>
		/// Collects the types of every CoreDbType compatible with the DataType. For String with
		/// several candidates, Unicode ones are kept whenever any exists, so one non-Unicode and
		/// one Unicode candidate leave only the Unicode one.
		/// </summary>
		private IDbProviderDataType GetType(DataType dataType, long length = 0, int scale = 0, bool omitDisallowed = false)
		{
			var compatiDataTypes = dataType.GetCompatibleCoreDbTypes().SelectMany(item => GetTypes(item, omitDisallowed)).ToArray();
			if (compatiDataTypes.Length > 1 && dataType == DataType.String)
			{
				compatiDataTypes = compatiDataTypes.Any(item => item.CharType == CharType.Unicode)
					? [.. compatiDataTypes.Where(item => item.CharType == CharType.Unicode)]
					: compatiDataTypes;
			}

			return SelectType(dataType, length, scale, compatiDataTypes);
		}

		/// <summary>
		/// Rules are tried in order: a fallback when no candidates exist, then the numeric rule,
		/// then the text rule, then a length ranking for binary, timestamp or exact DataType
		/// matches, and finally a length-and-scale rule. charType affects only the text rule.
		/// </summary>
		private IDbProviderDataType SelectType(DataType dataType, long length, int scale,
			IDbProviderDataType[] compatibleTypes, CharType charType = CharType.Unicode)
		{
			if (compatibleTypes.Length == 0)
			{
				// With no compatible candidates, an enabled VarChar type is preferred, then any
				// VarChar type, then the first enabled string type of a list that registers its
				// text type under another string member (PostgreSQL, SQLite). First throws if no
				// type matches the requested data type either.
				var defaultDataType = GetTypes(CoreDbType.VarChar, true)
						.FirstOrDefault() ??
						GetTypes(CoreDbType.VarChar)
						.FirstOrDefault() ??
						GetCompatibleTypes(CoreDbType.VarChar, true).FirstOrDefault() ??
						_providerTypes.Values.SelectMany(item => item).First(item => item.DataType == dataType);

				return defaultDataType;
			}

			// The numeric rule fires when either the request or the first candidate is numeric, so
			// candidate order can decide the rule.
			if (dataType.IsNumeric() || compatibleTypes[0].DataType.IsNumeric())
			{
				return SelectNumericType(compatibleTypes);
			}

			// All-String candidates take the text rule even when a different DataType was
			// requested.
			if (dataType == DataType.String || compatibleTypes.All(item => item.DataType == DataType.String))
			{
				return SelectTextType(compatibleTypes);
			}

			// Picks the smallest maximum that fits, else the largest maximum. With maxima 8000 and
			// 2147483647, length 9000 picks the second and length 100 picks 8000.
			if (dataType is DataType.String or DataType.TimeStamp or DataType.Image or DataType.ByteArray
				|| compatibleTypes.Any(item => item.DataType == dataType))
			{
				if (length <= 0 && compatibleTypes.Length == 1)
				{
					return compatibleTypes.MaxBy(item => item.MaxLengthOrPrecision) ?? compatibleTypes.First();
				}

				var matchingType = compatibleTypes
					.Where(x => x.MaxLengthOrPrecision >= length)
					.MinBy(item => item.MaxLengthOrPrecision)
					?? compatibleTypes
					.OrderByDescending(item => item.MaxLengthOrPrecision)
					.FirstOrDefault();

				return matchingType ?? compatibleTypes.First();
			}

			// A sole candidate with no requested length is returned as is.
			if (compatibleTypes.Length == 1 && length <= 0)
			{
				return compatibleTypes[0];
			}

			// When a scale is given, a candidate must also reach it. Length 10 with scale 2,
			// against (max 18, scale 0) and (max 38, scale 4), picks the second. If nothing fits,
			// the largest maximum wins.
			var dt = (scale == 0
				? compatibleTypes.Where(x => x.MaxLengthOrPrecision >= length)
					.MinBy(x => x.MaxLengthOrPrecision)
				: compatibleTypes.Where(x => x.MaxLengthOrPrecision >= length && x.Scale >= scale).
					MinBy(x => x.MaxLengthOrPrecision))
				?? compatibleTypes.OrderByDescending(item => item.MaxLengthOrPrecision).First();

			return dt;

			// With no length, the first unsized candidate is chosen, or else the first candidate.
			// With a length, the order is: exact precision and scale, then the smallest maximum at
			// or above the length, then the largest maximum at or below it, then the first. Length
			// 12 against maxima 10 and 19 picks 19.
			IDbProviderDataType SelectNumericType(IDbProviderDataType[] compatibleDataTypes)
			{
				if (length <= 0)
				{
					return compatibleDataTypes.FirstOrDefault(item => item.LengthOrPrecision == 0)
						?? compatibleDataTypes.First();
				}

				return compatibleDataTypes.FirstOrDefault(x => x.LengthOrPrecision == length && x.Scale == scale)
					?? compatibleDataTypes.Where(x => x.MaxLengthOrPrecision >= length).MinBy(x => x.MaxLengthOrPrecision)
					?? compatibleDataTypes.Where(x => length >= x.MaxLengthOrPrecision).MaxBy(x => x.MaxLengthOrPrecision)
					?? compatibleDataTypes.First();
			}

			// With no length, an unsized candidate of the requested CharType is chosen, then any
			// unsized one, then the first. With a length, only candidates of that CharType compete
			// when any exist. Length 300 against maxima 255 and 65535 picks 65535, and a length
			// above every maximum takes the largest.
			IDbProviderDataType SelectTextType(IDbProviderDataType[] compatiDataTypes)
			{
				if (length <= 0)
				{
					return compatiDataTypes.FirstOrDefault(item => item.LengthOrPrecision == 0 && item.CharType == charType)
						?? compatiDataTypes.FirstOrDefault(item => item.LengthOrPrecision == 0)
						?? compatiDataTypes.First();
				}

				var sameCharTypes = compatiDataTypes.Where(item => item.CharType == charType).ToArray();
				if (sameCharTypes.Length == 0)
				{
					return compatiDataTypes.Where(item => item.MaxLengthOrPrecision >= length).MinBy(item => item.MaxLengthOrPrecision)
						?? compatiDataTypes.OrderByDescending(item => item.MaxLengthOrPrecision).FirstOrDefault()
						?? compatiDataTypes.First();
				}

				return sameCharTypes.Where(item => item.MaxLengthOrPrecision >= length).MinBy(item => item.MaxLengthOrPrecision)
					?? sameCharTypes.MaxBy(item => item.MaxLengthOrPrecision)
					?? compatiDataTypes.First();
			}
		}

		/// <summary>
		/// Widens from the CoreDbType to its DataType, then gathers types for all CoreDbTypes
		/// compatible with that DataType. Enumeration is lazy.
		/// </summary>
		public IEnumerable<IDbProviderDataType> GetCompatibleTypes(CoreDbType coreDbType, bool omitDisallowed = false)
		{
			return coreDbType.GetDataType().GetCompatibleCoreDbTypes().SelectMany(item => GetTypes(item, omitDisallowed));
		}

		/// <summary>
		/// Resolving the type may set the column's Length and DecimalLength. A zero Length or
		/// DecimalLength is then filled from the type's defaults, and CoreDbType is left unset on
		/// the returned spec.
		/// </summary>
		public IDbTypeSpec GetDefaultDbTypeSpec(IColumn column)
		{
			var providerDataType = GetProviderDataType(column);

			return new DbTypeSpec
			{
				DatabaseTypeName = providerDataType.Name,
				DataType = providerDataType.CoreDbType.GetDataType(),
				DecimalLength = column.DecimalLength == 0 ? providerDataType.Scale : column.DecimalLength,
				Length = column.Length == 0 ? providerDataType.LengthOrPrecision : column.Length
			};
		}

		public bool IsSupported(string name)
		{
			return _providerTypesByName.ContainsKey(name);
		}

		/// <summary>
		/// A value of -1 means "use the default"; any other value, including 0, is kept. Passed on
		/// to GetType, -1 acts as no length, because the selection rules treat length &lt;= 0 that
		/// way.
		/// </summary>
		public IDbTypeSpec GetDefaultDbTypeSpec(DataType dataType, long fieldLength = -1, int decimalLength = -1)
		{
			// A default the provider's type list names for this DataType wins over the choice below.
			var spec = _defaultDbTypes?.FirstOrDefault(item => item.DataType == dataType);
			if (spec != null)
			{
				return new DbTypeSpec
				{
					DatabaseTypeName = spec.DatabaseTypeName,
					DataType = dataType,
					DecimalLength = decimalLength == -1 ? spec.DecimalLength : decimalLength,
					Length = fieldLength == -1 ? spec.Length : fieldLength,
					CoreDbType = GetDbDataType(spec.DatabaseTypeName).CoreDbType,
				};
			}

			var dbType = GetType(dataType, fieldLength, decimalLength);
			return new DbTypeSpec
			{
				DatabaseTypeName = dbType.Name,
				DataType = dbType.CoreDbType.GetDataType(),
				DecimalLength = decimalLength == -1 ? dbType.Scale : decimalLength,
				Length = fieldLength == -1 ? dbType.LengthOrPrecision : fieldLength,
				CoreDbType = dbType.CoreDbType,
			};
		}

		/// <summary>
		/// Resolves the name through the missing-name rules, so an unknown name throws when dbInfo
		/// is null. The -1 defaults then apply as in GetDefaultDbTypeSpec.
		/// </summary>
		public IDbTypeSpec GetDbTypeSpec(string name, long fieldLength = -1, int decimalLength = -1, DatabaseInfo dbInfo = null)
		{
			var providerDataType = GetProviderDataTypeOrDefaultType(name, fieldLength, decimalLength, dbInfo);
			return new DbTypeSpec
			{
				DatabaseTypeName = providerDataType.Name,
				DataType = providerDataType.CoreDbType.GetDataType(),
				DecimalLength = decimalLength == -1 ? providerDataType.Scale : decimalLength,
				Length = fieldLength == -1 ? providerDataType.LengthOrPrecision : fieldLength,
				CoreDbType = providerDataType.CoreDbType,
			};
		}

		/// <summary>
		/// Copies type facts into the column, then normalizes its sizes. Schema-read columns keep
		/// their sizes after the reset. Other columns run six steps whose order matters, since each
		/// reads values set earlier; for example, the last step caps DecimalLength at the Length
		/// settled before it.
		/// </summary>
		private void SetDataTypeInfoInColumn(IColumn column, IDbProviderDataType providerDataType, bool fromSchema = false)
		{
			SetBasicTypeInfo(column, providerDataType);
			ResetLengthIfNotAllowed(column);

			if (fromSchema)
			{
				return;
			}

			AdjustLengthIfExceeded(column, providerDataType);
			AdjustLengthForNumericAndBoolean(column, providerDataType);
			SetDecimalLengthIfApplicable(column, providerDataType);
			SetDefaultLengthForSpecificTypes(column, providerDataType);
			AdjustLengthAndDecimalForNumericTypes(column, providerDataType);
			EnsureDecimalLengthDoesNotExceedLength(column);
		}

		private static void SetBasicTypeInfo(IColumn column, IDbProviderDataType providerDataType)
		{
			column.DbDataTypeName = providerDataType.Name;
			column.DataType = providerDataType.DataType;
			column.CoreDbType = providerDataType.CoreDbType;
			column.IsLengthAllowed = providerDataType.IsLengthOrPrecisionSupported;
			column.IsLengthRequired = providerDataType.IsLengthOrPrecisionRequired;
			// Decimals count as allowed when the type has a default scale, even if it reports no
			// scale support.
			column.IsDecimalAllowed = providerDataType.Scale > 0 || providerDataType.IsScaleSupported;
		}

		private static void ResetLengthIfNotAllowed(IColumn column)
		{
			if (column.IsLengthAllowed)
			{
				return;
			}

			column.Length = 0;
			column.DecimalLength = 0;
		}

		private static void AdjustLengthIfExceeded(IColumn column, IDbProviderDataType providerDataType)
		{
			// A MaxLengthOrPrecision of 0 means no limit, so only positive maxima cap the length;
			// 9000 against a maximum of 8000 becomes 8000.
			if (column.Length > providerDataType.MaxLengthOrPrecision && providerDataType.MaxLengthOrPrecision > 0)
			{
				column.Length = providerDataType.MaxLengthOrPrecision;
			}
		}

		private static void AdjustLengthForNumericAndBoolean(IColumn column, IDbProviderDataType providerDataType)
		{
			// Reads the DataType set by SetBasicTypeInfo. A numeric or Boolean column with no
			// length, or one above the type's default, takes that default; length 0 against a
			// default of 10 becomes 10.
			var shouldAdjustLength = providerDataType is
			{
				IsLengthOrPrecisionSupported: true,
				LengthOrPrecision: > 0
			} & (column.Length == 0 || column.Length > providerDataType.LengthOrPrecision) &
				(column.DataType.IsNumeric() || column.DataType.Equals(DataType.Boolean));

			if (shouldAdjustLength)
			{
				column.Length = providerDataType.LengthOrPrecision;
			}
		}

		private static void SetDecimalLengthIfApplicable(IColumn column, IDbProviderDataType providerDataType)
		{
			// Only a missing scale is filled; an explicit DecimalLength is left for later steps to
			// cap.
			if (providerDataType.Scale > 0 && column is { DecimalLength: 0 })
			{
				column.DecimalLength = providerDataType.Scale;
			}
		}

		private static void SetDefaultLengthForSpecificTypes(IColumn column, IDbProviderDataType providerDataType)
		{
			// Text and binary types that require a length get 255 when none was given.
			var isTextOrBinary = providerDataType is { IsLengthOrPrecisionRequired: true }
			                     && providerDataType.DataType is DataType.String or DataType.ByteArray or DataType.Image;

			if (column.Length == 0 & isTextOrBinary)
			{
				column.Length = 255;
			}
		}

		private static void AdjustLengthAndDecimalForNumericTypes(IColumn column, IDbProviderDataType providerDataType)
		{
			// Decides by the CoreDbType set earlier. A positive MaxScale caps DecimalLength, so 10
			// against a MaxScale of 6 becomes 6.
			if (!column.CoreDbType.GetDataType().IsNumeric())
			{
				return;
			}

			if (column.Length > providerDataType.MaxLengthOrPrecision && providerDataType.MaxLengthOrPrecision > 0)
			{
				column.Length = providerDataType.MaxLengthOrPrecision;
			}

			if (column.DecimalLength > providerDataType.MaxScale && providerDataType.MaxScale > 0)
			{
				column.DecimalLength = providerDataType.MaxScale;
			}
		}

		private static void EnsureDecimalLengthDoesNotExceedLength(IColumn column)
		{
			// Length 5 with DecimalLength 8 gives DecimalLength 5. The cast cannot overflow,
			// because Length is below DecimalLength, which is an int.
			if (column.DecimalLength > column.Length)
			{
				column.DecimalLength = (int)column.Length;
			}
		}

		/// <summary>
		/// Fills a zero Length from the CoreDbType's default maximum, except for Image, ByteArray
		/// and embedding vectors, and fills a zero DecimalLength from its default scale. These
		/// writes change the caller's column. An Unknown DataType then resolves as String, an
		/// Unsupported CoreDbType resolves by DataType, and anything else resolves by CoreDbType.
		/// </summary>
		private IDbProviderDataType GetProviderDataType(IHasDbType column, bool omitDisallowed = false)
		{
			var coreDbType = column.CoreDbType.GetCoreDbTypeInfo();

			if (column.Length == 0 && coreDbType.MaxLengthOrPrecision > 0 &&
				!IsDataTypeExemptFromLengthCheck(column.DataType))
			{
				column.Length = coreDbType.MaxLengthOrPrecision;
			}

			if (column.DecimalLength == 0 && coreDbType.Scale > 0)
			{
				column.DecimalLength = coreDbType.Scale;
			}

			return column.DataType == DataType.Unknown ?
				GetType(DataType.String, column.Length, 0, omitDisallowed) :
				column.CoreDbType == CoreDbType.Unsupported ?
					GetType(
						column.DataType, column.Length,
						column.DecimalLength, omitDisallowed) :
					GetType(
						column.CoreDbType, column.Length,
						column.DecimalLength, omitDisallowed);
		}

		private bool IsDataTypeExemptFromLengthCheck(DataType dataType)
		{
			return dataType is DataType.Image or DataType.ByteArray
				|| dataType.IsEmbeddingVectorType();
		}

		/// <summary>
		/// The column is left alone when it already targets this provider and its type checks out.
		/// Otherwise only convertible types are considered and the full normalization chain
		/// rewrites it. tableInfo is not read.
		/// </summary>
		public virtual void ChangeProvider(IColumn field, TableInfo tableInfo, DataProviderType DbTargetProviderType)
		{
			if (field.DbProviderType == DbTargetProviderType && CurrentDataTypeIsGood(field))
			{
				return;
			}

			var providerDataType = GetProviderDataType(field, omitDisallowed: true);
			SetDataTypeInfoInColumn(field, providerDataType);
		}

		/// <summary>
		/// A name mapping to exactly one registered type is checked against the column's
		/// CoreDbType, DataType and size limits. Any other case, including a shared name,
		/// re-resolves the column's own type, which may set its sizes.
		/// </summary>
		private bool CurrentDataTypeIsGood(IColumn field)
		{
			if (!string.IsNullOrWhiteSpace(field.DbDataTypeName) &&
				_providerTypesByName.TryGetValue(field.DbDataTypeName, out var matchingTypes) &&
				matchingTypes.Count == 1)
			{
				var matchingType = matchingTypes[0];
				return matchingType.CoreDbType == field.CoreDbType &&
					   matchingType.DataType == field.DataType &&
					   TypeMatches(field, matchingType);
			}

			var newType = GetProviderDataType(field);
			// The == test is case-sensitive, unlike the name index, so names differing only in
			// case fail here.
			return newType.Name == field.DbDataTypeName &&
				newType.DataType == field.DataType &&
				newType.CoreDbType == field.CoreDbType;
		}

		/// <summary>
		/// Each clause binds only when the type supports or requires that facet. A
		/// length-supporting type must fit the column length, a length-requiring type needs a
		/// positive length, and a scale-supporting type must allow the DecimalLength; a MaxScale of
		/// 4 against DecimalLength 6 fails.
		/// </summary>
		private static bool TypeMatches(IColumn field, IDbProviderDataType matchingType)
		{
			return (matchingType is not
				{ IsLengthOrPrecisionSupported: true } || matchingType.MaxLengthOrPrecision >= field.Length)
				&& (matchingType is not
					{ IsLengthOrPrecisionRequired: true } || field.Length > 0)
				&& (matchingType is not { IsScaleSupported: true } ||
					!(matchingType.MaxScale < field.DecimalLength));
		}

		public virtual void SetDataTypeFromDbSchemaType(IColumn column, DatabaseInfo dbInfo)
		{
			// On a match the first group replaces the name, so "varchar(50" at the start of
			// "varchar(50)" leaves "varchar".
			var match = DataTypeParsingRegex().Match(column.DbDataTypeName);
			if (match.Success)
			{
				column.DbDataTypeName = match.Groups[1].Value;
			}

			// A copy, so adding the fallback type below leaves the name index unchanged; the
			// fallback throws when dbInfo is null.
			var providerDataType = GetTypesForName(column.DbDataTypeName);
			if (providerDataType.Count == 0)
			{
				var defaultDbDataType = GetProviderDataTypeOrDefaultType(column, dbInfo);
				providerDataType.Add(defaultDbDataType);
			}

			// Several types under one name are ranked by the column's sizes. The column keeps
			// those sizes because fromSchema is passed.
			var targetType = providerDataType.Count == 1
				? providerDataType[0]
				: SelectType(column.DataType, column.Length, column.DecimalLength, providerDataType.ToArray());

			SetDataTypeInfoInColumn(column, targetType, true);
		}

		public void SetDataType(IColumn column, IDbProviderDataType dbDataType, DatabaseInfo dbInfo)
		{
			// A null type resolves from the column's own name and sizes; in both cases the full
			// normalization chain runs.
			var targetDbDataType = dbDataType ?? GetProviderDataTypeOrDefaultType(column, dbInfo);
			SetDataTypeInfoInColumn(column, targetDbDataType);
		}

		private IDbProviderDataType GetProviderDataTypeOrDefaultType(IColumn column, DatabaseInfo dbInfo)
		{
			return GetProviderDataTypeOrDefaultType(column.DbDataTypeName, column.Length,
				column.DecimalLength, dbInfo);
		}

		/// <summary>
		/// The first type registered under the name wins without ranking. With no match, a null
		/// dbInfo throws, a lookup already in progress falls back to String, and otherwise the
		/// per-database list is asked.
		/// </summary>
		private IDbProviderDataType GetProviderDataTypeOrDefaultType(string name, long length = 0,
			int scale = 0, DatabaseInfo dbInfo = null)
		{
			var dbProviderDataTypes = GetTypesForName(name);

			if (dbProviderDataTypes.Count > 0)
			{
				return dbProviderDataTypes[0];
			}

			if (dbInfo == null)
			{
				throw new CPException(string.Format(
					Selmerel.Localization.Localizable.Messages.InvalidDataTypeNameP0.Text, name));
			}

			if (_DoNotLoadTypes)
			{
				return GetType(DataType.String, length, scale);
			}

			// This flag is set before the shared type list is consulted, so a lookup that
			// re-enters this method falls back to a String type instead of loading again; it is
			// cleared once this lookup completes.
			_DoNotLoadTypes = true;
			try
			{
				DbDataTypeProcessor dataTypeProcessor = null;
				if (!_isLoaded)
				{
					dataTypeProcessor = _loadedDataTypes.Get(dbInfo);
				}

				if (dataTypeProcessor == null)
				{
					JaldaLinContext.LogErrorEvent(new ErrorInfo(
						$"Database data type list for provider {Provider.ProviderType} is missing {name}."), false);
					return GetType(DataType.String, length, scale);
				}

				// Delegates to another instance, whose own flag guards it; this instance's flag
				// covers any call back into this one.
				return dataTypeProcessor.GetProviderDataTypeOrDefaultType(name, length, scale, dbInfo);
			}
			finally
			{
				_DoNotLoadTypes = false;
			}
		}

		private List<IDbProviderDataType> GetTypesForName(string name)
		{
			if (!_providerTypesByName.TryGetValue(name, out var types))
			{
				return [];
			}

			// We need to return a copy of the list, since if not, it will throw error "Collection changed" when enumerated.
			var result = types.ToList();
			return result;
		}

		public virtual IDbProviderDataType GetDbDataType(string name, long length = 0,
			int scale = 0, DatabaseInfo dbInfo = null)
		{
			// Trims before the lookup, so padded schema names still match; a null name fails here.
			name = name.Trim();

			var dbDataType = GetProviderDataTypeOrDefaultType(name, length, scale, dbInfo);

			return dbDataType;
		}

		/// <summary>
		/// Candidates for all CoreDbTypes compatible with the DataType, minus those
		/// DisallowedMappings lists for it. The base map is empty, so only overriding classes
		/// remove any.
		/// </summary>
		public IEnumerable<IDbProviderDataType> GetDbDataTypes(DataType dataType, bool omitDisallowed = false)
		{
			var dbTypes = dataType.GetCompatibleCoreDbTypes().SelectMany(item => GetTypes(item, omitDisallowed));
			if (!DisallowedMappings.TryGetValue(dataType, out var dbTypesDisallowed))
			{
				return dbTypes;
			}

			return dbTypes.Where(dbType => !dbTypesDisallowed.Contains(dbType.CoreDbType));
		}


		public IDbProviderDataType GetDbDataType(IHasDbType column, DatabaseInfo dbInfo, bool omitDisallowed = false)
		{
			// dbInfo is not read; only the CoreDbType and sizes decide.
			return GetType(column.CoreDbType, column.Length, column.DecimalLength, omitDisallowed);
		}

		public IDbProviderDataType GetDbDataType(CoreDbType type, DatabaseInfo dbInfo)
		{
			return GetType(type);
		}

		/// <summary>
		/// Gathers types under the CoreDbType and its synonyms. A single candidate is returned when
		/// it has no size, or when it fits the length and its default scale reaches the requested
		/// one. The DateTimeWithOffset exact match comes next, then SelectType with the
		/// CoreDbType's CharType.
		/// </summary>
		public IDbProviderDataType GetType(CoreDbType coreDbType, long length = 0, int scale = 0, bool omitDisallowed = false)
		{
			var compatibleTypes = GetTypes(coreDbType, omitDisallowed).Union(
				coreDbType.GetCoreDbTypeInfo().Synonyms.SelectMany(item => GetTypes(item, omitDisallowed)))
				.ToArray();

			if (compatibleTypes.Length == 1)
			{
				var compatibleType = compatibleTypes[0];
				if (!compatibleType.IsLengthOrPrecisionSupported
					|| (compatibleType.MaxLengthOrPrecision >= length && compatibleType.Scale >= scale))
				{
					return compatibleType;
				}
			}

			// If no candidate's maximum strictly exceeds the length, types for the whole DataType
			// join. A varchar with a maximum of 8000 and length 8000 or 9000 thus also draws in
			// larger string types.
			if (length > 0 && !compatibleTypes.Any(dt => dt.MaxLengthOrPrecision > length))
			{
				// add types one step up
				compatibleTypes = compatibleTypes.Union(
						coreDbType.GetDataType().GetCompatibleCoreDbTypes().SelectMany(item => GetTypes(item, omitDisallowed))).ToArray();
			}

			var dataType = coreDbType.GetDataType();

			if (dataType is DataType.DateTimeWithOffset)
			{
				var exactMatch = compatibleTypes
					.FirstOrDefault(item => item.DataType == DataType.DateTimeWithOffset);

				if (exactMatch is not null)
				{
					return exactMatch;
				}
			}


			// Reached when neither the CoreDbType, its synonyms nor the widening produced a
			// candidate.
			if (compatibleTypes.Length == 0)
			{
				compatibleTypes = dataType.GetCompatibleCoreDbTypes().SelectMany(item => GetTypes(item, omitDisallowed)).ToArray();
			}

			return SelectType(dataType, length, scale, compatibleTypes, coreDbType.GetCoreDbTypeInfo().CharType);
		}


		/// <summary>
		/// Unknown names map to string; when several types share a name, the first registered
		/// supplies the system type.
		/// </summary>
		public System.Type GetSystemType(string sqlDbTypeName)
		{
			if (!_providerTypesByName.TryGetValue(sqlDbTypeName, out var matchingType))
			{
				return typeof(string);
			}

			return matchingType.First().SystemType;
		}

		public IEnumerable<IDbProviderDataType> GetTypesByName()
		{
			// OrderBy is stable, so types sharing a name keep their registration order.
			return _providerTypesByName.Values.SelectMany(x => x).OrderBy(item => item.Name);
		}



		public void VerifyDataType(VerificationContext context, IColumn column)
		{
		}

		/// <summary>
		/// Loads the DataTypesProcessors with the specified provider types
		/// </summary>
		/// <param name="types">Array Of Database Provider Types</param>
		public void LoadTypes(IEnumerable<IDbProviderDataType> types)
		{
			// Clearing first makes a reload replace rather than merge. Cast requires every item to
			// be a DbProviderDataType.
			Clear();
			types.Cast<DbProviderDataType>().ForEach(item => AddType(item));
			// Synonyms are filed in a second pass, so keys registered later in the list already
			// exist.
			_providerTypes.Values.SelectMany(item => item).ForEach(AddSynonyms);
		}

		/// <summary>
		/// Only synonym keys already in the index are used, so a synonym never creates a new key.
		/// </summary>
		private void AddSynonyms(IDbProviderDataType type)
		{
			type.CoreDbTypeInfo.Synonyms
				.Where(item => _providerTypes.ContainsKey(item))
				.ForEach(item =>
					   {
						   AddToCoreDbTypeDictionary(item, type);
					   });
		}

		/// <summary>
		/// Provides a collection of <see cref="DbProviderDataType"/>
		/// </summary>
		/// <returns>
		/// A collection of <see cref="DbProviderDataType"/>
		/// </returns>
		public IEnumerable<DbProviderDataType> GetProviderDataTypes()
		{
			// Lists each registration once, unlike GetProviderTypes, which repeats types filed
			// under synonym keys.
			return _providerTypesByName.Values.SelectMany(x => x).Cast<DbProviderDataType>();
		}

		/// <summary>
		/// Provides a string representation of the database type for a column
		/// </summary>
		/// <param name="column">The column whose type needs to be converted to a database string</param>
		/// <returns>A string that can be used in a database create table or alter table statement</returns>
		public virtual string GetColumnTypeString(IColumn column)
		{
			// Unknown columns get the literal text without any lookup.
			if (column.DataType == DataType.Unknown)
			{
				return "Unknown";
			}

			// The name index ignores case, so ToUpper does not change the result. A missing or
			// unregistered name resolves from the column's own type, which may change its sizes; a
			// registered one goes through the indexer. Either way, the column's sizes shape the
			// string.
			return (string.IsNullOrEmpty(column.DbDataTypeName) ||
					 !Contains(column.DbDataTypeName.ToUpper()) ?
						 GetProviderDataType(column) :
						 this[column.DbDataTypeName])
				.GetTypeString(column.Length, column.DecimalLength);
		}

		/// <summary>
		/// Overridable map of CoreDbTypes to hide per DataType in GetDbDataTypes; a new empty
		/// dictionary is returned on each read.
		/// </summary>
		public virtual Dictionary<DataType, CoreDbType[]> DisallowedMappings => [];

		[GeneratedRegex(@"(\w+)\(\d+|\*\)(\s+\w+\s+\w+)?")]
		private static partial Regex DataTypeParsingRegex();
	}
}
