/*
 * Hosts the sample report text in a syntax editor and keeps its selected region and field in step
 * with the report document. It also starts automatic layout and table generation, steps through
 * field verification errors, and marks lines as positive or negative examples for a region's
 * pattern. Report changes arrive through two routes: DocumentModified, as an observer of the
 * document, and the Report_CurrentItemSelectionChanged event. Generation runs on thread-pool tasks
 * while ShowProgressWindow blocks the UI with a modal dialog, so most handlers marshal back to the
 * Dispatcher. The verification methods share three pieces of state: CurrentFieldRange,
 * VisitedFieldRanges and VisitedVerifiedFields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Primitives;
using Selmerel.BaseControls.Common;
using Selmerel.BaseControls.Progress;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.AutoLayout;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferFlowUI.TextReport.AutoLayout;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using ProgressEventArgs = Selmerel.Core.ProgressEventArgs;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using Newtonsoft.Json;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;
using TextPosition = QuaneniaSoftware.Text.TextPosition;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;

namespace Selmerel.TransferControls.TextReport;

public partial class ReportLayoutViewerWPF : BaseViewerWPF, IDocumentObserver, ISupportsUndoRedo,
    ISupportsPrintAndPreview, ISupportsPrint, ISupportsCutCopyPaste, ISupportsCopy, ISupportsFind, IDisposable
{
    /// <summary>
    /// Created by GeneratePattern and read by HandleTablePattern. It stays null until the first
    /// GeneratePattern call.
    /// </summary>
    private AglPatternBuilder _aglPatternBuilder;
    /// <summary>
    /// Together with _selectedEndTableLine, holds the selection recorded by
    /// InitializeAutoCreateTableOptions, so that UpdateAgtHeader can regenerate the pattern for the
    /// same lines.
    /// </summary>
    private int _selectedStartTableLine;
    private int _selectedEndTableLine;
    /// <summary>
    /// The field occurrence currently shown in verification navigation. While it is null,
    /// CheckAndAddInVerifiedList accepts any range and MoveToNextInstance does not filter by field.
    /// </summary>
    private FieldRange CurrentFieldRange;
    /// <summary>
    /// User-context key under which SaveDefaultToolbarLayout stores the ordered list of toolbar
    /// command names as JSON.
    /// </summary>
    private const string DefaultBarManagerLayoutKey = "DefaultRMDocumentWindowBarLayout";
    /// <summary>
    /// DefaultManager key. LoadFile resets its value to "0" when the file name shown in the status
    /// bar changes.
    /// </summary>
    private const string VerticalScrollPos = "ReportsEditorVerticalScrollPos";
    private ReportLayoutField _CurrentField;
    private ReportLayout _CurrentLayout;
    /// <summary>
    /// Set while ShowCurrentRegion or SetCurrentSelection runs. While it is set, scroll syncing is
    /// skipped and HandleLayoutChange only updates the backing field instead of refreshing the
    /// region panel.
    /// </summary>
    private bool _ModifiedByRefresh;
    /// <summary>
    /// Reentrancy guard that stops the main editor and the pattern editor from scrolling each other
    /// back and forth.
    /// </summary>
    private bool _Scrolling;
    private ISelmerelBarCommandLink[] RegionLinks;
    public DocumentWindowReportMiningWPF ReportWindow;
    /// <summary>
    /// Created in the constructor and replaced by StartAutoGenerateLayout. SetCurrentLayout and
    /// SetReport keep it pointed at the current layout and this viewer.
    /// </summary>
    private AGL AGLInstance;
    /// <summary>
    /// Replaced on every ShowProgressWindow call. Background tasks and progress handlers close it
    /// through SetDone.
    /// </summary>
    private FormShowProgressTextWPF ProgressWindow;
    private IOutputWindow _OutputWindow;
    /// <summary>
    /// Together with prevVerticalScrollPositionLine, holds the last vertical scroll state, so spans
    /// and the page label are refreshed only when it actually changes.
    /// </summary>
    private double prevVerticalScrollAmount;
    private double prevVerticalScrollPositionLine;

    /// <summary>
    /// Builds a table region from the selected lines. The sequence is: add the data and table
    /// regions, let AglRegionBuilder derive a layout, generate the line pattern, then select the
    /// result and guess field names. A null layout or any exception rolls back the regions added
    /// here through CleanUp.
    /// </summary>
    public void RunAutoCreateTable()

    {
        // Saved so that CleanUp can restore the transaction-suppression flag to the caller's
        // value.
        bool suppressTransaction = Report.SuppressTransaction;
        // Tells CleanUp whether to delete the whole data region (it did not exist before) or only
        // the region added on top of it.
        bool hadDataLayout = Report.DataLayout != null;
        // Deep copy of the layout tree taken through XML serialization. It is the "before" state
        // of the transaction that GeneratePattern raises.
        var beforeLayout = XmlConverter.CloneWithXmlSerialization(ReportViewer.Report.ReportLayout);
        try
        {
            _OutputWindow = IdeManager.Instance.OutputWindow;
            string outputWindowString = Strings.AutoCreateTable;
            _OutputWindow?.ChangeOutputType(outputWindowString);
            _OutputWindow?.Clear(outputWindowString);
            var documentWindow = ReportWindow;

            // initialize region builder

            int startLine = ReportViewer.SelectionStartLine;
            int endLine = ReportViewer.SelectionEndLine;

            var createInstance = new AglRegionBuilder(ReportViewer.Lines.SubArray(startLine, endLine - startLine),
                documentWindow.TextReport.MaxLineLength, documentWindow.Name);

            // Must run before CreateLayout, because CreateLayout is passed Report.CurrentLayout,
            // which AddAgtRegion leaves pointing at the newly added region.
            AddAgtRegion();

            var reportLayout = createInstance.CreateLayout(Report.CurrentLayout);
            // A null layout means the builder could not derive a table. The added regions are
            // removed before the error is shown.
            if (reportLayout == null)
            {
                CleanUp(hadDataLayout, suppressTransaction);
                InfoBoxWPF.ShowError(Messages.ErrorOnRunningAutoCreateTable.Text);
                return;
            }

            // generate pattern for data region
            GeneratePattern(beforeLayout, startLine, endLine);

            Report?.SetCurrentLayoutAndBroadcast(reportLayout);
            ReportViewer?.Editor?.ActiveView?.Selection?.Collapse();
            // after generating entities for regular layout, Auto Detect Field Names
            Report?.AutoDetermineFieldNames(Lines, reportLayout);
        }
        catch (Exception ex)
        {
            CleanUp(hadDataLayout, suppressTransaction);
            InfoBoxWPF.ShowError(ex, Messages.ErrorOnRunningAutoCreateTable.Text);
        }
    }

    /// <summary>
    /// Moves the current layout step by step: to the root, then to the existing data region or a
    /// new one from AddTableRegion, then to the region returned by a second AddTableRegion call.
    /// That last region is what RunAutoCreateTable passes to CreateLayout.
    /// </summary>
    private void AddAgtRegion()
    {
        Report.CurrentLayout = Report.ReportLayout;
        Report.CurrentLayout = Report.DataLayout ?? AddTableRegion(false, false, true, true);
        Report.CurrentLayout = AddTableRegion(true, false, false, true);
    }

    /// <summary>
    /// Removes the regions added by a failed auto-create, with SuppressTransaction forced to true.
    /// The finally block puts the caller's value back even if a deletion throws.
    /// </summary>
    private void CleanUp(bool hadDataLayout, bool suppressTransaction)
    {
        Report.SuppressTransaction = true;

        try
        {
            // The data region did not exist before, so deleting it is the whole rollback and the
            // method returns early.
            if (!hadDataLayout)
            {
                Report.DeleteRegion(Report.DataLayout);
                return;
            }

            // The data region existed before, so it is kept and only a different current layout is
            // deleted.
            if (Report.CurrentLayout != null && Report.CurrentLayout != Report.DataLayout)
            {
                Report.DeleteRegion(Report.CurrentLayout);
            }
        }
        finally
        {
            Report.SuppressTransaction = suppressTransaction;
        }
    }

    /// <summary>
    /// Runs AglPatternBuilder over the selected lines with the given header span and applies the
    /// positive lines of table 0 to the current region. An empty result is logged to the output
    /// pane. On the first run (headerSpan 1 and not an update) it then selects the data layout,
    /// fills in an empty parent pattern and raises an undo notification.
    /// </summary>
    private void GeneratePattern(ReportLayout beforeLayout, int startLine, int endLine, int headerSpan = 1,
        bool isUpdateEventCalled = false)
    {
        InitializeAutoCreateTableOptions(startLine, endLine);
        _aglPatternBuilder =
            new AglPatternBuilder(Lines, ReportWindow.TextReport.MaxLineLength, ReportWindow.Name);
        _aglPatternBuilder.BuildPattern(_selectedStartTableLine, _selectedEndTableLine, headerSpan);

        // TablePositiveLines is keyed by table number. Only table 0 is applied, so a selection
        // without a detected table leaves the pattern unchanged.
        if (_aglPatternBuilder.TablePositiveLines.ContainsKey(0))
        {
            HandleTablePattern(0);

            // Checked after ChangePattern, so this reports the pattern actually stored on the
            // region. A pattern that is not a LinePattern also counts as empty.
            if (string.IsNullOrWhiteSpace((Report.CurrentLayout.Pattern as LinePattern)?.PatternText))
            {
                _OutputWindow?.Add(Strings.AutoCreateTable,
                    string.Format(Messages.AutoCreateTableP0PatternGenerationError.Text, Report.CurrentLayout.Name),
                    TraceSeverity.Error);
            }
        }

        // UpdateAgtHeader passes true here, so a header span change keeps the current region
        // selected and raises its own notification instead.
        if (headerSpan == 1 && !isUpdateEventCalled)
        {
            CurrentLayout = Report.CurrentLayout = Report.DataLayout;
            GivePatternToParentRegion(false);
            CallingNotifyObserverForAgl(beforeLayout, Strings.ACTSelectionTableRegionAdded);
            // Climb the layout tree and give valid pattern to any parent region with no pattern defined.
        }


        // Runs on every path, so the next generation starts from a reset inner-method parameter.
        AGLInstance.ResetInnerMethodParameter(null);
    }

    /// <summary>
    /// Resets the generation options, flags the current region as an AGT region, and records the
    /// line range for later header span updates.
    /// </summary>
    private void InitializeAutoCreateTableOptions(int startLine, int endLine)
    {
        AGLInstance.InitializeAglOptions();
        if (CurrentLayout != null)
        {
            // This flag makes StartAglUpdateHeaderSpan send future header span changes through
            // UpdateAgtHeader instead of the general generation path.
            CurrentLayout.autoLayoutFields.IsAGTRegion = true;
        }

        _selectedStartTableLine = startLine;
        _selectedEndTableLine = endLine;
    }

    /// <summary>
    /// Clears the region's pattern, stores the new header span and regenerates it over the
    /// remembered selection. It notifies without broadcasting, so the edited region stays selected.
    /// </summary>
    private void UpdateAgtHeader(ReportLayout beforeLayout, int headerSpan)
    {
        if (CurrentLayout == null)
        {
            return;
        }

        CurrentLayout.Pattern = new LinePattern();
        CurrentLayout.autoLayoutFields.HeaderSpanOver = headerSpan;
        GeneratePattern(beforeLayout, _selectedStartTableLine, _selectedEndTableLine, headerSpan, true);
        var path = ObjectPath.GetPathForObject(Report.ReportLayout, CurrentLayout);
        // CallingNotifyObserverForAgl recognizes this exact formatted text and records the
        // transaction against the region itself rather than the root.
        var actionMessage = string.Format(Strings.ACTHeaderSpanUpdated, path);

        CallingNotifyObserverForAgl(beforeLayout, actionMessage, false);
    }

    /// <summary>
    /// Turns the builder's positive lines for the given table number, plus its negative lines, into
    /// a single region pattern and applies it as a ChangeLayout edit. With no builder, the key
    /// properties are reapplied unchanged.
    /// </summary>
    private void HandleTablePattern(int tableNo)
    {
        if (CurrentLayout == null)
        {
            return;
        }

        var keyRegionProperties = CurrentLayout.GetKeyProperties();
        if (_aglPatternBuilder != null)
        {
            keyRegionProperties.SetPatternLines(new[] { Report.CreateRegionPattern(
                _aglPatternBuilder.TablePositiveLines[tableNo].ToArray(), _aglPatternBuilder.NegativeLines.ToArray()) });
        }

        Report.ChangePattern(keyRegionProperties, UdActionType.ChangeLayout);
    }

    /// <summary>
    /// Runs ReportLayoutBuilder on a thread-pool task while the modal progress dialog blocks the
    /// UI. Closing the dialog cancels both the builder and the token. A result built after
    /// cancellation was requested is discarded instead of installed.
    /// </summary>
    public void StartAutoGenerateLayout2(ReportLayout before, UdDocument report)
    {
        var cancellationToken = new CancellationTokenSource();
        var builder = SetUpLayoutBuilder(cancellationToken);

        Task.Run(() =>
        {
            try
            {
                var reportLayout = builder.Build();
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                SetLayout(before, reportLayout);
                ProgressWindow?.SetDone();
            }
            catch (AggregateException ex)
            {
                // A cancellation, either directly in the flattened exceptions or wrapped one level
                // down, is reported as a toast instead of an error box.
                if (ex != null && ex.Flatten()?.InnerExceptions?.Any(e =>
                        e is OperationCanceledException || e?.InnerException is OperationCanceledException) == true)
                {
                    ProgressWindow?.SetDone();
                    ToastNotification.ShowInfo("Operation was cancelled by the user.");
                    return;
                }

                ProgressWindow?.SetDone();
                InfoBoxWPF.ShowError(ex);
            }
            catch (Exception ex)
            {
                ProgressWindow?.SetDone();
                InfoBoxWPF.ShowError(ex, ex.Message);
            }
        }, cancellationToken.Token);

        ShowProgressWindow(cancellationToken, builder);
    }

    /// <summary>
    /// Creates the builder with the current report and lines, masking turned off, and the given
    /// cancellation source.
    /// </summary>
    private ReportLayoutBuilder SetUpLayoutBuilder(CancellationTokenSource cancellationToken)
    {
        var builder = new ReportLayoutBuilder(new ReportLayoutBuilderOptions(Report, ReportViewer.Lines)
        {
            FilePath = Report.SampleFilePath.UncPath,
            DocumentType = "Sales Quote",
            MaskNumbers = false
        })
        {
            Token = cancellationToken
        };

        // Removing before adding leaves exactly one WriteProgressMessage subscription on the
        // builder.
        builder.Progress -= WriteProgressMessage;
        builder.Progress += WriteProgressMessage;

        return builder;
    }

    /// <summary>
    /// Forwards builder progress to the dialog on the UI thread. Nothing happens when there is no
    /// dialog or when it was closed with a false result, that is, cancelled. A completed event
    /// closes the dialog.
    /// </summary>
    private void WriteProgressMessage(object sender, ProgressEventArgs args)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(() => { WriteProgressMessage(sender, args); });
            return;
        }

        if (ProgressWindow is null or { DialogResult: false })
        {
            return;
        }

        if (args.ProcessCompleted)

        {
            ProgressWindow.SetDone();
        }
        else
        {
            ProgressWindow.SetLoadingText(args.Message ?? "Unknown message");
        }
    }

    /// <summary>
    /// Replaces the whole root layout with the built one and raises an EditRegion transaction that
    /// carries both the new and old trees, so undo can put the old tree back. The path is the
    /// root's path within itself. The new root is then selected.
    /// </summary>
    private void SetLayout(ReportLayout before, ReportLayout after)
    {
        Report.ReportLayout = after;
        string path = ObjectPath.GetPathForObject(Report.ReportLayout, Report.ReportLayout)?.ToString();
        var doc = new UdDocumentTransaction(Report, Strings.AGLRegionAdded, UdActionType.EditRegion,
            path, after, before);
        Report.NotifyObservers(doc);
        Report.SetCurrentLayoutAndBroadcast(after);
    }

    /// <summary>
    /// Creates a fresh AGL over the current lines and hands it the cancellation source. Generation
    /// then runs on a task while the progress dialog is shown. Before generating, the task
    /// snapshots the layout tree and the path of the selected region so RestoreAfterAglFailure can
    /// roll back. It always restores the SuppressTransaction flag.
    /// </summary>
    public void StartAutoGenerateLayout(bool regionLayoutExist, ReportLayout before)

    {
        AGLInstance = new AGL(this, ReportViewer.Lines);
        var cancellationToken = new CancellationTokenSource();
        SetCancellationToken(cancellationToken);
        // Captured before the task starts. CallAgl and RestoreAfterAglFailure both assign this
        // reference back to Report.
        var actualReport = Report;
        Task.Run(() =>
        {
            var d = Report.SuppressTransaction;
            var cloneReportLayout = XmlConverter.CloneWithXmlSerialization(Report.ReportLayout);
            string previousValue = ObjectPath.GetPathForObject(Report.ReportLayout, Report.CurrentLayout)?.ToString();

            try
            {
                CallAgl(actualReport, regionLayoutExist, before);
            }
            catch (Exception ex)
            {
                RestoreAfterAglFailure(actualReport, cloneReportLayout, previousValue, ex);
            }

            finally
            {
                Report.SuppressTransaction = d;
            }
        }, cancellationToken.Token);
        ShowProgressWindow(cancellationToken, AGLInstance);
    }

    /// <summary>
    /// Generates the layout tree, installs it as the root while keeping the previously current
    /// region, and raises the notification. It then closes the dialog and shows either the cancel
    /// warning or an error for the part that failed. An error of type "Table" or "NameValue" is
    /// shown only if that part was not cancelled.
    /// </summary>
    private void CallAgl(UdDocument actualReport, bool regionLayoutExist, ReportLayout before)
    {
        SetupOutputWindow(AGLInstance);
        AutoLayoutCreateErrors.ErrorType = string.Empty;
        var reportLayout = AGLInstance.GenerateAGL(regionLayoutExist, before);
        // A missing data region after generation is reported through the AGL error event.
        // Processing continues anyway.
        if (Report.DataLayout == null)
        {
            AGLInstance.RaiseErrorEvent(
                string.Format(Strings.AutoLayoutFailedException, RegionType.Data),
                false);
        }

        // Read before Report is reassigned, so the same region object is set as current on the new
        // tree.
        var currentReportLayout = Report.CurrentLayout;
        Report = actualReport;
        Report.ReportLayout = reportLayout;
        Report.CurrentLayout = currentReportLayout;
        CurrentLayout = Report.CurrentLayout;

        CallNotifyObserverAndGivePatternToParentRegion(before);

        ProgressWindow?.SetDone();
        ShowCancelOperationMessage();

        if (!AGLInstance.AGLTableInstance.CancelRequested && AutoLayoutCreateErrors.ErrorType == "Table")
        {
            ShowError(AutoLayoutCreateErrors.OtherExceptionMessage, "Table");
        }
        else if (!AGLInstance.AGLNameValueInstance.CancelRequested && AutoLayoutCreateErrors.ErrorType == "NameValue")
        {
            ShowError(AutoLayoutCreateErrors.OtherExceptionMessage, "NameValue");
        }
    }

    /// <summary>
    /// When PythonScriptErrorMessage is empty, shows the "auto layout failed" text for the given
    /// type with errorMessage as the detail. Otherwise the script message replaces it under the
    /// dependency-error text.
    /// </summary>
    private void ShowError(string errorMessage, string type)
    {
        if (string.IsNullOrEmpty(AutoLayoutCreateErrors.PythonScriptErrorMessage))
        {
            InfoBoxWPF.ShowError(
                BuildMessage(
                    string.Format(Strings.AutoLayoutFailedException, type),
                    errorMessage));
        }
        else
        {
            InfoBoxWPF.ShowError(
                BuildMessage(
                    string.Format(Strings.AGLDependencyError), AutoLayoutCreateErrors.PythonScriptErrorMessage));
        }
    }

    /// <summary>
    /// Nests two CPException objects. The outer one carries errorMessage, and its inner exception
    /// carries the detail text.
    /// </summary>
    private CPException BuildMessage(string errorMessage, string innerException)
    {
        var ex = new CPException(innerException);
        return new CPException(errorMessage, ex);
    }

    /// <summary>
    /// When cancellation was requested, rewires the output pane through SetupOutputWindow and then
    /// raises the cancel warning there.
    /// </summary>
    private void ShowCancelOperationMessage()
    {
        if (AGLInstance.CancelRequested)
        {
            SetupOutputWindow(AGLInstance);
            AGLInstance.RaiseWarningEvent(string.Format(Strings.AutoLayoutCancelOperation), true);
        }
    }

    /// <summary>
    /// After generation, fills in a pattern for the parent region if one is needed, then raises the
    /// transaction. A cancelled run skips the parent pattern. The cast requires before.Pattern to
    /// be a LinePattern, otherwise it throws.
    /// </summary>
    private void CallNotifyObserverAndGivePatternToParentRegion(ReportLayout before)
    {
        //out the pattern first to parent region and call notification

        if (AGLInstance.CancelRequested)
        {
            CallingNotifyObserverForAgl(before, Strings.AGLRegionAdded);
            return;
        }
        else if (!AGLInstance.CancelRequested && Report.DataLayout != null &&
                 ((LinePattern)before.Pattern).IsEmpty)
        {
            GivePatternToParentRegion();
        }

        CallingNotifyObserverForAgl(before, Strings.AGLRegionAdded);
    }

    /// <summary>
    /// Asks the user before regenerating. On Yes, the root's children and referenced layouts are
    /// cleared and true is returned. On No, nothing changes.
    /// </summary>
    public bool AglNeedsRecreation()
    {
        if (Selmerel.WindowsControls.InfoBoxWPF.ShowYesNo(
                Strings.AutoLayoutExistingRegionDeletionMessage) ==
            MessageBoxResult.Yes)
        {
            Report.ReportLayout.Children.Clear();
            Report.ReportLayout.Referenced.Clear();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Puts back the report and the layout tree from the restore point after generation threw,
    /// selects the previously selected region again by its path, and shows the error.
    /// </summary>
    private void RestoreAfterAglFailure(UdDocument actualReport, ReportLayout cloneReportLayout, string previousValue,
        Exception ex)
    {
        Report = actualReport;
        Report.ReportLayout = cloneReportLayout;
        ReportWindow.ReportMiningBrowser.RefreshTreeForLayout(Report.ReportLayout);
        if (!string.IsNullOrWhiteSpace(previousValue))
        {
            // The path was taken from the old tree and is resolved in the restored clone. A path
            // that does not resolve to a ReportLayout yields null.
            var previousLayout =
                Report.ReportLayout.GetMetaFromPath(previousValue) as ReportLayout;
            Report.SetCurrentLayoutAndBroadcast(previousLayout);
        }

        InfoBoxWPF.ShowError(ex, Messages.AglUnexpectedFailureErrorMessage.Text);
        ProgressWindow?.SetDone();
    }

    /// <summary>
    /// Like StartAutoGenerateLayout, but it reuses the existing AGL with refreshed lines and builds
    /// the table only from the selected lines. This variant does not save or restore
    /// SuppressTransaction.
    /// </summary>
    public void StartAglTableGeneration(bool regionLayoutExist, ReportLayout before, int startLine,
        int endLine)
    {
        var cancellationToken = new CancellationTokenSource();
        SetCancellationToken(cancellationToken);
        AGLInstance.SetLines(ReportViewer.Lines);
        var actualReport = Report;
        Task.Run(() =>
            {
                var cloneReportLayout = XmlConverter.CloneWithXmlSerialization(Report.ReportLayout);
                string previousValue = ObjectPath.GetPathForObject(Report.ReportLayout, Report.CurrentLayout)?.ToString();
                try
                {
                    CallAglTable(actualReport, regionLayoutExist, before, startLine, endLine);
                }
                catch (Exception ex)
                {
                    RestoreAfterAglFailure(actualReport, cloneReportLayout, previousValue, ex);
                }
            },
            cancellationToken.Token);
        ShowProgressWindow(cancellationToken, AGLInstance);
    }

    /// <summary>
    /// Table-only counterpart of CallAgl. Only a "Table" error type leads to an error box here.
    /// </summary>
    private void CallAglTable(UdDocument actualReport, bool regionLayoutExist, ReportLayout before, int startLine,
        int endLine)
    {
        SetupOutputWindow(AGLInstance);
        AutoLayoutCreateErrors.ErrorType = string.Empty;
        var reportLayout = GenerateSelectionLayout(actualReport, before, startLine, endLine);
        var currentReportLayout = Report.CurrentLayout;
        Report = actualReport;
        Report.ReportLayout = reportLayout;
        Report.CurrentLayout = currentReportLayout;

        CheckAndCallNotifyObserver(before);
        ProgressWindow?.SetDone();
        ShowCancelOperationMessage();
        if (!AGLInstance.AGLTableInstance.CancelRequested && AutoLayoutCreateErrors.ErrorType == "Table")
        {
            ShowError(AutoLayoutCreateErrors.OtherExceptionMessage, "Table");
        }
    }

    /// <summary>
    /// Builds synchronously on the calling task with the "TableExtraction" template. Sample lines
    /// come from the selection, while the full line array is still passed as Lines.
    /// </summary>
    private ReportLayout GenerateSelectionLayout(UdDocument actualReport, ReportLayout before, int startLine,
        int endLine)
    {
        return new ReportLayoutBuilder(new ReportLayoutBuilderOptions(Report, ReportViewer.Lines)
        {
            FilePath = Report.SampleFilePath.UncPath,
            Document = actualReport,
            DocumentType = "Auto detect",
            MaskNumbers = false,
            Lines = ReportViewer.Lines,
            TemplateName = "TableExtraction",
            SampleLines = ReportViewer.Lines.SubArray(startLine, endLine - startLine)
        }).Build();
    }

    /// <summary>
    /// Same notification flow as CallNotifyObserverAndGivePatternToParentRegion, without the
    /// data-region check. It also requires before.Pattern to be a LinePattern.
    /// </summary>
    private void CheckAndCallNotifyObserver(ReportLayout before)
    {
        if (AGLInstance.CancelRequested)
        {
            CallingNotifyObserverForAgl(before, Strings.AGLSelectionTableRegionAdded);
            return;
        }
        else if (((LinePattern)before.Pattern).IsEmpty)
        {
            GivePatternToParentRegion();
        }

        CallingNotifyObserverForAgl(before, Strings.AGLSelectionTableRegionAdded);
    }

    /// <summary>
    /// Applies a new header span to the current region. AGT regions go through UpdateAgtHeader, and
    /// other regions are regenerated by AGL from a cleared pattern. Any exception restores the
    /// layout tree cloned at the start and reselects the region. The SuppressTransaction flag is
    /// always restored.
    /// </summary>
    public void StartAglUpdateHeaderSpan(ReportLayout before, int headerSpan)
    {
        if (CurrentLayout == null)
        {
            return;
        }

        var clonedLayout = XmlConverter.CloneWithXmlSerialization(Report.ReportLayout);
        var d = Report.SuppressTransaction;
        try
        {
            if (CurrentLayout.autoLayoutFields.IsAGTRegion)
            {
                UpdateAgtHeader(before, headerSpan);
            }
            else
            {
                //Reset all the vars in the AGLTable class
                AGLInstance.ResetUpdateLayout();

                CurrentLayout.autoLayoutFields.HeaderSpanOver = headerSpan;

                CurrentLayout.Pattern = new LinePattern();
                AGLInstance.SetLines(Lines);
                AGLInstance.HandleAGLTableHeaderSpanUpdation(before, headerSpan, CurrentLayout.Name);

                // After regeneration, an empty pattern means the larger header span gave no usable
                // pattern. This is reported as a warning, not an error.
                if (patternControl.CurrentPattern.IsEmpty)
                {
                    AGLInstance.RaiseWarningEvent(
                        string.Format(Strings.AutoLayoutHeaderSpanIncreaseIssue, headerSpan), true);
                }

                CallingNotifyObserverForAgl(before, Strings.AGLHeaderSpanUpdated, false);
            }
        }
        catch (Exception ex)
        {
            // The path is taken in the failed tree before it is swapped out, then resolved again
            // in the restored clone.
            var path = ObjectPath.GetPathForObject(Report.ReportLayout, Report.CurrentLayout);

            Report.ReportLayout = clonedLayout;

            if (path != null)
            {
                ReportWindow.ReportMiningBrowser.RefreshTreeForLayout(Report.ReportLayout);
                var previousLayout =
                    Report.ReportLayout.Meta.GetMetaFromPath(path.ToString()) as ReportLayout;
                Report.SetCurrentLayoutAndBroadcast(previousLayout);
            }

            InfoBoxWPF.ShowError(ex, Messages.ErrorOnChangingHeaderSpanInAutoCreateTable.Text);
        }
        finally
        {
            Report.SuppressTransaction = d;
        }
    }

    /// <summary>
    /// Called with AGL results, possibly from a worker thread. It only writes when the pattern
    /// editor is empty, so an existing pattern is never replaced. The stored starting line is the
    /// LineIndex of Lines at the given position: if StartingLineNumber is 3 and Lines[3].LineIndex
    /// is 120, then 120 is stored.
    /// </summary>
    public override void SetPatternText(AGLRegionInfo regionObj)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(() => { SetPatternText(regionObj); });
            return;
        }

        if (patternControl.CurrentPattern.IsEmpty)
        {
            patternControl.CurrentPatternEditor.Text = regionObj.PatternText;
            Report.CurrentLayout.autoLayoutFields.RegionNumber = regionObj.RegionNumber;
            Report.CurrentLayout.autoLayoutFields.StartingLineNumber = Lines[regionObj.StartingLineNumber].LineIndex;
        }
    }

    /// <summary>
    /// Raises the EditRegion undo transaction after generation, marshalled through a typed delegate
    /// because Dispatcher.Invoke with arguments takes a Delegate. Header span updates record only
    /// the current region under its parent path. Other actions record the whole root, with the
    /// parent path when one exists. broadCast then reselects the root.
    /// </summary>
    private void CallingNotifyObserverForAgl(ReportLayout before, string actionMessage, bool broadCast = true)
    {
        if (!Dispatcher.CheckAccess())
        {
            var delegateObj = new CallingNotifyObserverForAutoLayoutCreatDelegate(CallingNotifyObserverForAgl);
            Dispatcher.Invoke(delegateObj, before, actionMessage, broadCast);
            return;
        }

        if (CurrentLayout == null)
        {
            return;
        }

        var pathForCurrentLayout =
            ObjectPath.GetPathForObject(Report.ReportLayout, Report.CurrentLayout);
        var pathForParentLayout = pathForCurrentLayout?.GetParentPath();

        // The second comparison matches the message that UpdateAgtHeader builds, as long as both
        // paths format to the same text.
        if (actionMessage == Strings.AGLHeaderSpanUpdated ||
            actionMessage ==
            string.Format(Strings.ACTHeaderSpanUpdated, pathForCurrentLayout))
        {
            Report.NotifyObservers(new UdDocumentTransaction(Report, string.Format(actionMessage, pathForCurrentLayout),
                UdActionType.EditRegion, pathForParentLayout != null ? pathForParentLayout.ToString() : null,
                Report.CurrentLayout, before)
            {
                IsReferenced = !Report.CurrentLayout.IsCollection()
            });
        }
        else if (pathForParentLayout != null) //adding entity
        {
            Report.NotifyObservers(new UdDocumentTransaction(Report, string.Format(actionMessage, pathForCurrentLayout),
                UdActionType.EditRegion,
                pathForParentLayout.ToString(), Report.ReportLayout, before)
            {
                IsReferenced = !Report.CurrentLayout.IsCollection()
            });
        }
        else if (Report.CurrentLayout != null)
        {
            Report.NotifyObservers(new UdDocumentTransaction(Report, string.Format(actionMessage, pathForCurrentLayout),
                UdActionType.EditRegion, null, Report.ReportLayout, before)
            {
                IsReferenced = !Report.CurrentLayout.IsCollection()
            });
        }


        if (broadCast)
        {
            Report.SetCurrentLayoutAndBroadcast(Report.ReportLayout);
        }
    }

    /// <summary>
    /// Only acts when the pattern editor is empty. It asks AGL for the highlighted line, where -1
    /// means none, and lets AGL derive a pattern for the parent region from that line.
    /// </summary>
    private void GivePatternToParentRegion(bool isAgl = true)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(() => { GivePatternToParentRegion(isAgl); });

            return;
        }

        if (patternControl.CurrentPattern.IsEmpty)
        {
            int highlightedLineIndex = AGLInstance.GetIndexOfHighlightedLine(Lines);
            if (highlightedLineIndex != -1)
            {
                AGLInstance.FindPatternForParentRegion(highlightedLineIndex, isAgl);
            }
        }
    }

    /// <summary>
    /// Blocks in ShowDialog while the started task runs. A true or null result means the work
    /// finished or closed the dialog. Only false, which is a user cancel, cancels the operation and
    /// the token.
    /// </summary>
    private void ShowProgressWindow(CancellationTokenSource tokenSource,
        IDataModelOperation operation)
    {
        ProgressWindow = new FormShowProgressTextWPF(null);
        var result = ProgressWindow.ShowDialog();
        if (result is not false)
        {
            return;
        }

        operation.Cancel();
        tokenSource.Cancel();
    }

    private void SetCancellationToken(CancellationTokenSource token)
    {
        AGLInstance.SetCancellationToken(token);
    }

    /// <summary>
    /// Removes every positive and negative line indicator. SetCurrentLayout calls this when leaving
    /// a region that has a parent.
    /// </summary>
    public void ClearIndicators()
    {
        ReportViewer.Editor.Document.IndicatorManager.Clear<PositiveRegionSpanIndicatorTagger, PositiveRegionSpanIndicator>();
        ReportViewer.Editor.Document.IndicatorManager.Clear<NegativeRegionSpanIndicatorTagger, NegativeRegionSpanIndicator>();
    }

    /// <summary>
    /// On the UI thread, clears and selects the Auto Generate Layout output pane, subscribes
    /// WriteOutput exactly once and starts the operation. Any failure shows an error, cancels the
    /// operation and closes the progress dialog.
    /// </summary>
    private void SetupOutputWindow(IDataModelOperation operation)
    {
        try
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => { SetupOutputWindow(operation); });
                return;
            }

            _OutputWindow = IdeManager.Instance.OutputWindow;
            _OutputWindow?.Clear(Strings.AutoGenerateLayout);
            _OutputWindow?.ChangeOutputType(Strings.AutoGenerateLayout);

            if (operation == null)
            {
                return;
            }

            //Bug #12230: Subscription occurs multiple times
            operation.Progress -= WriteOutput;
            operation.Progress += WriteOutput;

            operation.StartTask();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(this, ex);
            operation?.Cancel();
            ProgressWindow?.SetDone();
        }
    }

    /// <summary>
    /// Like WriteProgressMessage, but each message is also appended to the output pane with its
    /// severity. Exceptions are swallowed so progress reporting cannot break generation.
    /// </summary>
    private void WriteOutput(object sender, ProgressEventArgs args)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(() => { WriteOutput(sender, args); });
            return;
        }

        if (ProgressWindow == null)
        {
            return;
        }

        try
        {
            _OutputWindow?.Add(Strings.AutoGenerateLayout, args.Message, args.Severity);

            if (args.ProcessCompleted)
            {
                ProgressWindow.SetDone();
            }
            else
            {
                ProgressWindow.SetLoadingText(args.Message ?? "Unknown message");
            }
        }
        catch (Exception)
        {
            // Fail Silently
        }
    }

    /// <summary>
    /// Cycles forward through the current region's fields and wraps around. MoveToPreviousField
    /// goes backward.
    /// </summary>
    private void MoveToNextField()
    {
        MoveToField(1);
    }

    private void MoveToPreviousField()
    {
        MoveToField(-1);
    }

    /// <summary>
    /// Resets all verification navigation state: the status label, the highlighted occurrence, both
    /// visit lists and the current range.
    /// </summary>
    public void CleanVerificationFields()
    {
        HideFieldVerificationErrorOnToolStrip();
        ReportViewer.FieldVerificationCurrentInstanceRange = null;
        ReportViewer.RemoveCurrentVerificationSpan();
        VisitedFieldRanges.Clear();
        CurrentFieldRange = null;
        VisitedVerifiedFields = new List<BaseField>();
    }

    /// <summary>
    /// Ordered history of occurrences whose error has been shown. It serves as the back stack for
    /// MoveToPreviousFieldError and keeps an occurrence from being shown twice in one pass.
    /// </summary>
    private List<FieldRange> VisitedFieldRanges = new List<FieldRange>();
    /// <summary>
    /// Fields already visited in the current verification pass.
    /// </summary>
    private List<BaseField> VisitedVerifiedFields = new List<BaseField>();

    /// <summary>
    /// In verification mode, jumps to the next error and recomputes the error marks in the tree. In
    /// every mode it refreshes the tree, spans and toolbar.
    /// </summary>
    public void CheckFieldVerificationButton()
    {
        if (Report.IsVerificationMode)
        {
            MoveToNextItem();
            MarkErrorFieldsInTree();
        }

        ReportWindow.ReportMiningBrowser.RefreshTreeForLayout(Report.CurrentLayout);

        ReportViewer.RefreshSpans();
        RedrawActiveToolbar();
    }

    /// <summary>
    /// Looks for the next error occurrence. Each time none is found, MoveToNextFieldVerification
    /// marks another unvisited field and the search repeats. Once no unvisited field remains, both
    /// visit lists are cleared, so the next call starts a new pass.
    /// </summary>
    public void MoveToNextItem()
    {
        HideFieldVerificationErrorOnToolStrip();
        ReportViewer.RemoveCurrentVerificationSpan();
        while (true)
        {
            bool foundNextFieldInstance = MoveToNextInstance();
            bool foundNextFieldVerification;
            if (!foundNextFieldInstance)
            {
                foundNextFieldVerification = MoveToNextFieldVerification();
                if (foundNextFieldVerification)
                {
                    continue;
                }

                VisitedVerifiedFields.Clear();
                VisitedFieldRanges.Clear();
            }

            break;
        }

        RedrawActiveToolbar();
    }

    /// <summary>
    /// Applies the ignore choice for the current field's boundary error. In verification mode with
    /// history, it moves on unless the current range still has an error that has not been shown
    /// yet.
    /// </summary>
    public void CallIgnoreCurrentFieldBoundaryError(bool isLeft, bool ignore)
    {
        Report.IgnoreCurrentFieldBoundaryError(isLeft, ignore);
        if (!Report.IsVerificationMode || VisitedFieldRanges.Count <= 0)
        {
            return;
        }

        var skippedFieldInAdjustLength = RangeHaveVerificationMessages(CurrentFieldRange);
        if (!skippedFieldInAdjustLength)
        {
            MoveToNextItem();
        }
    }

    /// <summary>
    /// Scans every range of every layout in document order and marks the first one that
    /// CheckAndAddInVerifiedList accepts. Returns false when all fields have been visited.
    /// </summary>
    private bool MoveToNextFieldVerification()
    {
        HideFieldVerificationErrorOnToolStrip();
        ReportViewer.RemoveCurrentVerificationSpan();
        foreach (var layoutRange in Report.GetRanges(ReportViewer.Lines))
        {
            foreach (var range in layoutRange.FieldRanges)
            {
                if (CheckAndAddInVerifiedList(range))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Records the range's field as visited and makes the range current. With no current range yet,
    /// any range is accepted, even one whose field is already listed. After that, already visited
    /// fields are rejected.
    /// </summary>
    private bool CheckAndAddInVerifiedList(FieldRange range)
    {
        if (CurrentFieldRange != null &&
            VisitedVerifiedFields.Any(visitedField => visitedField == range.Field))
        {
            return false;
        }

        VisitedVerifiedFields.Add(range.Field);
        CurrentFieldRange = range;
        return true;
    }

    /// <summary>
    /// Walks all ranges, limited to those of CurrentField once a range is current. It returns at
    /// the first occurrence with an error that RangeHaveVerificationMessages has not shown before,
    /// so repeated calls step through one field's errors in document order.
    /// </summary>
    private bool MoveToNextInstance()
    {
        foreach (var layoutRange in Report.GetRanges(ReportViewer.Lines))
        {
            foreach (var range in layoutRange.FieldRanges)
            {
                if (CurrentFieldRange != null && range.Field != CurrentField)
                {
                    continue;
                }

                bool foundField = FieldInstanceHasError(range, out var message, out var textRange);
                if (!foundField)
                {
                    continue;
                }

                CheckAndAddInVerifiedList(range);
                bool rangeHaveVerificationMessages =
                    RangeHaveVerificationMessages(range);
                if (!rangeHaveVerificationMessages)
                {
                    continue;
                }

                // Report.CurrentField is set only when the field actually changes.
                if (CurrentField == null || !CurrentField.Equals(range.Field))

                {
                    Report.CurrentField = range.Field;
                }

                CurrentFieldRange = range;
                ReportViewer.FieldVerificationCurrentInstanceRange = range;
                ReportViewer.AddFieldVerificationCurrentInstanceErrorIndicator(range);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks each non-empty text piece of the range through ViewErrorField and returns the first
    /// piece that has an error, with its message. Without an error, the first piece and an empty
    /// message are returned.
    /// </summary>
    private bool FieldInstanceHasError(FieldRange range, out string message,
        out TextRange textRange, bool spanIndication = false)
    {
        // When all pieces have zero length, the sequence holds one default element, so
        // ViewErrorField is still called once.
        IEnumerable<TextRange> textRanges = GetTextRangesFromFieldRange(range);
        foreach (var fieldTextRange in textRanges)
        {
            if (ReportViewer.ViewErrorField(fieldTextRange, range, out message, spanIndication))
            {
                textRange = fieldTextRange;
                return true;
            }
        }

        textRange = textRanges.FirstOrDefault();
        message = string.Empty;
        return false;
    }

    /// <summary>
    /// Steps back through the history. It pops the current entry and makes the entry before it
    /// current. Going back never crosses into another field: reaching a different field clears the
    /// history and stops. Entries without an error are skipped.
    /// </summary>
    public void MoveToPreviousFieldError()
    {
        while (VisitedFieldRanges.Count > 1)
        {
            VisitedFieldRanges.RemoveAt(VisitedFieldRanges.Count - 1);
            FieldRange fpeFieldRange = VisitedFieldRanges[VisitedFieldRanges.Count - 1];
            if (CurrentFieldRange.Field != fpeFieldRange.Field)
            {
                VisitedVerifiedFields.Clear();
                VisitedFieldRanges.Clear();
                break;
            }

            VisitedFieldRanges.Remove(CurrentFieldRange);
            ReportViewer.RemoveCurrentVerificationSpan();
            CurrentFieldRange = fpeFieldRange;
            VisitedVerifiedFields.Remove(CurrentFieldRange.Field);

            if (!FieldInstanceHasError(fpeFieldRange, out string message, out TextRange textRange, true))
            {
                continue;
            }

            // A message mentioning "left" points one column before the start, otherwise at the end
            // column. For example, start column 8 gives 7, and an end column of 15 gives 15.
            int errorColumn = message.Contains("left", StringComparison.InvariantCultureIgnoreCase)
                ? CurrentFieldRange.Start.Column - 1
                : CurrentFieldRange.End.Column;
            toolStripStatusLabelSelectionLength.Text =
                string.Format(Strings.FieldVerificationErrorFieldMessage, message, CurrentFieldRange.Start.Line + 1,
                    errorColumn);
            TextPosition navigatedPosition = ReportViewer.Editor.ActiveView.OffsetToPosition(textRange.StartOffset);
            ReportViewer.Editor.ActiveView.Scroller.ScrollIntoView(navigatedPosition, true);
            ReportViewer.FieldVerificationCurrentInstanceRange = CurrentFieldRange;
            ReportViewer.AddFieldVerificationCurrentInstanceErrorIndicator(CurrentFieldRange);
            break;
        }

        RedrawActiveToolbar();
    }

    /// <summary>
    /// Zero-length pieces are dropped before FieldInstanceHasError sees them.
    /// </summary>
    private IEnumerable<TextRange> GetTextRangesFromFieldRange(FieldRange fRange)
    {
        return ReportViewer.GetTextRanges(fRange)
            .Where(textRange => !textRange.IsZeroLength)
            .DefaultIfEmpty();
    }

    /// <summary>
    /// Returns true only the first time an erroneous range is seen. That visit adds the range to
    /// the history, shows its message and scrolls it into view.
    /// </summary>
    private bool RangeHaveVerificationMessages(FieldRange range)
    {
        if (!VisitedFieldRanges.Contains(range))
        {
            VisitedFieldRanges.Add(range);
            if (FieldInstanceHasError(range, out string message, out var textRange, true))
            {
                ShowErrorMessageFieldVerification(message, range);
                TextPosition navigatedPosition =
                    ReportViewer.Editor.ActiveView.OffsetToPosition(textRange.StartOffset);
                ReportViewer.Editor.ActiveView.Scroller.ScrollIntoView(navigatedPosition, true);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Shows the error in the status label. The line is shown 1-based, and the column follows the
    /// same left/right rule as MoveToPreviousFieldError. The warning icon is set only for a
    /// non-blank message.
    /// </summary>
    private void ShowErrorMessageFieldVerification(string message, FieldRange range)
    {
        ShowFieldVerificationErrorOnToolStrip();
        int errorColumn = message.Contains("left", StringComparison.InvariantCultureIgnoreCase)
            ? range.Start.Column - 1
            : range.End.Column;
        toolStripStatusLabelSelectionLength.Text =
            string.Format(Strings.FieldVerificationErrorFieldMessage, message, range.Start.Line + 1, errorColumn);
        if (!string.IsNullOrWhiteSpace(message))
        {
            toolStripStatusLabelSelectionLengthImage.Source =
                IconManager.GetImage(Images.Warning12);
        }
    }

    /// <summary>
    /// Cleared at the start of each AdjustCurrentDataRegionFields run and filled with the messages
    /// of fields whose adjustment threw.
    /// </summary>
    private readonly List<string> _OutputWindowErrorMessages = new List<string>();

    /// <summary>
    /// Auto-adjusts the current region's faulty fields and records the change as one EditRegion
    /// transaction. Its AutoAdjustField text lets RefreshItems keep verification mode on.
    /// Afterwards it reselects the region and rebuilds the tree's error marks.
    /// </summary>
    public void AdjustCurrentDataRegionFields()
    {
        _OutputWindowErrorMessages.Clear();
        var beforeLayout = XmlConverter.CloneWithXmlSerialization(Report.CurrentLayout);
        HideFieldVerificationErrorOnToolStrip();
        HandleLayoutFieldsAdjustment(Report.CurrentLayout);
        var pathForCurrentLayout = ObjectPath.GetPathForObject(Report.ReportLayout, Report.CurrentLayout);
        Report.NotifyObservers(new UdDocumentTransaction(Report, string.Format(Strings.AutoAdjustField),
            UdActionType.EditRegion, pathForCurrentLayout.GetParentPath().ToString(), Report.CurrentLayout,
            beforeLayout)
        {
            IsReferenced = pathForCurrentLayout.IsReferenced
        });
        Report.SetCurrentLayoutAndBroadcast(Report.CurrentLayout);
        MarkErrorFieldsInTree();
    }

    /// <summary>
    /// Adjusts each field at most once, triggered by its first occurrence with an error. The
    /// adjusted range is removed from the history so it can be checked again. A field whose
    /// adjustment throws is logged and the loop continues.
    /// </summary>
    private void HandleLayoutFieldsAdjustment(ReportLayout layout)
    {
        List<LayoutRange> ranges = Report.GetLayoutRanges(layout, ReportViewer.Lines);
        Report.CurrentLayout = CurrentLayout = layout;
        List<BaseField> adjustedFields = new List<BaseField>();
        foreach (var layoutRange in ranges)
        {
            foreach (FieldRange range in layoutRange.FieldRanges)
            {
                if (!adjustedFields.Contains(range.Field) && FieldInstanceHasError(range, out _, out _))
                {
                    try
                    {
                        adjustedFields.Add(range.Field);
                        Report.AdjustFieldLengthLeftRight(ReportViewer.Lines, layout, range.Field);
                        VisitedFieldRanges.Remove(range);
                    }
                    catch (Exception ex)
                    {
                        _OutputWindowErrorMessages.Add(ex.Message);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The error-field list owned by the browser's tree. It is null if any link in the chain is
    /// missing.
    /// </summary>
    private List<BaseField> errorMarkFields => ReportWindow?.ReportMiningBrowser?.ReportTree?.FieldVerificationErrorFields;

    /// <summary>
    /// Rebuilds the tree's error marks from scratch over the whole layout tree. An empty result in
    /// verification mode shows the "no error" status.
    /// </summary>
    private void MarkErrorFieldsInTree()
    {
        errorMarkFields.Clear();
        MarkErrorInDecendentTree(Report.ReportLayout);
        if (errorMarkFields.Count == 0 && Report.IsVerificationMode)
        {
            ShowNoErrorFoundMessage();
        }
    }

    /// <summary>
    /// Depth-first walk: referenced layouts, then children. Each layout's tree node is refreshed
    /// even outside verification mode.
    /// </summary>
    private void MarkErrorInDecendentTree(ReportLayout layout)
    {
        if (Report.IsVerificationMode)
        {
            AddErrorInList(layout);
        }

        ReportWindow.ReportMiningBrowser.FieldVerificationTreeRefresh(layout);

        foreach (ReportLayout referencedLayout in layout.Referenced)
        {
            MarkErrorInDecendentTree(referencedLayout);
        }

        foreach (ReportLayout child in layout.Children)
        {
            MarkErrorInDecendentTree(child);
        }
    }

    /// <summary>
    /// Clears every field's HeuristicSymbolsList before checking, then adds each field that has an
    /// erroneous occurrence to the list exactly once.
    /// </summary>
    private void AddErrorInList(ReportLayout child)
    {
        foreach (ReportLayoutField layoutField in child.Fields)
        {
            layoutField.HeuristicSymbolsList.Clear();
        }

        var layoutRanges = Report.GetLayoutRanges(child, ReportViewer.Lines);
        foreach (LayoutRange layoutRange in layoutRanges)
        {
            foreach (FieldRange range in layoutRange.FieldRanges)
            {
                if (FieldHasError(range) && !errorMarkFields.Any(errorField => errorField == range.Field))
                {
                    errorMarkFields.Add(range.Field);
                }
            }
        }
    }

    /// <summary>
    /// Occurrences already in the history do not count as errors here.
    /// </summary>
    private bool FieldHasError(FieldRange range)
    {
        if (!VisitedFieldRanges.Contains(range) &&
            FieldInstanceHasError(range, out string errorMessage, out var textRange))
        {
            return true;
        }

        return false;
    }

    private void ShowNoErrorFoundMessage()
    {
        ShowFieldVerificationErrorOnToolStrip();
        toolStripStatusLabelSelectionLength.Text = string.Format(Strings.NoErrorField);
        toolStripStatusLabelSelectionLengthImage.Source =
            IconManager.GetImage(Images.FieldVerificationNoError);
    }

    private void HideFieldVerificationErrorOnToolStrip()
    {
        toolStripStatusLabelSelectionLength.Visibility = Visibility.Collapsed;
    }

    private void ShowFieldVerificationErrorOnToolStrip()
    {
        toolStripStatusLabelSelectionLength.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Updates the error marks after a field edit. The pre-edit field object is removed from the
    /// list. If the edited field still has an unvisited error occurrence and verification mode is
    /// on, only that field is re-marked. Otherwise the whole tree is recomputed and the field is
    /// flagged as error-free.
    /// </summary>
    private void MarkCurrentFieldError(ReportLayoutField before)
    {
        HideFieldVerificationErrorOnToolStrip();
        ReportWindow.ReportMiningBrowser.IsCurrentFieldHasError = true;
        errorMarkFields.Remove(before);

        // Null also means that no unvisited error occurrence exists for a field with this name.
        var currentFieldRange = GetCurrentFieldLayoutRange(Report.CurrentField);
        if (currentFieldRange != null && Report.IsVerificationMode)
        {
            CheckCurrentFieldHasError(currentFieldRange);
            if (errorMarkFields.Count == 0 && Report.IsVerificationMode)
            {
                ShowNoErrorFoundMessage();
            }
        }
        else
        {
            MarkErrorFieldsInTree();
            ReportWindow.ReportMiningBrowser.IsCurrentFieldHasError = false;
        }

        if (errorMarkFields.Count == 0)
        {
            ShowNoErrorFoundMessage();
        }
    }

    private void CheckCurrentFieldHasError(FieldRange fieldRange)
    {
        if (FieldHasError(fieldRange))
        {
            if (!errorMarkFields.Any(errorField => errorField == fieldRange.Field))
            {
                errorMarkFields.Add(fieldRange.Field);
            }
        }
        else
        {
            ReportWindow.ReportMiningBrowser.IsCurrentFieldHasError = false;
        }
    }

    /// <summary>
    /// MoveToPreviousFieldError pops the current entry before stepping back, so at least two
    /// entries are needed.
    /// </summary>
    public bool CanMoveToPreviousError()
    {
        return VisitedFieldRanges.Count > 1;
    }

    /// <summary>
    /// Finds the first occurrence of a field with the same name, compared by name rather than by
    /// reference, that has an unvisited error. currentField must not be null.
    /// </summary>
    public FieldRange GetCurrentFieldLayoutRange(ReportLayoutField currentField)
    {
        var layoutRanges = Report.GetRanges(ReportViewer.Lines);
        foreach (LayoutRange layoutRange in layoutRanges)
        {
            foreach (FieldRange range in layoutRange.FieldRanges)
            {
                if (currentField.Name == range.Field.Name && FieldHasError(range))
                {
                    return range;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Starts true and is only ever set to true in this class. ShowCurrentRegion and
    /// SetCurrentSelection read it.
    /// </summary>
    private bool _ShowingRegionInTopControl = true;

    /// <summary>
    /// Scroll changes smaller than this are treated as no change.
    /// </summary>
    private readonly float Tolerance = 1e-06f;

    public PatternPropertiesEditorWPF patternControl { get; } = new PatternPropertiesEditorWPF();

    /// <summary>
    /// Both previous horizontal states start at -1, so the first layout event always syncs.
    /// </summary>
    private double prevHorizontalScrollState = -1d;
    private double prevScrollStatePattern = -1d;

    /// <summary>
    /// False while DocumentModified handles a transaction.
    /// </summary>
    public bool IsObserving { get; private set; } = true;

    /// <summary>
    /// In design mode, only the XAML is initialized. Both toolbars are built before the saved
    /// layout is loaded, because loading filters the default command links. The editor's own zoom
    /// is turned off, so zooming goes through SetFont.
    /// </summary>
    public ReportLayoutViewerWPF()
    {
        InitializeComponent();
        if (DesignMode)
        {
            return;
        }

        BuildToolBar();
        BuildEditModeToolBar();
        LoadDefaultToolbarLayout();
        _toolBarTextReport.Visibility = Visibility.Visible;
        _toolBarEditMode.Visibility = Visibility.Collapsed;

        SubscribeEvents();

        Timer.Start();
        Timer.Tick += Timer_Tick;

        SetCurrentPosition();
        AGLInstance = new AGL(this, ReportViewer.Lines);
        zoomInImage.Source =
            IconManager.ResizeImage(IconManager.GetImage(Images.ZoomIn16), 20, 20);
        zoomOutImage.Source =
            IconManager.ResizeImage(IconManager.GetImage(Images.ZoomOut16), 20, 20);
        Editor.ZoomModesAllowed = ZoomModes.None;
    }

    /// <summary>
    /// Wires the pattern editor, main editor, OCR, zoom and IDE document events. Dispose undoes
    /// them through UnSubscribeEvents, which matters for the IDE singleton's events because they
    /// would otherwise keep this control alive.
    /// </summary>
    private void SubscribeEvents()
    {
        patternControl.PatternLinesEditor.IsVisibleChanged += SideControlRegion_VisibleChanged;
        patternControl.PatternLinesEditor.SizeChanged += SideControlRegion_SizeChanged;
        patternControl.PatternMouseClicked += TopControlRegion_PatternMouseClicked;
        patternControl.PatternSideControlViewEvent += TopControlRegion_PatternSideControlViewEvent;
        patternControl.PatternFocusChanged += SideControlRegion_PatternFocusChanged;
        patternControl.PatternLinesEditor.GotFocus += SideControlRegion_PatternFocusChanged;
        patternControl.PatternLinesEditor.LostFocus += SideControlRegion_PatternFocusChanged;
        patternControl.TextPositionChanged += SideControlRegion_TextPositionChanged;
        patternControl.CurrentPatternLineChanged += PatternControl_CurrentPatternLineChanged;
        patternControl.PatternLinesEditor.parentControl = patternControl;
        patternControl.PatternLinesEditor.ShowPopupMenu += PatternLinesEditor_ShowPopupMenu;
        ReportViewer.ShowPopupMenu += ReportView_ShowPopupMenu;

        Editor.MouseDown += Editor_MouseDown;
        Editor.ViewSelectionChanged += Editor_ViewSelectionChanged;
        Editor.SizeChanged += Editor_SizeChanged;
        Editor.PreviewMouseLeftButtonUp += Editor_MouseClick;
        Editor.MouseDoubleClick += Editor_MouseDoubleClick;
        Editor.PreviewKeyDown += Editor_PreviewKeyDown;
        Editor.ActiveView.TextAreaLayout += ActiveView_TextAreaLayout;
        Editor.GotFocus += Editor_GotFocus;
        ReportViewer.OcrStartEnd += ReportViewer_OcrStartEnd;
        Loaded += ReportLayoutViewerWPF_Loaded;

        ZoomPercentageDropdown.SelectionChanged += ZoomPercentageDropdown_DropDownItemClicked;

        IdeManager.Instance.SelectedDocumentChanging += InstanceOnSelectedDocumentChanging;
        IdeManager.Instance.SelectedDocumentChanged += InstanceOnSelectedDocumentChanged;
    }

    private void UnSubscribeEvents()
    {
        patternControl.PatternLinesEditor.IsVisibleChanged -= SideControlRegion_VisibleChanged;
        patternControl.PatternLinesEditor.SizeChanged -= SideControlRegion_SizeChanged;
        patternControl.PatternMouseClicked -= TopControlRegion_PatternMouseClicked;
        patternControl.PatternSideControlViewEvent -= TopControlRegion_PatternSideControlViewEvent;
        patternControl.PatternFocusChanged -= SideControlRegion_PatternFocusChanged;
        patternControl.PatternLinesEditor.GotFocus -= SideControlRegion_PatternFocusChanged;
        patternControl.PatternLinesEditor.LostFocus -= SideControlRegion_PatternFocusChanged;
        patternControl.TextPositionChanged -= SideControlRegion_TextPositionChanged;
        patternControl.CurrentPatternLineChanged -= PatternControl_CurrentPatternLineChanged;
        patternControl.PatternLinesEditor.parentControl = patternControl;
        patternControl.PatternLinesEditor.ShowPopupMenu -= PatternLinesEditor_ShowPopupMenu;
        ReportViewer.ShowPopupMenu -= ReportView_ShowPopupMenu;

        Editor.MouseDown -= Editor_MouseDown;
        Editor.ViewSelectionChanged -= Editor_ViewSelectionChanged;
        Editor.SizeChanged -= Editor_SizeChanged;
        Editor.PreviewMouseLeftButtonUp -= Editor_MouseClick;
        Editor.MouseDoubleClick -= Editor_MouseDoubleClick;
        Editor.PreviewKeyDown -= Editor_PreviewKeyDown;
        Editor.ActiveView.TextAreaLayout -= ActiveView_TextAreaLayout;
        ReportViewer.OcrStartEnd -= ReportViewer_OcrStartEnd;
        Editor.GotFocus -= Editor_GotFocus;
        Loaded -= ReportLayoutViewerWPF_Loaded;

        ZoomPercentageDropdown.SelectionChanged -= ZoomPercentageDropdown_DropDownItemClicked;

        IdeManager.Instance.SelectedDocumentChanging -= InstanceOnSelectedDocumentChanging;
        IdeManager.Instance.SelectedDocumentChanged -= InstanceOnSelectedDocumentChanged;
    }

    private void ShowPatternBarPopupMenu(PatternLinesEditorWPF currentPatternEditor)
    {
        patternControl.ClearPatternBarPlaceHolder();
        var toolbarBuilder = new ReportMiningToolbarBuilder(null);
        var patternMenu = toolbarBuilder.PatternBarBuildPopupMenu(this);
        patternMenu.Show(currentPatternEditor);
    }
    /// <summary>
    /// No menu is shown when the editor holds a "MultiCOlumnDivider" control.
    /// </summary>
    private void PatternLinesEditor_ShowPopupMenu(object sender, EventArgs e)
    {
        var patternLinesEditorWPF = sender as PatternLinesEditorWPF;
        if (patternLinesEditorWPF?.Controls.ContainsKey("MultiCOlumnDivider") == true)
        {
            return;
        }

        ShowPatternBarPopupMenu(patternLinesEditorWPF);
    }

    /// <summary>
    /// Saves the toolbar layout only when the window being left is this control's own window.
    /// </summary>
    private void InstanceOnSelectedDocumentChanging(object sender, DocumentWindowsEventArgs e)
    {
        if (ReportWindow != e.Window)
        {
            return;
        }

        SaveDefaultToolbarLayout();
    }

    private void ReportLayoutViewerWPF_Loaded(object sender, RoutedEventArgs e)
    {
        RedrawActiveToolbar();
    }

    /// <summary>
    /// Reloads the shared toolbar layout whenever a report mining window becomes active, so changes
    /// saved by another window appear here.
    /// </summary>
    private void InstanceOnSelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
    {
        if (e.Window is DocumentWindowReportMiningWPF)
        {
            LoadDefaultToolbarLayout();
        }
    }

    /// <summary>
    /// Restores the text-report toolbar to the command set snapshotted in BuildToolBar.
    /// </summary>
    public void ResetActiveToolbar()
    {
        _toolBarTextReport.CommandLinks.Clear();
        _toolBarTextReport.CommandLinks.AddRange(_toolBarTextReport.DefaultCommandLinks.ToArray());
    }

    /// <summary>
    /// Redraws only the visible toolbar. If both happen to be visible, the text-report toolbar
    /// wins.
    /// </summary>
    public void RedrawActiveToolbar()
    {
        if (_toolBarTextReport.IsVisible)
        {
            RedrawToolbar(_toolBarTextReport);
            return;
        }
        
        if (_toolBarEditMode.IsVisible)
        {
            RedrawToolbar(_toolBarEditMode);
        }
    }

    /// <summary>
    /// Runs synchronously on the UI thread. Before Loaded it does nothing, and the Loaded handler
    /// redraws later.
    /// </summary>
    private void RedrawToolbar(ISelmerelToolBar toolbar)
    {
        Dispatcher.Invoke((() =>
        {
            if (!IsLoaded)
            {
                return;
            }

            MenuControlFactory.ToPopulateToolBar((WPFToolbar)toolbar);
            IdeManager.Instance.RefreshEnabledDisabled(toolbar.CommandLinks);
        }));
    }

    /// <summary>
    /// Shows the OCR progress bar and cancel text while conversion runs and hides them when it
    /// completes. A completed conversion that produced a file re-reads the line length and pattern
    /// text.
    /// </summary>
    private void ReportViewer_OcrStartEnd(object sender, ProgressPopUpArgs e)
    {
        if (!ReportViewer.Dispatcher.CheckAccess())
        {
            ReportViewer.Dispatcher.Invoke(() => { ReportViewer_OcrStartEnd(this, e); });
            return;
        }

        var visibility = e.Completed ? Visibility.Collapsed : Visibility.Visible;
        toolStripOCRStatusProgressBar.Visibility = toolStripStatusOcrCancellationMessage.Visibility = visibility;

        RedrawActiveToolbar();

        if (e is { Completed: true, ConvertedFile: not null })
        {
            SetPatternLengthAndText();
        }
    }

    /// <summary>
    /// Mirrors the pattern editor's horizontal scroll onto the main editor and keeps its vertical
    /// anchor. An echo that arrives back later stops at the equality check, because the values then
    /// match.
    /// </summary>
    private void PatternActiveView_TextAreaLayout(object sender,
        QuaneniaSoftware.Windows.Controls.SyntaxEditor.TextViewTextAreaLayoutEventArgs e)
    {
        var horizontalAmount = e.View.ScrollState.HorizontalAmount;
        if (Math.Abs(horizontalAmount - prevScrollStatePattern) < Tolerance || _ModifiedByRefresh || _Scrolling)
        {
            return;
        }

        _Scrolling = true;
        prevScrollStatePattern = horizontalAmount;
        var newScrollPos = new TextViewScrollState(Editor.ActiveView.ScrollState.VerticalAnchorTextPosition,
            horizontalAmount);
        Editor.ActiveView.Scroller.ScrollTo(newScrollPos);

        _Scrolling = false;
    }

    /// <summary>
    /// The page label is shown only for files whose extension contains ".pdf", ignoring case. It is
    /// not updated during OCR, when there are no pages, or when the text is unchanged.
    /// </summary>
    private void SetCurrentPage()
    {
        var visibility = Selmerel.Core.FilePath.GetExtension(FilePath)?.Contains(".pdf", StringComparison.InvariantCultureIgnoreCase) == true
            ? Visibility.Visible
            : Visibility.Collapsed;
        toolStripStatusLabelPageLabel.Visibility = toolStripStatusLabelPage.Visibility = visibility;

        if (visibility is Visibility.Collapsed || Lines == null || Lines.Length <= 0)
        {
            return;
        }

        var currentPage = GetCurrentPage();
        if (toolStripStatusLabelPage.Text.Equals(currentPage) || Report.Options.PdfOptions.ConvertingOCR || Report.Options.PdfOptions.Paginator.TotalPages == 0)
        {
            return;
        }

        toolStripStatusLabelPage.Text = currentPage;
    }

    private string GetCurrentPage()
    {
        var visibleLines = Editor.ActiveView.VisibleViewLines;
        var centerLinePosition = visibleLines[visibleLines.Count() / 2].EndPosition;
        var centerDisplayLine = centerLinePosition.Line;

        // A null report gives 0 through the null-coalescing operator, because the lifted addition
        // stays null.
        var numPages = Report?.GetPageBreakRanges(Lines)?.Count(pb => pb.End.Line < centerDisplayLine) + 1 ?? 0;

        var pdfOptions = Report?.Options.PdfOptions;

        var needsFilter = pdfOptions?.Paginator.FilterPageRangeErrorType
            is FilterErrorType.Filter or FilterErrorType.FilterAndExpandHeadersAndFooters;

        if (needsFilter && (numPages - 1) < pdfOptions.Paginator.FilteredPages.Count)
        {
            numPages = pdfOptions.Paginator.FilteredPages[numPages - 1];
        }

        return $"{numPages} / {pdfOptions?.Paginator.TotalPages}";
    }

    private void ActiveView_TextAreaLayout(object sender,
        QuaneniaSoftware.Windows.Controls.SyntaxEditor.TextViewTextAreaLayoutEventArgs e)
    {
        HandleVerticalScrollChange(e.View.ScrollState);
        HandleHorizontalScrollChange(e.View.ScrollState);
    }

    /// <summary>
    /// Skips only when both the pixel offset and the anchor line are unchanged. Otherwise spans and
    /// the page label are refreshed.
    /// </summary>
    private void HandleVerticalScrollChange(TextViewScrollState scrollState)
    {
        if (Math.Abs(scrollState.VerticalAmountOffset - prevVerticalScrollAmount) < Tolerance)
        {
            if (Math.Abs(scrollState.VerticalAnchorTextPosition.Line - prevVerticalScrollPositionLine) < Tolerance)
            {
                return;
            }
        }

        prevVerticalScrollAmount = scrollState.VerticalAmountOffset;
        prevVerticalScrollPositionLine = scrollState.VerticalAnchorTextPosition.Line;
        ReportViewer.RefreshSpans();
        SetCurrentPage();
    }

    /// <summary>
    /// Pushes the main editor's horizontal scroll to the pattern editor and redraws the
    /// multi-column guide. It is skipped during a region refresh or an ongoing sync.
    /// </summary>
    private void HandleHorizontalScrollChange(TextViewScrollState scrollState)
    {
        if (Math.Abs(scrollState.HorizontalAmount - prevHorizontalScrollState) < Tolerance ||
            _ModifiedByRefresh || _Scrolling)
        {
            return;
        }

        _Scrolling = true;
        prevHorizontalScrollState = scrollState.HorizontalAmount;
        patternControl.SetSCrollPosition(scrollState.HorizontalAmount);
        if (CurrentLayout != null)
        {
            ReportViewer.ShowMultiColumnGuide(CurrentLayout.RegionColumnStarts);
            ReportViewer.RefreshSpans();
        }

        _Scrolling = false;
    }

    /// <summary>
    /// The key is marked handled up front and released only in the final branch. In the read-only
    /// view, Space cycles fields. Ctrl with plus or minus zooms by 25 percent.
    /// </summary>
    private void Editor_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        e.Handled = true;
        if (e.Key == Key.Space && ReportViewer.IsEditorReadOnly && e.OriginalSource is EditorView)
        {
            HandleFieldNavigation();
        }
        else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && (e.Key == Key.Add || e.Key == Key.OemPlus))
        {
            // force consume key before it is sent to editor
            Dispatcher.Invoke(() => { ZoomInButton_Click(this, new EventArgs()); });
        }
        else if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && (e.Key == Key.Subtract || e.Key == Key.OemMinus))
        {
            // force consume key before it is sent to editor
            Dispatcher.Invoke(() => { ZoomOutButton_Click(this, new EventArgs()); });
        }
        else
        {
            e.Handled = false;
        }
    }

    /// <summary>
    /// Only a plain Space or Shift+Space moves between fields. Other modifier combinations consume
    /// the key with no action.
    /// </summary>
    private void HandleFieldNavigation()

    {
        if (Keyboard.Modifiers == ModifierKeys.None)
        {
            MoveToNextField();
            return;
        }

        if (Keyboard.Modifiers == ModifierKeys.Shift)
        {
            MoveToPreviousField();
        }
    }

    private void Editor_ViewSelectionChanged(object sender, EditorViewSelectionEventArgs e)
    {
        toolStripStatusLabelLine.Text = e.CaretPosition.DisplayLine.ToString();
        toolStripStatusLabelColumn.Text = e.CaretCharacterColumn.ToString();

        // Records the selected line count on the current region, so Report.CurrentLayout must be
        // set.
        Report.CurrentLayout.autoLayoutFields.NoOfSelectedLines = ReportViewer.SelectionLines;
    }

    private void Editor_GotFocus(object sender, RoutedEventArgs e)
    {
        SetCurrentSelection();
    }

    /// <summary>
    /// A single left click in the indicator margin toggles the positive or negative marker of the
    /// clicked line.
    /// </summary>
    private void Editor_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e is { ClickCount: 1, ChangedButton: MouseButton.Left })
        {
            var textViewHitTestResult = Editor.HitTest(e.GetPosition(Editor));
            if (textViewHitTestResult.Type == HitTestResultType.IndicatorMargin)
            {
                var lineRange = textViewHitTestResult.ViewLine.SnapshotRange;
                HandleRegionIndicatorOnRange(lineRange);
            }
        }
    }

    private void PatternControl_CurrentPatternLineChanged(object sender, CurrentPatternLineEventArgs e)
    {
        ReportWindow.CurrentPatternLine = (e.Current);
    }

    private void TopControlRegion_PatternMouseClicked(object sender, EventArgs e)
    {
        ReportWindow.CurrentSideControlViewType = SideControlViewType.Pattern;
    }

    private void TopControlRegion_PatternSideControlViewEvent(object sender, EventArgs e)
    {
        if (ReportWindow.CurrentSideControlViewType == SideControlViewType.Pattern)
        {
            ReportWindow.CurrentSideControlViewType = SideControlViewType.Pattern;
        }
    }

    /// <summary>
    /// Page header and footer regions get a unique "Header" or "Footer" name among the root's
    /// children. Other regions get a unique data name under the current layout. The line count
    /// comes from the selection, and the pattern starts empty.
    /// </summary>
    public override ReportLayout CreateRegion(RegionType regionType)
    {
        bool shouldBeNested = regionType is RegionType.PageHeader or RegionType.PageFooter;
        var region = shouldBeNested ?
            Report.ReportLayout.Meta.GetUniqueName(regionType == RegionType.PageHeader ? "Header" : "Footer") : 
            Report.CurrentLayout.Meta.GetUniqueName(Strings.Data);
        var layout = new ReportLayout()
        {
            Name = region,
            LineCount = ReportViewer.SelectionLines,
            RegionType = regionType,
            Pattern = new LinePattern()
        };

        return layout;
    }

    /// <summary>
    /// Null assignments are ignored, so the setter can never clear the layout. Non-null values go
    /// through SetCurrentLayout, which also refreshes the region panel.
    /// </summary>
    private ReportLayout CurrentLayout
    {
        get { return _CurrentLayout; }
        set
        {
            if (value != null)

            {
                SetCurrentLayout(value);
            }
        }
    }

    /// <summary>
    /// Every assignment is also mirrored into the report viewer.
    /// </summary>
    [Browsable(false)]
    private ReportLayoutField CurrentField
    {
        get { return _CurrentField; }
        set
        {
            _CurrentField = value;
            ReportViewer.CurrentField = value;
        }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ReportLine[] Lines => ReportViewer.Lines;

    private SyntaxEditor Editor => ReportViewer.Editor;

    public override IPatternControl PatternControl => patternControl;

    /// <summary>
    /// Fills the text-report toolbar in a fixed order: report commands, region commands,
    /// verification commands, then the customize command. The full set is snapshotted as the
    /// default that saved layouts are filtered from.
    /// </summary>
    private void BuildToolBar()
    {
        WPFToolbar tb = _toolBarTextReport;
        var toolbarBuilder = new ReportMiningToolbarBuilder(null);
        toolbarBuilder.buildReportToolbar(tb.CommandLinks, this);
        RegionLinks = toolbarBuilder.GetRegionCommands(this);
        tb.CommandLinks.AddRange(RegionLinks);

        toolbarBuilder.BuildFieldVerificationCommands(tb.CommandLinks, this);
        
        toolbarBuilder.BuildToolbarCustomizeCommand(tb.CommandLinks, this);
        
        tb.DefaultCommandLinks.AddRange(tb.CommandLinks.ToArray());
    }

    /// <summary>
    /// Runs on the UI thread, using a typed delegate for Dispatcher.Invoke. Indicators are cleared
    /// when switching away from a region that has a parent. The viewer and AGL follow the new
    /// layout, and refresh redraws the region panel.
    /// </summary>
    private void SetCurrentLayout(ReportLayout value, bool refresh = true)
    {
        if (!Dispatcher.CheckAccess())
        {
            var d = new SetCurrentLayoutDelegate(SetCurrentLayout);
            Dispatcher.Invoke(d, value, refresh);
            return;
        }

        if (_CurrentLayout != value)
        {
            var prevLayout = _CurrentLayout;
            if (prevLayout is { Parent: not null })
            {
                ClearIndicators();
            }
        }

        _CurrentLayout = value;
        ReportViewer.CurrentLayout = CurrentLayout;
        AGLInstance.SetAGLCurrentLayout(CurrentLayout);
        if (refresh)
        {
            ShowCurrentRegion();
        }
    }

    /// <summary>
    /// Attaches this viewer to a new document on the UI thread. Removing observers of this type
    /// first leaves only this instance registered. The selection handler is subscribed once, and
    /// the root is then broadcast as current.
    /// </summary>
    protected override void SetReport(UdDocument value)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(() => { SetReport(value); });
            return;
        }

        base.SetReport(value);
        ReportViewer.Report = value;
        patternControl.LineLength = ReportViewer.MaxLineLength;

        _Report.CurrentItemSelectionChanged -= Report_CurrentItemSelectionChanged;
        _Report.CurrentItemSelectionChanged += Report_CurrentItemSelectionChanged;

        _Report.RemoveObserverType(typeof(ReportLayoutViewerWPF));
        _Report.AddObserver(this);

        _Report.SetCurrentLayoutAndBroadcast(Report.ReportLayout);
        AGLInstance.SetReportLayout(this);
    }

    private void Report_CurrentItemSelectionChanged(object sender, UdLayoutRefreshEventArgs e)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.Invoke(() => { Report_CurrentItemSelectionChanged(sender, e); });
            return;
        }

        HandleLayoutChange(e);
        HandleFieldChange(e);
    }

    /// <summary>
    /// Ignores null and unchanged layouts. A layout-only selection outside a refresh goes through
    /// the CurrentLayout setter and redraws. When a field is also selected, or during a refresh,
    /// only the backing field changes.
    /// </summary>
    private void HandleLayoutChange(UdLayoutRefreshEventArgs e)
    {
        if (e.Layout == null || e.Layout == CurrentLayout)
        {
            return;
        }

        if (e.Field == null && !_ModifiedByRefresh)
        {
            CurrentLayout = e.Layout;
            return;
        }

        _CurrentLayout = e.Layout;
    }

    /// <summary>
    /// Selecting the current layout without a field clears CurrentField. In verification mode, a
    /// change to a different field resets navigation and jumps to that field's first error
    /// occurrence.
    /// </summary>
    private void HandleFieldChange(UdLayoutRefreshEventArgs e)
    {
        if (e.Layout != null && e.Layout == CurrentLayout && e.Field == null)
        {
            if (!_ModifiedByRefresh)
            {
                CurrentLayout = e.Layout;
            }

            CurrentField = null;
        }

        // Computed before CurrentField is updated below, so it compares against the previous
        // field.
        var fieldChanged = Report.IsVerificationMode && e.Field != CurrentField;
        if (e.Field != null)
        {
            CurrentField = e.Field;
        }

        if (fieldChanged)
        {
            ShiftFieldReset();
            MoveToNextInstance();
        }
    }

    private void ShiftFieldReset()
    {
        VisitedVerifiedFields.Clear();
        VisitedFieldRanges.Clear();
        HideFieldVerificationErrorOnToolStrip();
        ReportViewer.RemoveCurrentVerificationSpan();
    }

    /// <summary>
    /// Applies colors and the current zoom, loads the sample file and updates the status bar. When
    /// the file name differs from the one shown before, the saved vertical scroll position is
    /// reset. Errors are shown instead of thrown.
    /// </summary>
    protected override void LoadFile()
    {
        try
        {
            FlowColors.Instance.FlowColorsTextReport.SetColors();
            SetFont(ZoomPercentageDropdown.Text);
            ReportViewer.FilePath = Report.Options.SampleFilePath.UncPath;
            SetCurrentPage();

            var oldTabText = toolStripStatusLabelFileName.Text;
            toolStripStatusLabelFileName.Text =
                Selmerel.Core.FilePath.GetFileName(Report.Options.SampleFilePath.UncPath);
            toolStripStatusLabelFileName.ToolTip = Report.Options.SampleFilePath.UncPath;
            SetPatternLengthAndText();
            if (!oldTabText.Equals(Selmerel.Core.FilePath.GetFileName(Report.Options.SampleFilePath.UncPath)))
            {
                DefaultManager.SetDefault(VerticalScrollPos, "0");
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(this, ex);
        }
    }

    private void SetPatternLengthAndText()
    {
        patternControl.LineLength = ReportViewer.MaxLineLength;
        patternControl.SetPatternText();
    }

    /// <summary>
    /// Shifts the current region's markers by the given number of characters. TransferException is
    /// shown as a validation message, and other exceptions propagate.
    /// </summary>
    internal void MoveMarkers(int chars)
    {
        try
        {
            if (CurrentLayout == null)
            {
                return;
            }

            Report.MoveRegionMarkers(CurrentLayout, chars);
        }
        catch (TransferException ex)
        {
            InfoBoxWPF.ShowValidation(this, ex.Message);
        }
    }

    internal void MoveFieldMarkers(int chars)
    {
        if (CurrentField == null)
        {
            return;
        }

        try
        {
            Report.MoveFieldMarkers(CurrentField, chars);
        }
        catch (TransferException ex)
        {
            InfoBoxWPF.ShowValidation(this, ex.Message);
        }
    }

    public bool IsPatternVisible => panelTop.IsVisible;

    public override ReportLayoutField CreateField()
    {
        if (CurrentLayout == null)
        {
            return null;
        }

        var fRange = new LayoutRange(0, 0, CurrentLayout.LineCount - 1, -1)
        {
            Layout = Report.ReportLayout
        };

        var field = new ReportLayoutField
        {
            Length = ReportViewer.SelectionWidthInCharacters,
            LineCount = ReportViewer.SelectionLines,
            Name = $"FIELD_{CurrentLayout.Fields.Count + 1}",
            StartColumn = CurrentLayout.IsInMultiColumnRegion ?
                ReportViewer.SelectionStartCharacter - CurrentLayout.GetColumnOffset(ReportViewer.SelectionStartCharacter)
                : ReportViewer.SelectionStartCharacter
        };
        // Overrides the initializer's length with the selection's character width.
        field.Length = ReportViewer.SelectionEndCharacter - ReportViewer.SelectionStartCharacter;

        field.StartLine = Math.Max(ReportViewer.SelectionStartLine - ReportViewer.RangeForLayoutAtSelection.Start.Line, 0);

        var ranges = Report.CurrentLayout.GetFieldRanges(new Selmerel.DataProvider.ReportFile.ReportArrayReader(ReportViewer.Lines), fRange);
        Report.CurrentLayout.ComputeRangeEnd(new Selmerel.DataProvider.ReportFile.ReportArrayReader(ReportViewer.Lines), Report, fRange, ranges);

        field.LineCount = Math.Max(1,
            Math.Min(field.LineCount, ReportViewer.RangeForLayoutAtSelection.End.Line - ReportViewer.RangeForLayoutAtSelection.Start.Line - field.StartLine + 1));

        // The data type is guessed from the field's values. Unsupported or unknown types fall back
        // to String.
        FileLayoutBuilder.GuessFieldDataType(field,
            Report.GetValues(ReportViewer.Lines, field.GetRange(), false));
        
        //for unsupported types dropdown
        if (!ReportLayoutField.IsDataTypeSupported(field.DataType) ||
            (field.IsDataTypeUnknown))
        {
            field.DataType = DataType.String;
        }

        return field;
    }

    /// <summary>
    /// Builds a field for one line of a multi-line selection. It returns null when that line lies
    /// before the region, is blank once whitespace is removed, lies past the range end, or yields a
    /// reversed column range. The name is made unique, and a matching preserved name slot is
    /// consumed.
    /// </summary>
    public override ReportLayoutField AGLCreateField(int index, int startEntitySkipLines)
    {
        if (CurrentLayout == null)
        {
            return null;
        }

        var fRange = new LayoutRange(0, 0, CurrentLayout.LineCount - 1, -1)
        {
            Layout = Report.ReportLayout
        };

        int? layoutStartLine = Report.GetLayoutRanges(CurrentLayout, ReportViewer.Lines).FirstOrDefault()?.Start.Line;

        // When the region has no range, layoutStartLine is null and the lifted comparison is
        // false, so there is no early return.
        if (ReportViewer.SelectionStartLine + index < layoutStartLine)
        {
            return null;
        }

        var onlyString = ReportViewer.SelectedText.Split('\n')[index];
        onlyString = Regex.Replace(onlyString, @"\s+", string.Empty);
        if (ReportViewer.RangeForLayoutAtSelection == null || onlyString.Length == 0 ||
            ReportViewer.RangeForLayoutAtSelection.End.Line < ReportViewer.SelectionStartLine + index)
        {
            return null;
        }

        var field = new ReportLayoutField
        {
            Length = onlyString.Length,
            LineCount = 1,
            Name = $"FIELD_{CurrentLayout.Fields.Count + 1}",
            StartColumn = CurrentLayout.IsInMultiColumnRegion ? ReportViewer.SelectionStartCharacter - CurrentLayout.GetColumnOffset(ReportViewer.SelectionStartCharacter) 
                : ReportViewer.SelectionStartCharacter
        };
        // As in CreateField, the selection width replaces the stripped text length set above.
        field.Length = ReportViewer.SelectionEndCharacter - ReportViewer.SelectionStartCharacter;

        if (Convert.ToInt32(ReportViewer.SelectionStartLine) >= Convert.ToInt32(ReportViewer.RangeForLayoutAtSelection.Start.Line))
        {
            startEntitySkipLines = 0;
        }

        // The line offset within the region plus the selected line index, minus skipped lines. A
        // selection starting 3 lines into the range gives 4 for index 1 with no skipped lines.
        field.StartLine = index - startEntitySkipLines + Math.Max(ReportViewer.SelectionStartLine - ReportViewer.RangeForLayoutAtSelection.Start.Line, 0);

        var ranges = Report.CurrentLayout.GetFieldRanges(new Selmerel.DataProvider.ReportFile.ReportArrayReader(ReportViewer.Lines), fRange);
        Report.CurrentLayout.ComputeRangeEnd(new Selmerel.DataProvider.ReportFile.ReportArrayReader(ReportViewer.Lines), Report, fRange, ranges);
        // Clamped to at least one line and to the extent of fRange as left by ComputeRangeEnd.
        field.LineCount = Math.Max(1, Math.Min(field.LineCount, fRange.End.Line - fRange.Start.Line + 1));

        FieldRange fieldRange = field.GetRange();
        if (fieldRange.Start.Column > fieldRange.End.Column)
        {
            return null;
        }

        FileLayoutBuilder.GuessFieldDataType(field,
            Report.GetValues(ReportViewer.Lines, field.GetRange(), false));

        //for unsupported types dropdown
        if (!ReportLayoutField.IsDataTypeSupported(field.DataType))
        {
            field.DataType = DataType.String;
        }

        // PreservedFieldNameIndexes and PreservedFieldNames are parallel lists, so the same
        // position is removed from both.
        if (CurrentLayout.autoLayoutFields.IsAutoGenerated && CurrentLayout.autoLayoutFields.PreservedFieldNameIndexes.Contains(field.StartColumn))
        {
            int index2 = CurrentLayout.autoLayoutFields.PreservedFieldNameIndexes.IndexOf(field.StartColumn);
            CurrentLayout.autoLayoutFields.PreservedFieldNameIndexes.RemoveAt(index2);
            CurrentLayout.autoLayoutFields.PreservedFieldNames.RemoveAt(index2);
        }

        field.Name = Report.GetUniqueFieldName(CurrentLayout, field, fieldRange, Lines) ?? field.Name;
        return field;
    }

    /// <summary>
    /// Spans are not refreshed while the viewer is still reading the file.
    /// </summary>
    public override void RefreshViewer()
    {
        if (!ReportViewer.ReadingFile)
        {
            ReportViewer.RefreshSpans();
        }
    }

    /// <summary>
    /// Shows the pattern panel only for a non-root region and binds the pattern editor to the
    /// report and region. _ModifiedByRefresh is set during the refresh so scroll and selection
    /// handlers stay passive.
    /// </summary>
    private void ShowCurrentRegion()
    {
        if (!panelTop.Dispatcher.CheckAccess())
        {
            panelTop.Dispatcher.Invoke(ShowCurrentRegion);
            return;
        }

        _ModifiedByRefresh = true;

        try
        {
            var visibility =
                CurrentLayout != null && Report != null
                                      && CurrentLayout != Report.ReportLayout
                    ? Visibility.Visible
                    : Visibility.Collapsed;

            panelTop.Visibility = visibility;

            if (Report == null || CurrentLayout == null)
            {
                return;
            }
            // Uses IsVisible rather than the Visibility just set, so a panel inside a hidden or
            // unloaded control takes this branch.
            if (!panelTop.IsVisible)
            {
                if (CurrentLayout != null)
                {
                    ReportViewer.RefreshSpans();
                    ReportViewer.ShowMultiColumnGuide(CurrentLayout.RegionColumnStarts);
                }

                return;
            }

            if (!_ShowingRegionInTopControl)
            {
                panelTop.Children.Clear();
            }

            if (!panelTop.Children.Contains(patternControl.PatternLinesEditor))
            {
                panelTop.Children.Add(patternControl.PatternLinesEditor);
            }

            // A line length of 0 leaves the pattern editor's previous length in place.
            if (ReportViewer.MaxLineLength != 0)
            {
                patternControl.LineLength = ReportViewer.MaxLineLength;
            }

            patternControl.Report = Report;
            patternControl.CurrentLayout = CurrentLayout;

            ReportViewer.RefreshSpans();
            _ShowingRegionInTopControl = true;
        }
        finally
        {
            _ModifiedByRefresh = false;
        }
    }

    /// <summary>
    /// Only layouts with EndType 0 are accepted. Fields are always created on CurrentLayout, not on
    /// the argument.
    /// </summary>
    public override void AutoCreateFields(ReportLayout reportMiningLayout)
    {
        try
        {
            if (reportMiningLayout.EndType != 0)
            {
                InfoBoxWPF.ShowMessage(this, "Auto create is supported only for layouts with fixed line count.");
                return;
            }

            Report.AutoCreateFields(ReportViewer.Lines, CurrentLayout);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(this, ex);
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        _toolBarTextReport.Text = Selmerel.Localization.Localizable.Controls.ReportLayoutViewer_toolBarTextReport_Text;
        toolStripStatusLabelLineLabel.Text = Selmerel.Localization.Localizable.Controls.ReportLayoutViewer_toolStripStatusLabelLineLabel_Text;
        toolStripStatusLabelColumnLabel.Text = Selmerel.Localization.Localizable.Controls.ReportLayoutViewer_toolStripStatusLabelColumnLabel_Text;
        toolStripStatusLabelPageLabel.Text = Selmerel.Localization.Localizable.Controls.ReportLayoutViewer_toolStripStatusLabelPageLabel_Text;
    }

    public override void AutoDetermineFieldNames(ReportLayout reportMiningLayout)
    {
        try
        {
            if (CurrentLayout == null)
            {
                return;
            }

            if (CurrentLayout.autoLayoutFields.IsAutoGenerated)
            {
                if (reportMiningLayout.EndType == 0)
                {
                    Report.AutoDetermineFieldNames(ReportViewer.Lines, CurrentLayout);
                }
            }
            else
            {
                Report.AutoDetermineFieldNames(ReportViewer.Lines, CurrentLayout);
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(this, ex);
        }
    }

    internal void AutoDetermineFieldSize()
    {
        if (CurrentLayout == null || CurrentField == null || Lines == null)
        {
            return;
        }

        try
        {
            Report.AutoDetermineFieldLength(Lines, CurrentLayout,
                CurrentField);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(this, ex);
        }
    }

    /// <summary>
    /// Observer callback from the document. Every transaction must be a UdDocumentTransaction,
    /// otherwise the cast throws. IsObserving reads false during handling.
    /// </summary>
    public void DocumentModified(DocumentTransactionBase transaction)
    {
        try
        {
            IsObserving = false;
            var rdt = (UdDocumentTransaction)transaction;
            RefreshItems(rdt);
        }
        finally
        {
            IsObserving = true;
        }
    }

    /// <summary>
    /// Opens the search pane, adding it on first use. Replace is offered only when the editor is
    /// editable, and the pane shares the editor's search options.
    /// </summary>
    public void Find()
    {
        void AddDefaultSearchOverlayPane()
        {
            if (GetSearchOverlayPane() == null)
            {
                Editor.ActiveView.OverlayPanes.AddSearch();
            }
        }

        AddDefaultSearchOverlayPane();
        var searchPane = GetSearchOverlayPane();
        if (searchPane == null)
        {
            return;
        }

        if (ReportViewer.IsEditorReadOnly)
        {
            searchPane.IsReplaceVisible = searchPane.CanToggleReplace = false;
        }
        else
        {
            searchPane.IsReplaceVisible = searchPane.CanToggleReplace = true;
        }

        searchPane.SearchOptions = Editor.ActiveView.SyntaxEditor.SearchOptions;
        searchPane.Activate();
    }

    private SearchOverlayPane GetSearchOverlayPane()
    {
        return (SearchOverlayPane)Editor.ActiveView.OverlayPanes["Search"];
    }

    internal void ChangeFieldLength(int count)
    {
        Report.ChangeFieldLength(count);
    }

    /// <summary>
    /// Refreshes the view according to the action type. Field edits in verification mode re-mark
    /// the field and jump to its next error. Every action other than a field edit or the
    /// auto-adjust transaction ends verification mode. The toolbar is always redrawn.
    /// </summary>
    private void RefreshItems(UdDocumentTransaction rdt)
    {
        if (CurrentLayout == null)
        {
            return;
        }

        // May be null for transactions that do not concern a field.
        ReportLayoutField beforeField = rdt.Current.Field;
        switch (rdt.ActionType)
        {
            case UdActionType.View:
                ReportViewer.RefreshSpans();
                break;
            case UdActionType.EditField:
                CurrentField = beforeField;
                if (Report.IsVerificationMode)
                {
                    CurrentField?.HeuristicSymbolsList.Clear();
                    ReportViewer.RemoveCurrentVerificationSpan();
                    VisitedFieldRanges.Clear();
                    VisitedVerifiedFields.Clear();
                    MarkCurrentFieldError(rdt.Before.Field);
                    MoveToNextInstance();
                }

                break;
            case UdActionType.DeleteField:
                ReportViewer.RefreshSpans();
                VisitedVerifiedFields.Remove(beforeField);
                break;
            case UdActionType.EditRegion:
                ReportViewer.RefreshSpans();
                VisitedVerifiedFields.Clear();
                break;
            case UdActionType.ChangeParent:
            case UdActionType.ChangeOrder:
                patternControl.Report = Report;
                patternControl.CurrentLayout = CurrentLayout;
                ReportViewer.RefreshSpans();
                break;
            case UdActionType.ChangeVisibility:
                patternControl.Report = Report;
                patternControl.CurrentLayout = CurrentLayout;
                ReportViewer.RefreshSpans();
                ReportViewer.ShowMultiColumnGuide(CurrentLayout.RegionColumnStarts);
                break;
            case UdActionType.ChangeColFieldDelimiterLine:
                patternControl.Report = Report;
                patternControl.CurrentLayout = CurrentLayout;
                ReportViewer.RefreshSpans();
                ReportViewer.ShowPositionSpanIndicator();
                break;
            case UdActionType.Load:
                SetCurrentPage();
                ReportViewer.RefreshSpans();
                FilePath = Report.Options.SampleFilePath.UncPath;
                break;
            case UdActionType.ChangeLayout:
                patternControl.Report = Report;
                patternControl.CurrentLayout = CurrentLayout;
                // Resets the horizontal scroll to 0 and keeps the vertical anchor line.
                TextViewScrollState newScrollPos =
                    new TextViewScrollState(Editor.ActiveView.ScrollState.VerticalAnchorTextPosition, 0);
                Editor.ActiveView.Scroller.ScrollTo(newScrollPos);
                ReportViewer.RefreshSpans();
                break;
            case UdActionType.PdfConversion:
                TextViewScrollState newScrollState =
                    new TextViewScrollState(Editor.ActiveView.ScrollState.VerticalAnchorTextPosition, 0);
                Editor.ActiveView.Scroller.ScrollTo(newScrollState);
                break;
        }

        if (rdt.ActionType != UdActionType.EditField &&
            rdt.BuildText() != Strings.AutoAdjustField)
        {
            DisableFieldVerificationMode();
        }

        RedrawActiveToolbar();
    }

    /// <summary>
    /// Leaves verification mode unless the header layout is current and has fields. Error marks are
    /// computed while still in the mode, before the state is cleared.
    /// </summary>
    public void DisableFieldVerificationMode()
    {
        if (!Report.IsVerificationMode || (Report.HeaderLayout == Report.CurrentLayout && Report.CurrentLayout.Fields.Count > 0))
        {
            return;
        }
        MarkErrorFieldsInTree();
        CleanVerificationFields();
        Report.IsVerificationMode = false;
        CheckFieldVerificationButton();
    }

    /// <summary>
    /// Needs a sample file path, a non-root current region and at least one field. The header
    /// layout always qualifies. Other regions also need loaded lines and a non-empty pattern.
    /// </summary>
    public  bool CheckForEnableFieldVerification()
    {
        if (Report.CurrentLayout == null)
        {
            return false;
        }

        if (!string.IsNullOrWhiteSpace(Report.SampleFilePath.ToString()) &&
            Report.CurrentLayout.Fields.Count > 0 && Report.ReportLayout != Report.CurrentLayout)
        {
            if (Report.HeaderLayout == Report.CurrentLayout)
            {
                return true;
            }
            
            return Lines != null && !Report.CurrentLayout.IsPatternEmpty;
        }

        return false;
    }

    #region Menu event handlers

    private void ZoomOutButton_Click(object sender, EventArgs e)
    {
        Zoom(-25);
    }

    private void ZoomInButton_Click(object sender, EventArgs e)
    {
        Zoom(25);
    }

    /// <summary>
    /// Strips the trailing "%" and adds the step, so "100%" becomes "125%". Non-numeric text throws
    /// in Int32.Parse.
    /// </summary>
    private void Zoom(int zoomAmount)
    {
        var previousZoomPercantage = Int32.Parse(ZoomPercentageDropdown.Text.RemoveLastChar());
        previousZoomPercantage += zoomAmount;
        SetFont(previousZoomPercantage.ToString() + "%");
    }

    private void ZoomPercentageDropdown_DropDownItemClicked(object sender, EventArgs e)
    {
        var item = ZoomPercentageDropdown.SelectedItem as ComboBoxItem;
        if (item is null)
        {
            return;
        }

        SetFont(item.Content.ToString());
    }

    /// <summary>
    /// Converts text such as "75%" to 0.75, with empty text meaning 1. Values outside 0.5 to 1.5
    /// are rejected before anything changes, including the dropdown text. A positive font size in
    /// the report options overrides the zoom factor.
    /// </summary>
    private void SetFont(string zoomPercentage)
    {
        var zoomPercentageDecimal =
            String.IsNullOrWhiteSpace(zoomPercentage) ? 1f : float.Parse(zoomPercentage.RemoveLastChar()) / 100f;
        if (zoomPercentageDecimal < .5 || zoomPercentageDecimal > 1.5) {
            return; // prevent zooming out that much from SyntaxEditor.SetMarkUp where font is garbled
        }
        
        ZoomPercentageDropdown.Text = zoomPercentage;

        Editor.FontSize = Report.Options.FontSize > 0
                ? Report.Options.FontSize
                : (FlowColors.Instance.FlowColorsTextReport.FontSize * zoomPercentageDecimal);
        Editor.FontFamily = new FontFamily(Report.Options.FontName ?? FlowColors.Instance.FlowColorsTextReport.FontName);

        //resize scale dropdown max indicator margin size
        patternControl.IndicatorMarginSize = (int)Editor.ActiveView.TextAreaViewportBounds.X - 3;

        //resize scale pattern editor font size
        Editor.LineNumberMarginFontSize = Editor.FontSize;
        Editor.LineNumberMarginFontFamily = Editor.FontFamily;

        patternControl.SetFont(Editor.FontFamily, Editor.FontSize);
        ReportViewer.RefreshSpans();

    }

    #endregion

    /// <summary>
    /// The edit-mode defaults are snapshotted before the customize command is added, so resets
    /// leave that command out.
    /// </summary>
    private void BuildEditModeToolBar()
    {
        WPFToolbar toolBar = this._toolBarEditMode;
        var toolbarBuilder = new ReportMiningToolbarBuilder(null);
        toolbarBuilder.BuildEditorToolbar(toolBar.CommandLinks, this);
        toolBar.DefaultCommandLinks.AddRange(toolBar.CommandLinks.ToArray());
        toolbarBuilder.BuildToolbarCustomizeCommand(toolBar.CommandLinks, this);
    }

    /// <summary>
    /// Find is re-run only if a search pane exists, so the pane updates its replace option for edit
    /// mode.
    /// </summary>
    internal void EnableEditMode()
    {
        ReportViewer.EnableEditMode();
        SwapToolBars(enableEditMode: true);
        if (GetSearchOverlayPane() != null)
        {
            Find();
        }

        ReportWindow.CurrentSideControlViewType = SideControlViewType.ReportOptions;
        ReportWindow.ReportMiningBrowser.Report = Report;
    }

    /// <summary>
    /// Toolbars and side panel change only if the viewer actually left edit mode. Its result is
    /// returned.
    /// </summary>
    internal bool DisableEditMode()
    {
        var editModeIsDisabled = ReportViewer.DisableEditMode();

        if (editModeIsDisabled)
        {
            SwapToolBars(enableEditMode: false);
            if (GetSearchOverlayPane() != null)
            {
                Find();
            }

            ReportWindow.CurrentSideControlViewType = SideControlViewType.ReportOptions;
            ReportWindow.ReportMiningBrowser.Report = Report;
        }

        return editModeIsDisabled;
    }

    private void SwapToolBars(bool enableEditMode)
    {
        if (enableEditMode)
        {
            this._toolBarTextReport.Visibility = Visibility.Collapsed;
            this._toolBarEditMode.Visibility = Visibility.Visible;
        }
        else
        {
            this._toolBarEditMode.Visibility = Visibility.Collapsed;
            this._toolBarTextReport.Visibility = Visibility.Visible;
        }

        RedrawActiveToolbar();
    }

    /// <summary>
    /// Copy works in read-only mode too. Cut, paste and delete need an editable editor.
    /// </summary>
    public bool CanCopy => ReportViewer.IsAnyTextSelected();

    public void Copy()
    {
        ReportViewer.CopyToClipboard();
    }

    public bool CanCut => !ReportViewer.IsEditorReadOnly && ReportViewer.IsAnyTextSelected();

    public void Cut()
    {
        ReportViewer.CutToClipboard();
    }

    public bool CanPaste => !ReportViewer.IsEditorReadOnly;

    public void Paste()
    {
        ReportViewer.PasteFromClipboard();
    }

    public bool CanDelete => !ReportViewer.IsEditorReadOnly && ReportViewer.IsAnyTextSelected();

    public void Delete()
    {
        ReportViewer.DeleteSelectedText();
    }

    public void SelectAll()
    {
        ReportViewer.SelectAll();
    }

    public void PrintPreview()
    {
        try
        {
            Editor.PrintSettings.CreateFixedDocument(Editor);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(this, ex);
        }
    }

    public void PageSetup()
    {
    }

    /// <summary>
    /// Shows the print dialog first when asked, then builds the fixed document from the editor's
    /// print settings. Errors are shown.
    /// </summary>
    public void Print(bool showDialog)
    {
        try
        {
            if (showDialog)
            {
                Editor.ShowPrintDialog();
            }

            Editor.PrintSettings.CreateFixedDocument(Editor);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(this, ex);
        }
    }

    /// <summary>
    /// In read-only mode, undo and redo act on layout edits through the document's undo manager. In
    /// edit mode they act on the editor's text.
    /// </summary>
    public bool CanUndo
    {
        get
        {
            if (ReportViewer.IsEditorReadOnly)
            {
                return Report.UndoManager.CanUndo;
            }

            return ReportViewer.CanUndo;
        }
    }

    public bool CanRedo
    {
        get
        {
            if (ReportViewer.IsEditorReadOnly)
            {
                return Report.UndoManager.CanRedo;
            }

            return ReportViewer.CanRedo;
        }
    }

    public void Undo(int commandCount = 1)
    {
        if (ReportViewer.IsEditorReadOnly)
        {
            Report.UndoManager.Undo(commandCount);
        }
        else
        {
            ReportViewer.Undo(commandCount);
        }
    }

    public void Redo(int commandCount = 1)
    {
        if (ReportViewer.IsEditorReadOnly)
        {
            Report.UndoManager.Redo(commandCount);
        }
        else
        {
            ReportViewer.Redo(commandCount);
        }
    }

    /// <summary>
    /// Typed delegates, because Dispatcher.Invoke with arguments takes a Delegate and a method
    /// group has no delegate type of its own.
    /// </summary>
    private delegate void CallingNotifyObserverForAutoLayoutCreatDelegate(ReportLayout before, string actionMessage,
        bool broadCast);

    private delegate void SetCurrentLayoutDelegate(ReportLayout value, bool refresh = true);

    internal void RevertToOriginal()
    {
        ReportViewer.RevertToOriginalText();
    }

    internal void SaveEditedFile()
    {
        ReportViewer.SaveEditedFile();
    }

    /// <summary>
    /// Toggles a line's marker. A positive line becomes negative, a negative line is cleared, an
    /// unmarked line that the current pattern matches becomes negative, and any other unmarked line
    /// becomes positive. Blank lines are ignored unless they match. The pattern is then rebuilt
    /// from the markers.
    /// </summary>
    private void HandleRegionIndicatorOnRange(TextSnapshotRange range)
    {
        int lineIndex = range.StartLine.Index;
        if (string.IsNullOrWhiteSpace(range.Text) && !IsPatternMatchingLine(lineIndex))
        {
            return;
        }

        PositiveRegionSpanIndicator positiveTag = GetPositiveTagIndicatorInRange(range);
        NegativeRegionSpanIndicator negativeTag = GetNegativeTagIndicatorInRange(range);

        if (positiveTag != null)
        {
            negativeTag = new NegativeRegionSpanIndicator(lineIndex);
            RemovePositiveRegion(positiveTag);
            AddNegativeRegion(range, negativeTag);
        }
        else if (negativeTag != null)
        {
            RemoveNegativeRegion(negativeTag);
        }
        else if (IsPatternMatchingLine(lineIndex))
        {
            negativeTag = new NegativeRegionSpanIndicator(lineIndex);
            AddNegativeRegion(range, negativeTag);
        }
        else
        {
            positiveTag = new PositiveRegionSpanIndicator(lineIndex);
            AddPositiveRegion(range, positiveTag);
        }
        HandleLineSelectionChanged();
        Editor.Focus();
    }

    /// <summary>
    /// Stores the current toolbar command names as a JSON list under the shared user-context key.
    /// Failures are shown, not thrown.
    /// </summary>
    private void SaveDefaultToolbarLayout()
    {
        try
        {
            var linkNames = _toolBarTextReport.CommandLinks.Select(link => link.CommandCore.Name).ToList();
            var layout = JsonConvert.SerializeObject(linkNames);
            JaldaLinContext.Client.UserContext.DepositDefault(DefaultBarManagerLayoutKey, layout);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(this, ex);
        }
    }

    /// <summary>
    /// Does nothing when no layout is stored or it equals the current one. Unreadable JSON is
    /// overwritten with the current layout. Any other failure shows an error and restores the
    /// defaults.
    /// </summary>
    private void LoadDefaultToolbarLayout()
    {
        try
        {
            var layout = JaldaLinContext.Client.UserContext.Retrieve(DefaultBarManagerLayoutKey);
            if (string.IsNullOrWhiteSpace(layout))
            {
                return;
            }

            var commandNames = JsonConvert.DeserializeObject<List<string>>(layout);
            if (IsToolbarLayoutSame(commandNames))
            {
                return;
            }

            UpdateToolbarLayout(commandNames);
        }
        catch (JsonReaderException)
        {
            SaveDefaultToolbarLayout();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(this, ex);
            ResetActiveToolbar();
        }
    }

    private bool IsToolbarLayoutSame(IEnumerable<string> commandNames)
    {
        var currentCommandNames = _toolBarTextReport.CommandLinks.Select(
            link => link.CommandCore.Name).ToList();
        return commandNames.SequenceEqual(currentCommandNames);
    }

    /// <summary>
    /// Keeps the order of the default links, not the saved order, and ignores unknown names. Saved
    /// ["B","A"] with defaults A, B, C gives A, B.
    /// </summary>
    private void UpdateToolbarLayout(IEnumerable<string> commandNames)
    {
        var filteredLinks = _toolBarTextReport.DefaultCommandLinks
            .Where(link => commandNames.Contains(link.CommandCore.Name))
            .ToArray();
        _toolBarTextReport.CommandLinks.Clear();
        _toolBarTextReport.CommandLinks.AddRange(filteredLinks);
    }

    private void AddPositiveRegion(TextSnapshotRange range, PositiveRegionSpanIndicator positiveTag)
    {
        Editor.Document.IndicatorManager.Add<PositiveRegionSpanIndicatorTagger, PositiveRegionSpanIndicator>(
            range, positiveTag
        );
    }

    private void AddNegativeRegion(TextSnapshotRange range, NegativeRegionSpanIndicator negativeTag)
    {
        Editor.Document.IndicatorManager.Add<NegativeRegionSpanIndicatorTagger, NegativeRegionSpanIndicator>(
            range, negativeTag
        );
    }

    private void RemoveNegativeRegion(NegativeRegionSpanIndicator negativeTag)
    {
        Editor.Document.IndicatorManager.Remove<NegativeRegionSpanIndicatorTagger, NegativeRegionSpanIndicator>(
            negativeTag
        );
    }

    private void RemovePositiveRegion(PositiveRegionSpanIndicator positiveTag)
    {
        Editor.Document.IndicatorManager.Remove<PositiveRegionSpanIndicatorTagger, PositiveRegionSpanIndicator>(
            positiveTag
        );
    }

    /// <summary>
    /// An indicator counts only if it starts on the range's first line.
    /// </summary>
    private NegativeRegionSpanIndicator GetNegativeTagIndicatorInRange(TextSnapshotRange range)

    {
        return Editor.Document.IndicatorManager
                   .GetInstances<NegativeRegionSpanIndicatorTagger, NegativeRegionSpanIndicator>(range)
                   .FirstOrDefault(t => t.Tag.StartLine == range.StartLine.Index)
               ?.Tag;
    }

    private PositiveRegionSpanIndicator GetPositiveTagIndicatorInRange(TextSnapshotRange range)
    {
        return Editor.Document.IndicatorManager
                   .GetInstances<PositiveRegionSpanIndicatorTagger, PositiveRegionSpanIndicator>(range)
                   .FirstOrDefault(t => t.Tag.StartLine == range.StartLine.Index)
               ?.Tag;
    }

    /// <summary>
    /// Runs the current region's pattern over a one-line array. Any resulting range means the line
    /// matches. index must lie within Lines.
    /// </summary>
    private bool IsPatternMatchingLine(int index)
    {
        if (CurrentLayout == null || Lines == null)
        {
            return false;
        }

        return Report.GetLayoutRanges(
            CurrentLayout, new[] { Lines[index] }
        ).ToArray().Length != 0;
    }

    /// <summary>
    /// Rebuilds the region pattern once at least two markers exist. At exactly two, with no region
    /// below the root selected, a data region is added first. The pattern is applied without the
    /// default third option, and the region is broadcast.
    /// </summary>
    private void HandleLineSelectionChanged()
    {
        var positiveLines = Editor.Document.IndicatorManager
            .GetInstances<PositiveRegionSpanIndicatorTagger, PositiveRegionSpanIndicator>().ToList();
        var negativeLines = Editor.Document.IndicatorManager
            .GetInstances<NegativeRegionSpanIndicatorTagger, NegativeRegionSpanIndicator>().ToList();
        if (positiveLines.Count() + negativeLines.Count < 2)
        {
            return;
        }

        if (positiveLines.Count() + negativeLines.Count == 2)
        {
            if (CurrentLayout?.Parent == null)
            {
                AddDataRegion(false);
            }
        }

        if (CurrentLayout != null)
        {
            var keyRegionProperties = CurrentLayout.GetKeyProperties();
            keyRegionProperties.SetPatternLines(new[] { Report
                .CreateRegionPattern(GetPositiveLines(), GetNegativeLines()) });
            Report.ChangePattern(keyRegionProperties, UdActionType.ChangeLayout, false);
            Report.SetCurrentLayoutAndBroadcast(CurrentLayout);
        }
    }

    public bool HasIndicators()
    {
        var totalNoOfIndicators =
            Editor.Document.IndicatorManager
                .GetInstances<PositiveRegionSpanIndicatorTagger, PositiveRegionSpanIndicator>().Count()
            + Editor.Document.IndicatorManager
                .GetInstances<NegativeRegionSpanIndicatorTagger, NegativeRegionSpanIndicator>().Count();
        return totalNoOfIndicators > 0;
    }

    /// <summary>
    /// Maps each marker's start line index back to its report line.
    /// </summary>
    private ReportLine[] GetPositiveLines()
    {
        return Editor.Document.IndicatorManager
            .GetInstances<PositiveRegionSpanIndicatorTagger, PositiveRegionSpanIndicator>()
            .Cast<TagVersionRange<PositiveRegionSpanIndicator>>()
            .ToList()
            .Select(indicator => Lines[indicator.Tag.StartLine])
            .ToArray();
    }

    private ReportLine[] GetNegativeLines()
    {
        return Editor.Document.IndicatorManager
            .GetInstances<NegativeRegionSpanIndicatorTagger, NegativeRegionSpanIndicator>()
            .Cast<TagVersionRange<NegativeRegionSpanIndicator>>()
            .ToList()
            .Select(indicator => Lines[indicator.Tag.StartLine])
            .ToArray();
    }

    /// <summary>
    /// Stops the timer, saves the toolbar layout, removes all handlers and disposes the viewer.
    /// </summary>
    public void Dispose()

    {
        Timer.Stop();
        Timer.Tick -= Timer_Tick;
        SaveDefaultToolbarLayout();
        UnSubscribeEvents();
        ReportViewer?.Dispose();
    }

    /// <summary>
    /// Starts from the current field, then the field under the caret, then the first field. It
    /// looks up the index by name and wraps around. With 4 fields, +1 from index 3 gives 0, and -1
    /// from index 0 gives 3.
    /// </summary>
    private void MoveToField(int offset)
    {
        var currentField = CurrentField ?? ReportViewer.FieldAtSelection;

        if (CurrentLayout == null || CurrentLayout.Fields.Count == 0)
        {
            return;
        }

        if (currentField == null)
        {
            currentField = CurrentLayout.Fields[0] as ReportLayoutField;
        }

        if (currentField == null)
        {
            return;
        }

        int indexOfCurrentField = CurrentLayout.Fields.IndexOf(currentField.Name);
        indexOfCurrentField += offset;
        if (indexOfCurrentField < 0)
        {
            indexOfCurrentField = CurrentLayout.Fields.Count - 1;
        }
        else if (indexOfCurrentField >= CurrentLayout.Fields.Count)
        {
            indexOfCurrentField = 0;
        }

        Report.CurrentField = CurrentLayout.Fields[indexOfCurrentField] as ReportLayoutField;
    }

    /// <summary>
    /// Opens the field editor only when the double click lands on a field and a current field is
    /// set.
    /// </summary>
    private void Editor_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        if (e.OriginalSource is not EditorView)
        {
            return;
        }

        SetCurrentSelection();
        if (ReportViewer.FieldAtSelection == null)
        {
            return;
        }

        if (CurrentField != null)
        {
            EditField(CurrentField);
        }
    }

    /// <summary>
    /// Selects the field under the caret, or else its region when not in verification mode. The
    /// flag makes the layout and field handlers take their silent paths if the report's selection
    /// event arrives during the call.
    /// </summary>
    private void SetCurrentSelection()
    {
        _ModifiedByRefresh = true;
        try
        {
            if (ReportViewer.FieldAtSelection != null && (CurrentField != ReportViewer.FieldAtSelection || _ShowingRegionInTopControl))
            {
                Report.CurrentField = ReportViewer.FieldAtSelection;
                return;
            }

            if (ReportViewer.LayoutAtSelection != null && ReportViewer.FieldAtSelection == null &&
                !Report.IsVerificationMode)
            {
                Report.SetCurrentLayoutAndBroadcast(ReportViewer.LayoutAtSelection);
            }
        }
        finally
        {
            _ModifiedByRefresh = false;
        }
    }

    private void Editor_MouseClick(object sender, MouseEventArgs e)
    {
        if (e.OriginalSource is not EditorView)
        {
            return;
        }

        SetCurrentSelection();
    }

    /// <summary>
    /// Refreshes command enabled states. In edit mode, the edit toolbar's data state is also
    /// invalidated first.
    /// </summary>
    private void Timer_Tick(object sender, EventArgs e)
    {
        if (ReportViewer.IsEditorReadOnly)
        {
            IdeManager.Instance.RefreshEnabledDisabled(_toolBarTextReport.CommandLinks);
            return;
        }
        _toolBarEditMode.Invalidate(SelmerelInvalidationLevels.UserInterface, SelmerelInvalidationTypes.DataState);
        IdeManager.Instance.RefreshEnabledDisabled(_toolBarEditMode.CommandLinks);
    }

    /// <summary>
    /// Re-hooks every pattern line editor, removing then adding so each keeps exactly one scroll
    /// handler, and updates the pattern position.
    /// </summary>
    private void SideControlRegion_PatternFocusChanged(object sender, EventArgs e)
    {
        foreach (SyntaxEditor editor in patternControl.PatternLineEditors)
        {
            editor.ActiveView.TextAreaLayout -= PatternActiveView_TextAreaLayout;
            editor.ActiveView.TextAreaLayout += PatternActiveView_TextAreaLayout;
        }

        SetCurrentPosition();
    }

    private void Editor_SizeChanged(object sender, EventArgs e)
    {
        RedrawActiveToolbar();
        SetCurrentPosition();
    }

    private void SideControlRegion_VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        SetCurrentPosition();
    }

    private void SetCurrentPosition()
    {
        ReportViewer.CurrentPatternPosition = patternControl.CurrentPatternPosition;
    }

    /// <summary>
    /// The top panel's height follows the pattern editor's height.
    /// </summary>
    private void SideControlRegion_SizeChanged(object sender, EventArgs e)
    {
        panelTop.Height = patternControl.PatternLinesEditor.Height;
    }

    private void SideControlRegion_TextPositionChanged(object sender, TextPositionChangedEventArgs e)
    {
        SetCurrentPosition();
    }

    private void ReportView_ShowPopupMenu(object sender, EventArgs e)
    {
        if (ReportViewer.IsEditorReadOnly)
        {
            ShowSelectedTextPopupMenu();
        }
        else
        {
            ShowEditModePopupMenu();
        }
    }

    private void ShowEditModePopupMenu()
    {
        var reportToolbarBuilder = new ReportMiningToolbarBuilder(null);

        var popupMenu = reportToolbarBuilder.BuildEditModePopupMenu();
        popupMenu.Show(this);
    }

    /// <summary>
    /// The menu is built at Render priority, after the selection update has been applied.
    /// </summary>
    private void ShowSelectedTextPopupMenu()
    {
        SetCurrentSelection();
        Dispatcher.Invoke(DispatcherPriority.Render, new Action(BuildAndShow));
    }

    private void BuildAndShow()
    {
        ReportMiningToolbarBuilder reportToolbarBuilder = new ReportMiningToolbarBuilder(null);

        var popupMenu = reportToolbarBuilder.BuildPopupMenu(
            ReportViewer.FieldAtSelection,
            ReportViewer.LayoutAtSelection,
            !ReportViewer.Selection.IsEmpty,
            Report.IsVerificationMode
        );

        popupMenu.Show(this);
    }
}
