/*
 * Supplies the audit fields every entity here inherits: create and update timestamps flagged for
 * the persister, creator and updater names, an IsActive flag that defaults to true, and a
 * SavedFlag kept out of persistence by PersistableColumnIgnore.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Memory;

public class EntityBase
{
    [PersistableColumnIgnore]
    public bool SavedFlag { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
    public DateTime CreateDtTm { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
    public DateTime UpdateDtTm { get; set; }

    public bool IsActive { get; set; } = true;

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NonInsertable)]
    public string? CreatedBy { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.InsertOnly)]
    public string? UpdatedBy { get; set; }
}
