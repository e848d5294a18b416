using System;
using Selmerel.Core;
namespace Selmerel.Edi;
[Serializable]
public class EdiDataBase
{
	[PersistableColumn(ColumnFlags = PersistableColumnFlags.AutoID | PersistableColumnFlags.Key | PersistableColumnFlags.NotNull)]
	public long Id { get; set; }

	[PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDateTime)]
	public DateTime CreateDtTm { get; set; }

	[PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDateTime)]
	public DateTime UpdateDtTm { get; set; }

	[PersistableColumn(ColumnFlags = PersistableColumnFlags.CreatedBy, Length = 100)]
	public string CreatedBy { get; set; }

	[PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdatedBy, Length = 100)]
	public string UpdatedBy { get; set; }
}
