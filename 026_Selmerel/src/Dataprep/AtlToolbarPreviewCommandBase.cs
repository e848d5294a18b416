/*
 * Base class for toolbar commands that preview the current ATL script. Enabled is worked out again
 * from the editor state on each query. Perform notifies the preview commands, then checks that the
 * dataprep file still exists. If it does, the subclass's ExecuteAsync runs on a new thread;
 * otherwise a file-not-found message is shown.
 */
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;
using Selmerel.TransferFlowUI.Atl.Toolbar.Commands;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.AtlEditor;

namespace Selmerel.Dataprep;

public abstract class AtlToolbarPreviewCommandBase : AtlToolbarCommandBase
{
    protected AtlEditorWPF Editor => CurrentDocumentWindow?.Editor as AtlEditorWPF;

    public override bool Enabled => ShouldEnable();

    /// <summary>
    /// All four must hold: a parsed script, non-empty editor text, at least one read command and an
    /// enabled editor. A missing editor makes each check false.
    /// </summary>
    private bool ShouldEnable()
    {
        var manager = Editor?.AtlManager?.Script != null;
        var notEmptyEditor = !string.IsNullOrEmpty(Editor?.Text);
        var atlHasActiveCommand = Editor?.AtlManager?.Script?.Commands.OfType<AtlRead>().Any() == true;
        var editorEnabled = Editor?.IsEnabled == true;
        return manager && notEmptyEditor && atlHasActiveCommand && editorEnabled;
    }

    protected abstract void ExecuteAsync();

    private bool DoesDataprepFileExist()
    {
        var fullPath = (IdeManager.Instance.SelectedDocument as DocumentWindowFileWPF)?.FilePath;
        var projectController = JaldaLinContext.ProjectController;
        // A missing project controller counts as the file existing, so the preview is blocked only
        // when a controller reports the file missing.
        var fileExists = projectController?.FileExists(fullPath) ?? true;

        if (fileExists) return true;

        InfoBoxWPF.ShowMessage(Localizable.Messages.ADataprepFileNotFound.Text, Localizable.Messages.FileNotFound.Text);
        return false;
    }

    protected override void Perform()
    {
        AtlRecordPreviewNotificationManager.NotifyPreviewCommands(this);
        PerformScriptPreview();
    }

    private void PerformScriptPreview()
    {
        if (!DoesDataprepFileExist())
        {
            return;
        }

        // ExecuteAsync runs on a new thread, not the calling one, so subclass code in it is off
        // the thread that invoked Perform.
        var thread = new Thread(ExecuteAsync);
        thread.Start();
    }

    public AtlToolbarPreviewCommandBase()
    {
        // Name comes from the runtime type, so each subclass gets a distinct name; every instance
        // shares the one category.
        Name = GetType().Name;
        Category = "AtlToolbar";
    }
}
