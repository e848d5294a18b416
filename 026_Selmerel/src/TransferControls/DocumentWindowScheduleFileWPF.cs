using System;
using System.Windows;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

/// <summary>
/// WPF Variant of <see cref="DocumentWindowScheduleFile"/>.
/// </summary>
public partial class DocumentWindowScheduleFileWPF : DocumentWindowPersistableBaseWPF, ISupportsVerify
{
    /// <summary>
    /// Provides the object to use for verification.
    /// </summary>
    public object VerifyObject => GetPersister().CloneObject(CurrentInstance);

    /// <summary>
    /// Main and only constructor for <see cref="DocumentWindowScheduleFileWPF"/>.
    /// </summary>
    /// <param name="holder">The window holder containing the document window.</param>
    public DocumentWindowScheduleFileWPF(IDocumentWindow holder) : base(holder)
    {
        InitializeComponent();
        FileTypes = new[] { Selmerel.Core.FileType.Schedule };
        FileType = Strings.ScheduleFile;
        CurrentInstanceChanged += DocumentWindowSchedule_CurrentInstanceChanged;

        // Subscribes to a global event; Closed removes it again, so the manager does not keep the
        // window alive.
        IdeManager.Instance.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;

        MruTag = "&Schedule";
    }

    public override void Closed()
    {
        IdeManager.Instance.SelectedDocumentChanged -= IdeManager_SelectedDocumentChanged;
        base.Closed();
    }

    private void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
    {
        // Resyncs on any document selection change, including changes to other windows.
        scheduleEditorControl.CurrentInstance = (NamedSchedule)CurrentInstance;
    }

    private void DocumentWindowSchedule_CurrentInstanceChanged(object sender, EventArgs e)
    {
        scheduleEditorControl.CurrentInstance = (NamedSchedule)CurrentInstance;
    }

    public override bool Save()
    {
        var context = new VerificationContext();
        scheduleEditorControl.CurrentInstance.Schedule.Verify(context);

        // Saving is refused when verification reports any message or the description is empty;
        // both show the same error.
        if (context.Messages.Count > 0 ||
            (string.IsNullOrEmpty(scheduleEditorControl.CurrentInstance.Description)))
        {
            InfoBoxWPF.ShowError(Messages.ScheduleVerificationErrorsFound.Text);

            return false;
        }

        // Returns false without saving on failure, so the caller can keep the document dirty.
        return base.Save();
    }

    /// <summary>
    /// Required for persistence.
    /// </summary>
    protected override IObjectPersister CreatePersister() => new ScheduleDocumentPersister();
}
