/*
 * Filter over the EdiTxnAck table adding an EdiAckFileId value.
 */
using System;
using Selmerel.Core;
namespace Selmerel.Edi;
[Serializable]
[PersistableTable(TableName = "EdiTxnAck")]
public class EdiTxnAckFilter : PersistableFilterBase
{
	public long EdiAckFileId { get; set; }
}
