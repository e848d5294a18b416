/*
 * Attribute describing how a field or property maps to a database column: length, precision,
 * flags, enum storage, sequence and vector source names, and a database type. The Is* properties
 * each read one bit of ColumnFlags, and IsDtTmColumn groups the date-time ones.
 */
using Selmerel.Core;

namespace Selmerel.Core
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class PersistableColumnAttribute : PersistableColumnAttriuteBase
	{
		private CoreDbType _dbType;

		/// <summary>
		/// Shared instance with every setting at its default.
		/// </summary>
		public static readonly PersistableColumnAttribute Null = new PersistableColumnAttribute();

		public PersistableColumnAttribute()
		{
		}

		public PersistableColumnAttribute(int length)
		{
			Length = length;
		}

		public PersistableColumnFlags ColumnFlags { get; set; }

		public EnumStorage EnumStorage { get; set; }

		[Newtonsoft.Json.JsonIgnore]
		public Type Type { get; set; }

		public int Length { get; set; }

		public int Precision { get; set; }

		public string SequenceName { get; set; }
		public string VectorSourceField { get; set; }

		public CoreDbType DbType
		{
			get
			{
				// An explicitly set non-zero type always wins. Otherwise the type is derived from
				// the flags and cached in _dbType, so flag changes after the first non-zero result
				// are ignored. With both Xml and ToString set, NVarChar wins because it is checked
				// last. With neither, 0 is returned and nothing is cached.
				if (_dbType != 0)
				{
					return _dbType;
				}

				if (ColumnFlags.HasFlag(PersistableColumnFlags.Xml) ||
					ColumnFlags.HasFlag(PersistableColumnFlags.CompressedXml))
				{
					_dbType = CoreDbType.NText;
				}

				if (ColumnFlags.HasFlag(PersistableColumnFlags.ToString))
				{
					_dbType = CoreDbType.NVarChar;
				}

				return _dbType;
			}
			set => _dbType = value;
		}

		public bool IsPrimaryKey => ColumnFlags.HasFlag(PersistableColumnFlags.PrimaryKey);

		public bool IsGuid => ColumnFlags.HasFlag(PersistableColumnFlags.Guid);

		public bool IsSystemGenerated => ColumnFlags.HasFlag(PersistableColumnFlags.SystemGenerated);

		public bool IsNotNull => ColumnFlags.HasFlag(PersistableColumnFlags.NotNull);

		public bool IsCreateDtTm => ColumnFlags.HasFlag(PersistableColumnFlags.CreateDtTm);

		public bool IsLastUpdateDtTm => ColumnFlags.HasFlag(PersistableColumnFlags.UpdateDtTm);

		public bool IsSystemDate => ColumnFlags.HasFlag(PersistableColumnFlags.SystemDate);

		public bool IsInsertOnly => ColumnFlags.HasFlag(PersistableColumnFlags.InsertOnly);

		/// <summary>
		/// Returns true if column is any of the date-time columns.
		/// </summary>
		public bool IsDtTmColumn
		{
			get
			{
				return IsCreateDtTm || IsLastUpdateDtTm || IsSystemDate || ColumnFlags.HasFlag(PersistableColumnFlags.DateTime);
			}
		}
	}


	[AttributeUsage(AttributeTargets.Class)]
	public class PersistableColumnOwnObjectXmlAttribute : PersistableColumnAttribute
	{
		/// <summary>
		/// Used on classes; the Xml flag makes DbType resolve to NText.
		/// </summary>
		public PersistableColumnOwnObjectXmlAttribute()
		{
			ColumnFlags = PersistableColumnFlags.Xml;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	// ReSharper disable once InconsistentNaming
	public class PersistableColumnHasFullSerializedData : PersistableColumnAttriuteBase
	{
		public PersistableColumnHasFullSerializedData()
		{
		}
	}
}
