/*
 * Context-menu save for the selected document. Reading Enabled also sets IsAsync: an async-capable
 * document that can save takes the async path, and otherwise a synchronous saver takes Perform.
 * The casts in Perform and PerformAsync rely on Enabled having been read for the current document.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Localization;

namespace Selmerel.IDE;

/// <summary>
/// Represents a standard DocumentWindowContextCommandSave command.
/// </summary>
public class DocumentWindowContextCommandSave : DocumentWindowContextCommandBase
{
    public DocumentWindowContextCommandSave()
    {
        Descriptor = Localizable.Commands.DocumentWindowContextCommandSave;
    }

    public override bool Enabled
    {
        get
        {
            if (IdeManager.Instance.SelectedDocument == null) return false;

            // The async interface is checked first, so a document implementing both save
            // interfaces is saved asynchronously.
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
        ((ISupportsSave)IdeManager.Instance.SelectedDocument).Save();
    }

    protected override async Task PerformAsync()
    {
        await ((ISupportsSaveAsync)IdeManager.Instance.SelectedDocument).SaveAsync();
    }
}
