/*
 * Row in the EdiFile table describing one EDI file: its path, partner and interchange control
 * number, direction and file type (both flagged NotNull). It also holds send and accept status, a
 * test flag, and the total, accepted and rejected transaction counts.
 */
using System;
using Selmerel.Core;
namespace Selmerel.Edi;
[Serializable]
[PersistableTable(TableName = "EdiFile")]
public class EdiFile : EdiDataBase
{
	[PersistableColumn(512)]
	public string FilePath { get; set; }

	public long PartnerId { get; set; }

	public long InterchangeContNum { get; set; }

	[PersistableColumn(32)]
	public string AcceptStatus { get; set; }

	[PersistableColumn]
	public long TxnCount { get; set; }

	[PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
	public EdiFileDirectionTypes Direction { get; set; }

	[PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
	public EdiFileTypes FileType { get; set; }

	[PersistableColumn(32)]
	public EdiFileSendStatus SendStatus { get; set; }

	public long EdiFileId { get; set; }

	public long AcceptedTxnCount { get; set; }

	public long RejectedTxnCount { get; set; }

	[PersistableColumn(10)]
	public string TestFlag { get; set; }
}
