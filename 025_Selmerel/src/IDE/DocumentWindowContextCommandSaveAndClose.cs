/*
 * Saves the selected document and then closes it. As with Save, reading Enabled sets IsAsync to
 * pick the async or synchronous path for the current document.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard DocumentWindowContextCommandSaveAndClose command.
/// </summary>
public class DocumentWindowContextCommandSaveAndClose : DocumentWindowContextCommandBase
{
    public DocumentWindowContextCommandSaveAndClose()
    {
        Descriptor = Localizable.Commands.DocumentWindowContextCommandSaveAndClose;
    }

    public override bool Enabled
    {
        get
        {
            if (IdeManager.Instance.SelectedDocument == null) return false;

        
            if (IdeManager.Instance.SelectedDocument is ISupportsSaveAsync saveableAsync && saveableAsync.CanSave)
            {
                IsAsync = true;
                return true;
            }

            if (IdeManager.Instance.SelectedDocument is ISupportsSave saveable && saveable.CanSave)
            {
                IsAsync = false;
                return true;
            }

            return false;
        }
    }

    protected override void Perform()
    {
        // The document closes only when Save returns true, so a failed or cancelled save leaves it
        // open.
        if (((ISupportsSave)IdeManager.Instance.SelectedDocument).Save())
        {
            IdeManager.Instance.CloseSelectedDocument(TabbedMdiWindowCloseReason.User);
        }
    }

    protected override async Task PerformAsync()
    {
        // Closing happens once the awaited save completes, with no result check; an exception from
        // SaveAsync propagates and skips the close.
        await ((ISupportsSaveAsync)IdeManager.Instance.SelectedDocument).SaveAsync();
        IdeManager.Instance.CloseSelectedDocument(TabbedMdiWindowCloseReason.User);
    }
}
