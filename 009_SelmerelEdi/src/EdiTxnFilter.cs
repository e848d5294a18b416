/*
 * Filter over the EdiTxn table carrying an EdiFileId and a functional group control number.
 */
using System;
using Selmerel.Core;
namespace Selmerel.Edi;
[Serializable]
[PersistableTable(TableName = "EdiTxn")]
public class EdiTxnFilter : PersistableFilterBase
{
	public long EdiFileId { get; set; }

	[PersistableColumn(32)]
	public string FuncGroupContNum { get; set; }
}
