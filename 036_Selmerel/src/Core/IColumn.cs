/*
 * Schema description of one table column. It holds the name, .NET Type and database type, plain
 * and database default values, and nullability and key flags. It also carries sequence settings,
 * read-only capability flags, a referenced table, SCD and fact field roles, and active and
 * inactive values.
 */
using System;

namespace Selmerel.Core
{
	public interface IColumn: IHasDbType, ISchemaItem, IDbType
	{
		string DefaultValue { get; set; }
		string DBDefaultValue { get; set; }
		bool AllowsNull { get; set; }
		bool IsPrimaryKey { get; set; }
		bool IsDistributionKey { get; set; }
		bool IsSystemGenerated { get; set; }
		string Name { get; set; }
		Type Type { get; set; }
		int Sequence { get; set; }
		string SequenceObjectName { get; set; }
		/// <summary>
		/// IsCalculated through IsQueryable, ScdFieldType and FactFieldType have no setter on this
		/// interface.
		/// </summary>
		bool IsCalculated { get; }
		bool IsFilterable { get; }
		string Description { get; }
		bool IsExternalId { get; }
		bool IsCreateable { get; }
		bool IsUpdateable { get; }
		bool IsForeignKey { get; }
		bool IsQueryable { get; }
		string ReferencedTable { get; set;}
		bool HasCollections { get; set; }
		ScdFieldType ScdFieldType { get; }
		FactFieldType FactFieldType { get; }
		string PredefinedValues {get;set;}
		bool IsSelected { get; set; }

        bool IsVirtual { get; set; }

        string RelatedScdFieldName { get; set; }

        string ActiveValue { get; set; }

        string InactiveValue { get; set; }


    }
}
