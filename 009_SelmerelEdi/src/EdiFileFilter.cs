/*
 * Filter over the EdiFile table. FromId and ToId both target the Id column, with greater-or-equal
 * and less-or-equal operators, so values 10 and 20 bound Ids 10 through 20 inclusive.
 */
using System;
using Selmerel.Core;
namespace Selmerel.Edi;
[Serializable]
[PersistableTable(TableName = "EdiFile")]
public class EdiFileFilter : PersistableFilterBase
{
	[PersistableFilterColumn(ColumnName = "Id", Operator = FilterOperator.GreaterThanEqual)]
	public long FromId { get; set; }

	[PersistableFilterColumn(ColumnName = "Id", Operator = FilterOperator.LessThanEqual)]
	public long ToId { get; set; }

	public long PartnerId { get; set; }

	public EdiFileTypes FileType { get; set; }

	public EdiFileDirectionTypes Direction { get; set; }
}
