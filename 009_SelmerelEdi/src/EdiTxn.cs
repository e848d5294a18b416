/*
 * Row in the EdiTxn table for one transaction set: a required EdiFileId, the functional group and
 * transaction control numbers, the set id, and its full text stored as NText.
 */
using System;
using Selmerel.Core;
namespace Selmerel.Edi;
[Serializable]
[PersistableTable("EdiTxn")]
public class EdiTxn : EdiDataBase
{
	[PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
	public long EdiFileId { get; set; }

	[PersistableColumn(32)]
	public string FuncGroupContNum { get; set; }

	[PersistableColumn(32)]
	public string TxnContNum { get; set; }

	[PersistableColumn(32)]
	public string TxnSetId { get; set; }

	[PersistableColumn(DbType = CoreDbType.NText)]
	public string TxnText { get; set; }

}
