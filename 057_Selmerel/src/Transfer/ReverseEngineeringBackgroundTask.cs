using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Represnts reverse engineering background task.
/// </summary>
public class ReverseEngineeringBackgroundTask : BackgroundTask
{
    /// <summary>
    /// Initializes a new instance of <see cref="ReverseEngineeringBackgroundTask"/>
    /// </summary>
    /// <param name="document">Document on which reverse-engineering is to be performed</param>
    /// <param name="taskInfo">Extra information that can be provided at creation</param>
    public ReverseEngineeringBackgroundTask(DataModelDocumentBase document, object taskInfo = null)
        : base("DataModelSynchronizer", Localizable.Strings.ReverseEngineer, taskInfo)
    {
        // Progress and completion are shown on ProgressForm, if one is set.
        Document = document;
    }

    /// <summary>
    /// Document on which reverse-engineering is to be performed
    /// </summary>
    public DataModelDocumentBase Document { get; }

    /// <summary>
    /// Progress form to be used to display loading screen.
    /// </summary>
    public IShowProgressForm ProgressForm { get; init; }

    /// <summary>
    /// Called for each progress update.
    /// </summary>
    protected override void OnProgress()
    {
        base.OnProgress();

        // Blank messages are skipped so the loading text is not cleared.
        if (!string.IsNullOrWhiteSpace(ProgressMessage))
        {
            ProgressForm?.SetLoadingText(ProgressMessage);
        }
    }

    /// <summary>
    /// Called when an error has occured while reverse engineering.
    /// </summary>
    /// <param name="args"><see cref="UnhandledErrorEventArgs"/> containing information about the exception.</param>
    protected override void OnError(UnhandledErrorEventArgs args)
    {
        base.OnError(args);
        // The form is closed on error as well as on completion, so the loading screen never stays
        // open after a failure.
        ProgressForm?.SetDone();
    }

    /// <summary>
    /// Called when background task is complete.
    /// </summary>
    protected override void OnCompleted()
    {
        base.OnCompleted();
        ProgressForm?.SetDone();
    }
}
