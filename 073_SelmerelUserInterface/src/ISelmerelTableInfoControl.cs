/*
 * Contract for a table picker control built on IConnectionControl, with table info, prompt texts,
 * truncate check box state and change events.
 */
using System;
using Selmerel.Core;

namespace Selmerel.UserInterface;

public interface ITableInfoControl : IConnectionControl
{
    TableInfo? TableInfo { get; set; }
    string PickTableText { get; set; }
    string CreateReplaceTableText { get; set; }
    bool TruncateCheckBoxIsVisible { get; set; }
    bool TruncateCheckBoxIsChecked { get; set; }
    bool TruncateCheckBoxIsEnabled { get; set; }
    event EventHandler<EventArgs> TableInfoChanged;
    void FinalizeTableName();
    event EventHandler<EventArgs> TruncateTableCheckChanged;
}

/// <summary>
/// Modes a table control can be set up for, from picking or creating a table to listing, editing or
/// adding tables.
/// </summary>
public enum TableControlUsage
{
    PickExisting,
    CreateOrReplace,
    BothWithExistingAsDeafult,
    BothWithCreateOrReplaceAsDefault,
    None,
    Source,
    ListTables,
    EditTable,
    AddTable,
    ExtendedTextBox
}
