/*
 * Database-side element metadata: column name, length, nullability, system-generated and
 * foreign-key flags, sequence name, and SCD and fact roles.
 */
namespace Selmerel.Core
{
	public interface IDbMetaElement : IMetaElementWithKey
	{
		bool IsSystemGenerated { get; }
		bool AllowsNull { get; }
		string ColumnName { get;  }
		string SequenceObjectName { get; }
		long Length { get; }
		ScdFieldType ScdFieldType { get; }
		FactFieldType FactFieldType { get;}
		bool IsForeignKey { get; }
	}
}
