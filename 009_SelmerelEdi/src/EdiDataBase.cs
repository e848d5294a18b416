/*
 * Base record for the persisted EDI rows that derive from it. Each row gets a long Id flagged as a
 * system-generated, not-null primary key. Each also gets creation and update timestamps and user
 * names, marked by their own column flags; the user names carry Length 100.
 */
using System;
using Selmerel.Core;
namespace Selmerel.Edi;
[Serializable]
public class EdiDataBase
{
	[PersistableColumn(ColumnFlags = PersistableColumnFlags.SystemGenerated | PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.NotNull)]
	public long Id { get; set; }

	[PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
	public DateTime CreateDtTm { get; set; }

	[PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
	public DateTime UpdateDtTm { get; set; }

	[PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy, Length = 100)]
	public string CreatedBy { get; set; }

	[PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdatedBy, Length = 100)]
	public string UpdatedBy { get; set; }
}
