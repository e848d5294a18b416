/*
 * Row in the EdiPartner table with a required name, sender and receiver ids with their qualifiers,
 * and the full EdiPartner object kept in one binary column.
 */
using System;
using Selmerel.Core;
namespace Selmerel.Edi;
[Serializable]
[PersistableTable(TableName = "EdiPartner")]
public class EdiPartnerInfo : EdiDataBase
{
	[PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
	public string Name { get; set; }

	public string ReceiverId { get; set; }

	public string ReceiverQualifier { get; set; }

	public string SenderId { get; set; }

	public string SenderQualifier { get; set; }

	[PersistableColumn(ColumnFlags = PersistableColumnFlags.None, DbType = CoreDbType.Binary)]
	public EdiPartner Partner { get; set; }

}
