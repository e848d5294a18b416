/*
 * Pairs a DbLayoutField with a selection flag so fields can be listed for choosing. UniqueId, Name
 * and ColumnName read and write straight through to the wrapped field, so edits change that field
 * itself. Selected is set only at construction or initialization. ConvertToFieldSelections wraps
 * each field as unselected and materializes the result as a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

internal class FieldSelection : IHasUniqueId, INamed
{
    public bool Selected { get; init; }

    public DbLayoutField Field { get; }

    public Guid UniqueId
    {
        get => Field.UniqueId;
        set => Field.UniqueId = value;
    }

    public string Name
    {
        get => Field.Name;
        set => Field.Name = value;
    }

    public string ColumnName
    {
        get => Field.ColumnName;
        set => Field.ColumnName = value;
    }

    public FieldSelection(DbLayoutField field, bool selected)
    {
        Field = field;
        Selected = selected;
    }

    public static IEnumerable<FieldSelection> ConvertToFieldSelections(IEnumerable<DbLayoutField> fields)
    {
        return fields.Select(field => new FieldSelection(field, false)).ToList();
    }
}
