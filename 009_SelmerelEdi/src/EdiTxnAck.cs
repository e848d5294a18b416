/*
 * Row in the EdiTxnAck table for one transaction acknowledgement. It holds the ids of the
 * acknowledgement file and transaction, the set id, control numbers and status. The
 * acknowledgement text and EdiTransactionSetError are both stored in binary columns.
 */
using System;
using Selmerel.Core;
namespace Selmerel.Edi;
[Serializable]
[PersistableTable("EdiTxnAck")]
public class EdiTxnAck : EdiDataBase
{
	public long EdiAckFileId { get; set; }

	public long EdiTxnId { get; set; }

	[PersistableColumn(32)]
	public string TxnSetId { get; set; }

	[PersistableColumn(32)]
	public string TxnSetContNum { get; set; }

	[PersistableColumn(32)]
	public string FuncGroupContNum { get; set; }

	[PersistableColumn(DbType = CoreDbType.Binary)]
	public string AckText { get; set; }

	[PersistableColumn(32)]
	public string AckStatus { get; set; }

	[PersistableColumn(DbType = CoreDbType.Binary)]
	public EdiTransactionSetError Error { get; set; }
}
