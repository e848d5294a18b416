/*
 * A window that exposes its localized page descriptions, the selected page index, and an event
 * raised when that index changes.
 */
using System;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards;

public interface IEditorWindow
{
    LocWizardPageDesc[] EditorPages { get; }

    int SelectedEditorPageIndex { get; set; }

    event EventHandler<EventArgs> SelectedEditorPageIndexChanged;
}
