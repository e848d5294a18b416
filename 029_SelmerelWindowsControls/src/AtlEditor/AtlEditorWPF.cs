/*
 * Hosts an ATL script editor on SyntaxEditor with a navigation mode, in which each parsed command
 * can be picked, highlighted and edited through a command editor controller. Text changes go to
 * AtlEditorManagerWPF, whose script-updated and syntax-error events refresh the controller's UI
 * command list and decide whether transactions are processed. In navigation mode a left click is
 * turned into a command index, and a CommandSelected transaction is deposited with the controller.
 * Transactions come back through DocumentModified, which adds, deletes or rewrites command text,
 * recompiles and reselects the current command. IsNavigationOn, the controller's Current info and
 * the script's command list are the shared state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using DataPrepTransaction = Selmerel.Transfer.DataPrepTransaction;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using Selmerel.WindowsControls.Sql_Editor;

namespace Selmerel.WindowsControls.AtlEditor;

public class AtlEditorWPF : EditorBaseWPF, INeedEditorManager, IDocumentObserver
{
    /// <summary>
    /// Shares GetTextForPreview's logic, so reading this from a background thread is marshalled
    /// onto the control's dispatcher.
    /// </summary>
    public string Query => this.GetTextForPreview();

    public event EventHandler<bool> NavigationModePostSwitch;

    public event EventHandler<bool> NavigationModePreSwitch;

    /// <summary>
    /// Null when EditorManager is not an AtlEditorManagerWPF, because of the as-cast; most members
    /// below guard against that with null-conditional access.
    /// </summary>
    public AtlEditorManagerWPF AtlManager => this.EditorManager as AtlEditorManagerWPF;

    /// <summary>
    /// Null until RegisterSnippetsIfRequired has registered an AtlCodeSnippetProvider with the
    /// language.
    /// </summary>
    private CodeSnippetProvider SnippetProvider => Language.GetService<AtlCodeSnippetProvider>();

    private ISyntaxLanguage Language => ((ICodeDocument)(object)this.SyntaxEditor.Document).Language;

    /// <summary>
    /// Evaluates to -1 when no controller is set, which IsCurrentSelectedCommandIndexOutOfRange
    /// treats as out of range.
    /// </summary>
    private int CurrentSelectedCommandIndex => this.CommandEditorController?.CurrentCommandIndex ?? -1;

    /// <summary>
    /// Falls back to an AtlNullCommand rather than null, so callers can test for "no command" with
    /// a type check.
    /// </summary>
    private AtlCommand CurrentCommand => this.CommandEditorController?.Current?.Command ?? new AtlNullCommand();

    private bool IsCurrentCommandNull
    {
        get
        {
            // CurrentCommand itself never yields null, so in practice only the AtlNullCommand test
            // decides this.
            return this.CurrentCommand == null || (this.CurrentCommand is AtlNullCommand);
        }
    }

    private IAtlCommandEditorController _CommandEditorController;

    public event EventHandler<System.EventArgs> ControllerWasNotProperlyInstantiated;

    public IAtlCommandEditorController CommandEditorController
    {
        get
        {
            if (this._CommandEditorController != null)
            {
                return this._CommandEditorController;
            }

            // When the field is empty, handlers of this event get a chance to assign the
            // controller before the field is read again; if none does, null is still returned.
            System.EventHandler<System.EventArgs> eventHandler = this.ControllerWasNotProperlyInstantiated;
            eventHandler?.Invoke(this, System.EventArgs.Empty);
            return this._CommandEditorController;
        }
        set
        {
            this._CommandEditorController = value;
        }
    }

    /// <summary>
    /// The parsed script behind the editor; it is null until the manager has produced one, and the
    /// two properties below then fall back to empty lists.
    /// </summary>
    private AtlScriptInfo ScriptInfo => this.AtlManager?.ScriptInfo;

    private IReadOnlyList<AtlCommand> Commands => this.ScriptInfo?.Script.Commands ?? new List<AtlCommand>();

    private IEnumerable<AtlCommandInfo> CommandInfos => this.ScriptInfo?.Script.CommandInfos ?? new List<AtlCommandInfo>();

    /// <summary>
    /// A single AtlInvalidCommand anywhere in the parsed script is enough to block formatting and
    /// turning navigation on.
    /// </summary>
    private bool DoesScriptHaveSyntacticalErrors => this.Commands.Any(atlCommand => atlCommand is AtlInvalidCommand);

    public static PopupMenuBase GetBarManagerPopupMenu
    {
        get
        {
            // Looks the shared popup menu up by name in the IDE bar manager and casts it, so a
            // menu of another type there would throw.
            return (PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[PopupMenuName];
        }
    }

    private const string PopupMenuName = "AtlEditorPopupMenu";
    public bool IsObserving { get; private set; } = true;

    /// <summary>
    /// Public mutable field; TurnNavigationOn and TurnNavigationOff are the methods that keep it in
    /// step with the switch events and the controller.
    /// </summary>
    public bool IsNavigationOn;

    public AtlEditorWPF()
    {
        this.CustomInitialization();
    }

    /// <summary>
    /// The order matters: the manager has to exist before SetEventsToControls, or its AtlManager
    /// null check skips subscribing to the manager's events.
    /// </summary>
    private void CustomInitialization()
    {
        this.SetAtlEditorAttributes();
        this.RegisterServicesForLanguage();
        this.SetSyntaxEditorProperties();
        this.SetEventsToControls();
    }

    private void SetAtlEditorAttributes()
    {
        // Replaces the EditorManager with one bound to this control's SyntaxEditor, which the
        // ScriptInfo and AtlManager properties then read through.
        this.EditorManager = new AtlEditorManagerWPF(this.SyntaxEditor);
    }

    private void RegisterServicesForLanguage()
    {
        // Services are registered on the document's language object, so they take effect for that
        // language and not only for this view.
        this.Language.RegisterService(new CustomCompletionProvider());
        this.Language.RegisterService(new CustomQuickInfoProvider());
        this.Language.RegisterService(new CustomParameterInfoProvider());
        this.Language.RegisterOutliner(new CustomOutliner());
    }

    private void SetSyntaxEditorProperties()
    {
        this.SyntaxEditor.IsCurrentLineHighlightingEnabled = true;
        this.SyntaxEditor.IsDefaultContextMenuEnabled = false;
        this.SyntaxEditor.IsIndicatorMarginVisible = true;
    }

    public override void EditorStatusChanged()
    {
        // Disabled editors lose syntax highlighting and get a red background, while enabled ones
        // get white; ApplyEditorColourProperties also sets HighlightSyntax.
        this.ApplyEditorColourProperties(this._Editor.IsEnabled);
        this.EditorManager.HighlightSyntax = this._Editor.IsEnabled;
    }

    private void SetEventsToControls()
    {
        this.SyntaxEditor.KeyDown += this.OnKeyDown;
        this.SyntaxEditor.MouseDown += this.Editor_MouseDown;
        if (this.AtlManager == null)
            return;
        // Three manager events drive the controller: typing leaves navigation mode, syntax errors
        // gate transaction processing, and script updates rebuild the UI command list.
        this.AtlManager.AtlEditorCommandTypingStarted += this.AtlEditorCommandTypingStart;
        this.AtlManager.AtlEditorCommandContainSyntaxError += this.AtlEditorCommandContainSyntaxEditorError;
        this.AtlManager.AtlEditorManagerScriptInfoUpdated += this.AtlEditorManagerScriptInfoUpdated;
    }

    private void AtlEditorManagerScriptInfoUpdated(object sender, EventArgs eventArgs)
    {
        // Skips the refresh until a script has been parsed; otherwise the controller's list is
        // rebuilt from the fresh commands and the script's variable data.
        if (this.ScriptInfo == null) return;
        var variableData = this.AtlManager?.Script?.VariableData;
        this.CommandEditorController?.UpdateDataPrepUiCommandInfoList(this.CommandInfos, this.Commands, variableData);
    }

    private void AtlEditorCommandTypingStart(object sender, EventArgs eventArgs)
    {
        // Typing in the editor always drops navigation mode, so command selection never refers to
        // text that is being changed.
        if (this.IsNavigationOn)
            this.TurnNavigationOff();
    }

    private void AtlEditorCommandContainSyntaxEditorError(object sender, bool scriptContainsSyntaxErrors)
    {
        // Transactions are only blocked when errors exist while navigation is off. For example,
        // navigation off with errors gives false, navigation on with errors gives true, and no
        // errors gives true.
        bool isSyntaxErrorFoundInNavigationOffMode = !this.IsNavigationOn & scriptContainsSyntaxErrors;
        this.CommandEditorController?.SetShouldProcessTransaction(!isSyntaxErrorFoundInNavigationOffMode);
    }

    private void Editor_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs mouseEventArgs)
    {
        if (mouseEventArgs == null)
        {
            return;
        }

        // Any button reaches OnEditorClicked, which then ignores everything but a pressed left
        // button.
        this.OnEditorClicked(mouseEventArgs);
    }

    private void Editor_MouseClick(object sender, System.Windows.Input.MouseButtonEventArgs mouseEventArgs)
    {
        if(mouseEventArgs == null)
        {
            return;
        }

        // Right-button presses are filtered out here so they do not change the selected command.
        if (mouseEventArgs.RightButton != System.Windows.Input.MouseButtonState.Pressed)
        {
            this.OnEditorClicked(mouseEventArgs);
        }
    }

    private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        // Only the right Ctrl key opens the snippet chooser; the left one does nothing here.
        if (e.Key == System.Windows.Input.Key.RightCtrl)
            this.ShowAtlSnippets();
    }

    private void OnEditorClicked(System.Windows.Input.MouseEventArgs mouseEventArgs)
    {
        // Only left clicks made while navigation is on can change the selected command.
        if (mouseEventArgs.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
        {
            return;
        }

        if (!this.IsNavigationOn)
        {
            return;
        }

        var (htr, selectedTextRange, mouseClickedRange) = this.GetSelectedTextRange(mouseEventArgs);

        // A click is ignored unless the hit line begins on the same line as the first selection
        // range, so clicks that do not place the caret on the clicked line leave the selection
        // alone.
        if (selectedTextRange.StartPosition.Line != mouseClickedRange[0].StartPosition.Line)
        {
            return;
        }

        // The click is mapped to a command through the script's text positions; -1 means no
        // command covers that point.
        var selectedOnTextCommandInfoIndex = this.GetSelectedCommandIndex(htr);
        var listHasCommands = this.CommandEditorController?.UICommandList.Any() ?? false;
        // A click outside every command, or an empty UI list, clears the side panel instead of
        // selecting something.
        if ((selectedOnTextCommandInfoIndex == -1) || !listHasCommands)
        {
            this.TriggerEmptySidePanelForNoRowSelected("An empty row selection on editor");
            return;
        }

        this.UpdateCommandSelection(selectedOnTextCommandInfoIndex);
    }

    private void UpdateCommandSelection(int selectedOnTextCommandInfoIndex)
    {
        // The script's command index is used directly as an index into UICommandList, so that list
        // has to be ordered like the parsed commands.
        var dataPrepUiCommandInfo = this.CommandEditorController?.UICommandList[selectedOnTextCommandInfoIndex] ?? DataPrepUICommandInfo.Null;
        this.ChangeSelectedCommand(dataPrepUiCommandInfo);
        this.HandleChangeOfSelectedCommand();
    }

    private int GetSelectedCommandIndex(IHitTestResult htr)
    {
        var textPosition = new Selmerel.Core.TextPosition(htr.Position.Line, htr.Position.Character,
            htr.Offset);
        return this.ScriptInfo?.Script.GetCommandIndex(textPosition) ?? -1;
    }

    private (IHitTestResult, TextSnapshotRange, ITextPositionRangeCollection) GetSelectedTextRange(System.Windows.Input.MouseEventArgs mouseEventArgs)
    {
        // The hit test is made in SyntaxEditor coordinates, since the mouse position is taken
        // relative to that control.
        var htr = this.SyntaxEditor.HitTest(mouseEventArgs.GetPosition(this.SyntaxEditor));
        var selectedMouseRangeInTextBox = htr.ViewLine.SnapshotRange;
        var mouseClickedRange = this._Editor.ActiveView.Selection.Ranges;
        return (htr, selectedMouseRangeInTextBox, mouseClickedRange);
    }

    private void HandleChangeOfSelectedCommand()
    {
        // Indicators are cleared even when nothing is selected afterwards, so a stale highlight
        // never stays behind.
        this.ClearIndicators();
        // A true result means stop: there are no commands or the controller's current item is the
        // null info, and the selection has already been reset.
        if (this.ShouldCommandBeChanged()) return;
        this.HandleSelection();
    }

    private void HandleSelection()
    {
        // When the current index is out of range the range collapses to offsets 0..0, so nothing
        // is selected and the indicator sits on the first line.
        var commandTextRange = this.GetCurrentCommandTextRange();
        var indicatorRange = new TextSnapshotRange(this._Editor.ActiveView.CurrentSnapshot, commandTextRange);
        var commandIndex = indicatorRange.StartLine.Index;
        // SelectRange takes a start and a length, so the length is the end offset minus the start
        // offset.
        this._Editor.ActiveView.Selection.SelectRange(commandTextRange.StartOffset, commandTextRange.EndOffset - commandTextRange.StartOffset);
        this.AddIndicator(indicatorRange, new EditCommandIndicator(commandIndex));
        // Scrolls to column 0 of the command's first line, centred vertically, so a long previous
        // line does not leave the view scrolled sideways.
        this.ResetHorizontalScrollbar(commandIndex);
    }

    private void SetScrollToWhereCommandIs()
    {
        // Centres the view on wherever the caret ended up, which after FormatText and selection is
        // the selected command.
        var caretPosition = this.SyntaxEditor.ActiveView.Selection.CaretPosition;
        var startLineIndex = caretPosition.Line;
        var startCharIndex = caretPosition.Character;
        var state = new TextViewScrollState(new QuaneniaSoftware.Text.TextPosition(startLineIndex, startCharIndex, false), TextViewVerticalAnchorPlacement.Center);
        this.SyntaxEditor.ActiveView.Scroller.ScrollTo(state);
    }

    private void ResetHorizontalScrollbar(int startLineIndex)
    {
        var textPosition = new QuaneniaSoftware.Text.TextPosition(startLineIndex, 0, false);
        var state = new TextViewScrollState(textPosition, TextViewVerticalAnchorPlacement.Center);
        this._Editor.ActiveView.Scroller.ScrollTo(state);
    }

    private bool ShouldCommandBeChanged()
    {
        // With no parsed commands there is nothing to highlight, so the caller stops.
        if (this.Commands.Count == 0)
        {
            return true;
        }

        var isNullCommandInfo = this.CommandEditorController?.Current?.IsNullCommandInfo() ?? true;
        if (!isNullCommandInfo)
        {
            return false;
        }

        // Clears the editor selection so no earlier command stays highlighted once the controller
        // has no current command.
        this._Editor.ActiveView.Selection.SelectRange(0, 0);
        return true;

    }

    public void GenerateQuery(AtlCommand command)
    {
        // Null and AtlNullCommand commands produce no text, so nothing is inserted for them.
        if (command is null or AtlNullCommand)
        {
            return;
        }

        // The code goes in at the end of the current selection without removing the selected text.
        var caretOffset = this.SyntaxEditor.ActiveView.Selection.EndOffset;
        this.SyntaxEditor.Document.InsertText(TextChangeTypes.AutoComplete, caretOffset, command.GenerateCode());

    }

    public void ShowSyntacticalErrorMessage()
    {
        var messageToShow = Localizable.Messages.ScriptContainsErrorsPleaseFixBeforeProceeding.Text;
        this.AtlManager?.RaiseStatusMessageChanged(messageToShow);
    }

    public void ShowNavigationTurnedOnMessage()
    {
        var messageToShow = Localizable.Messages.NavigationTurnedOn.Text;
        this.AtlManager?.RaiseStatusMessageChanged(messageToShow);
    }

    public void FormatText()
    {
        // Formatting needs every command to have parsed, since the whole text is rebuilt from the
        // command objects alone.
        if (this.DoesScriptHaveSyntacticalErrors)
        {
            this.ShowSyntacticalErrorMessage();
            return;
        }

        var commands = this.Commands;
        var sb = new StringBuilder();
        foreach (var atlCommand in commands)
        {
            // Each command writes its own code into the shared builder, so the new text is the
            // commands in script order.
            atlCommand.GenerateCode(sb);
        }

        var text = sb.ToString();
        // Replaces the full snapshot in one change, from offset 0 to its length, with the
        // regenerated text.
        this.SyntaxEditor.Document.ReplaceText(TextChangeTypes.Replace,
            new TextRange(0, this._Editor.ActiveView.CurrentSnapshot.Length), text);

        // Recompiling refreshes the command offsets that later selections read, because the old
        // ones point into the text just replaced.
        this.AtlManager?.ApplySyntaxHighlightingAndCompileScript();
    }

    private void ApplyEditorColourProperties(bool isEditorEnable)
    {
        this.EditorManager.HighlightSyntax = isEditorEnable;
        this._Editor.Background = isEditorEnable ? new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White) : new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red);
    }

    private string GetTextForPreview()
    {
        // Calls from other threads are re-run on the dispatcher thread and its result returned,
        // because the editor text may only be read there.
        if (!this.Dispatcher.CheckAccess())
        {
            return this.Dispatcher.Invoke(this.GetTextForPreview);
        }
        
        var queryText = string.Empty;

        if (this.IsNavigationOn)
        {
            // With navigation on, the preview covers the commands up to and including the selected
            // one, as the controller builds that text.
            queryText = this.CommandEditorController?.GetCommandsTextTillCurrent();
        }

        // Falls back to the selection, or the whole text, when navigation is off or the controller
        // gave back nothing, null or whitespace.
        if (string.IsNullOrEmpty(queryText) || string.IsNullOrWhiteSpace(queryText) || !this.IsNavigationOn)
        {
            queryText = this.GetSelectedText();
        }
        return queryText;
    }

    private string GetSelectedText()
    {
        if (!string.IsNullOrEmpty(this.SelectedText))
        {
            return this.SelectedText;
        }

        // No selection means the whole script is used.
        return this.Text;
    }

    private void AddIndicator(TextSnapshotRange range, EditCommandIndicator indicator)
    {
        // Indicators are stored on the document under EditCommandIndicatorTagger, so
        // ClearIndicators removes every one of this kind at once.
        this.SyntaxEditor.Document.IndicatorManager.Add<EditCommandIndicatorTagger, EditCommandIndicator>(range, indicator);
    }

    private void ClearIndicators()
    {
        this.SyntaxEditor.Document.IndicatorManager.Clear<EditCommandIndicatorTagger, EditCommandIndicator>();
    }

    public override void ToggleNavigation()
    {
        if (this.IsNavigationOn)
        {
            this.TurnNavigationOff();
            return;
        }

        TurnNavigationOn();
    }

    private void TurnNavigationOn()
    {
        // Errors block the switch before anything changes, and the user is told why through the
        // status message.
        if (this.DoesScriptHaveSyntacticalErrors)
        {
            this.ShowSyntacticalErrorMessage();
            return;
        }

        if (this.IsNavigationOn)
        {
            return;
        }

        // Without a NavigationModePreSwitch subscriber the mode is never turned on and nothing is
        // reported.
        if (this.NavigationModePreSwitch == null)
        {
            return;
        }

        // Listeners get the old state, false, before the switch, and the new state, true, in
        // NavigationModePostSwitch.
        this.NavigationModePreSwitch(this, this.IsNavigationOn);
        this.IsNavigationOn = true;
        this.ShowNavigationTurnedOnMessage();
        // The controller's list is rebuilt from the current script before a command is chosen, so
        // indexes refer to the fresh parse.
        this.UpdateControllerScript();
        // The caret's command index is captured before FormatText, which replaces the whole text
        // and so moves the caret.
        var commandWhereCaretIsPlaced = this.GetCurrentCommandWhereCaretIsPlaced();
        this.FormatText();
        // This only selects when the controller has no current command, so a selection made
        // earlier survives turning the mode on.
        this.SelectCurrentCommand(commandWhereCaretIsPlaced);

        if (IsCurrentIndexWithinRange())
        {
            this.HandleChangeOfSelectedCommand();
        }

        this.SetScrollToWhereCommandIs();

        if (this.NavigationModePostSwitch == null)
        {
            return;
        }

        this.NavigationModePostSwitch(this, this.IsNavigationOn);

        bool IsCurrentIndexWithinRange()
        {
            // Counts, not just indexes, are checked: with three commands, index 3 passes and index
            // 4 fails, and any index fails when there are no commands.
            return this.CurrentSelectedCommandIndex <= this.Commands.Count && this.Commands.Count > 0;
        }
    }

    private int GetCurrentCommandWhereCaretIsPlaced()
    {
        var selectedText = this.SyntaxEditor.ActiveView.Selection;
        var textPosition = new Selmerel.Core.TextPosition(selectedText.CaretPosition.Line, selectedText.CaretPosition.Character,
            selectedText.CaretOffset);
        // -1 when no script has been parsed or the caret lies outside every command.
        return this.ScriptInfo?.Script.GetCommandIndex(textPosition) ?? -1;
    }

    private void TurnNavigationOff()
    {
        if (!this.IsNavigationOn)
        {
            return;
        }

        // Without a controller the mode stays on, since the current command could not be reset.
        if (this.CommandEditorController == null)
        {
            return;
        }

        if (this.NavigationModePreSwitch == null)
        {
            return;
        }

        this.NavigationModePreSwitch(this, this.IsNavigationOn);
        this.IsNavigationOn = false;
        // Current is reset before the empty-panel transaction is built, so that transaction's
        // Before is the null info as well.
        this.CommandEditorController.Current = DataPrepUICommandInfo.GetNullCommandInfo();
        this.TriggerEmptySidePanelForNoRowSelected("Navigation turned off");

        if (this.NavigationModePostSwitch == null)
        {
            return;
        }

        this.NavigationModePostSwitch(this, this.IsNavigationOn);
    }

    public override void NavigateBack()
    {
        if (this.CommandEditorController == null)
        {
            return;
        }

        // The previous item becomes Current and the old current is kept as Before, so undoing the
        // step can restore it.
        var transaction = new DataPrepTransaction
        {
            Before = this.CommandEditorController.Current,
            Current = this.CommandEditorController.Previous,
            ActionType = DataPrepActionType.CommandSelected,
            Description = "Navigate Back"
        };

        // This goes straight to the controller, so IsObserving stays true for the call, unlike the
        // private DepositTransaction below.
        this.CommandEditorController.DepositTransaction(transaction, -1);
    }

    public override void NavigateForward()
    {
        if (this.CommandEditorController == null)
        {
            return;
        }

        var transaction = new DataPrepTransaction
        {
            Before = this.CommandEditorController.Current,
            Current = this.CommandEditorController.Next,
            ActionType = DataPrepActionType.CommandSelected,
            Description = "Navigate Forward"
        };

        this.CommandEditorController.DepositTransaction(transaction, -1);
    }

    public override bool CanNavigateBack()
    {
        // False when there is no controller as well as when the controller has no previous item.
        return this.CommandEditorController?.Previous != null;
    }

    public override bool CanNavigateForward()
    {
        return this.CommandEditorController?.Next != null;
    }

    private void UpdateControllerScript()
    {
        var commandInfos = this.CommandInfos;
        var commands = this.Commands;
        // Unlike the script-updated handler, this rebuild passes no variable data.
        this.CommandEditorController?.UpdateDataPrepUiCommandInfoList(commandInfos, commands, null);
    }

    private void SelectCurrentCommand(int commandWhereCaretIsPlaced)
    {
        // An existing current command is kept; only when none is set is one chosen from the caret
        // position or the first list item.
        if (!this.IsCurrentCommandNull)
            return;
        var commandInfo = this.GetCurrentCommandInfo(commandWhereCaretIsPlaced);
        var description = String.Format("Populating DataPrep Properties with command, \"{0}\"", commandInfo.CommandName);
        // The null info is the Before state, so the transaction describes a move from nothing
        // selected to this command.
        var transaction = commandInfo.BuildDataPrepTransaction(DataPrepUICommandInfo.GetNullCommandInfo(),
            DataPrepActionType.CommandSelected, description);
        this.DepositTransaction(transaction);
    }

    public void RemoveCurrentCommand()
    {
        var commandInfo = this.GetCurrentCommandInfo();
        // The command to remove goes in Current, because the delete branch of
        // SwitchOnDataPrepActionType reads the index from Current.CommandIndex.
        var transaction = BuildDataPrepTransaction(String.Format("Removing command, \"{0}\"", commandInfo.CommandName),
            DataPrepUICommandInfo.GetNullCommandInfo(), commandInfo, DataPrepActionType.DeleteCommand);
        this.CommandEditorController?.DepositTransaction(transaction, -1);
    }

    public void ActivateSnippet(CodeSnippet snippet)
    {
        // Null or empty snippets, or a missing editor, end the call before focus is moved.
        if (snippet == null || string.IsNullOrEmpty(snippet.CodeText) || this.SyntaxEditor == null)
        {
            return;
        }

        // Focus the editor
        this.SyntaxEditor.Focus();

        // Invoke the prompt template
        var codeSnippetProvider = new CodeSnippetProvider();
        // A new provider is created for this session rather than the one registered with the
        // language.
        codeSnippetProvider.RequestTemplateSession(this.SyntaxEditor.ActiveView, snippet);
    }

    private bool SnippetSessionIsNotActive()
    {
        var session = this.SyntaxEditor?.IntelliPrompt.Sessions[IntelliPromptSessionTypes.CodeSnippetTemplate];
        // True both when no snippet template session exists and when one exists but is closed.
        return session == null || !session.IsOpen;
    }

    private void RegisterSnippetsIfRequired()
    {
        // Registers the provider only once; later calls find it through SnippetProvider.
        if (this.SnippetProvider != null)
            return;
        this.Language.RegisterService(new AtlCodeSnippetProvider());
    }

    private void ShowAtlSnippets()
    {
        this.RegisterSnippetsIfRequired();
        this._Editor.ActiveView.IntelliPrompt.RequestInsertSnippetSession();
    }

    private bool CurrentLineHasText()
    {
        // Lines holding only whitespace count as empty because the text is trimmed first.
        return !string.IsNullOrEmpty(this.SyntaxEditor?.ActiveView.CurrentSnapshotLine.Text.Trim());
    }

    private TextRange GetCurrentCommandTextRange()
    {
        var start = this.GetCurrentCommandStartOffset();
        var end = this.GetCurrentCommandEndOffset();

        return new TextRange(start, end);
    }

    private int GetCurrentCommandEndOffset()
    {
        var commands = this.Commands;

        // An out-of-range index gives 0 for both ends, so the range becomes the empty range at the
        // start of the document.
        if (this.IsCurrentSelectedCommandIndexOutOfRange(commands))
            return 0; // Not a valid selection

        return commands[this.CurrentSelectedCommandIndex].TextRange.EndOffset;
    }

    private int GetCurrentCommandStartOffset()
    {
        var commands = this.Commands;

        if (this.IsCurrentSelectedCommandIndexOutOfRange(commands))
            return 0;

        return commands[this.CurrentSelectedCommandIndex].TextRange.StartOffset;
    }

    private bool IsCurrentSelectedCommandIndexOutOfRange(IReadOnlyCollection<AtlCommand> commands)
    {
        // Both -1, meaning no controller or no selection, and indexes past the last command count
        // as out of range.
        return this.CurrentSelectedCommandIndex >= commands.Count || this.CurrentSelectedCommandIndex < 0;
    }

    public void DocumentModified(DocumentTransactionBase transaction)
    {
        // When navigation is off, any incoming transaction that gets through also turns navigation
        // on at the end.
        var justTurningOnNavigation = !this.IsNavigationOn;
        var canNavigationBeTurnedOn = true;
        if(justTurningOnNavigation)
        {
            canNavigationBeTurnedOn = this.CanNavigationBeTurnedOn();
        }

        // A script with errors cannot enter navigation mode, so the transaction is dropped with
        // only a status message.
        if (!canNavigationBeTurnedOn)
        {
            this.ShowSyntacticalErrorMessage();
            return;
        }

        // The text is changed first, then recompiled so command offsets match it, and only then is
        // the selection highlighted again.
        this.SwitchOnDataPrepActionType(transaction);
        this.AtlManager?.ApplySyntaxHighlightingAndCompileScript();
        this.HandleChangeOfSelectedCommand();

        if (justTurningOnNavigation)
        {
            this.TurnNavigationOn();
        }
    }

    private void SwitchOnDataPrepActionType(DocumentTransactionBase transaction)
    {
        // The cast throws when the transaction is not a DataPrepTransaction.
        var dataPrepTransaction = (DataPrepTransaction)transaction;
        var newCommandToAppend = dataPrepTransaction.Current.CommandText;
        var actionType = dataPrepTransaction.ActionType;
        var index = dataPrepTransaction.Current.CommandIndex;
        // CommandSelected and any other action types change no text here, but DocumentModified
        // still recompiles and reselects for them.
        switch (actionType)
        {
            case DataPrepActionType.AddCommand:
                this.AppendCommand(newCommandToAppend);
                break;

            case DataPrepActionType.DeleteCommand:
                this.DeleteCommand(index);
                break;

            case DataPrepActionType.ModifyCommand:
                this.ModifyCommand(newCommandToAppend);
                break;
        }
    }

    private bool CanNavigationBeTurnedOn()
    {
        if (this.IsNavigationOn)
            return true;
        return !this.DoesScriptHaveSyntacticalErrors;
    }

    private void DeleteCommand(int index)
    {
        if (this.ScriptInfo == null)
        {
            return;
        }

        var commandRange = this.Commands[index].TextRange;
        // One extra character after the command is deleted unless it is the last one. For example,
        // with three commands, index 0 also removes the following separator while index 2 removes
        // only its own range.
        var plusHere = ((this.Commands.Count == index + 1) ? 0 : 1);
        this.SyntaxEditor.Document.DeleteText(TextChangeTypes.Delete, commandRange.StartOffset, (commandRange.EndOffset - commandRange.StartOffset) + plusHere);
    }

    private void AppendCommand(string newCommandToAppend)
    {
        if (this.ScriptInfo == null)
        {
            return;
        }

            // In navigation mode with existing commands the new command goes before the selected
            // one; otherwise it goes at the end of the script.
            if (this.IsNavigationOn && this.Commands.Count > 0)
            {
                this.ReplaceTextInEditor(newCommandToAppend);
            }
            else
            {
                this.AppendTextToEditor(newCommandToAppend);
            }

    }

    private void AppendTextToEditor(string newCommandToAppend)
    {
        // A line break is added only when the text does not already end in CRLF and there is at
        // least one command to separate from.
        var prefixToAdd = this.SyntaxEditor.Text.EndsWith("\r\n") || this.Commands.Count == 0 ? string.Empty : "\r\n";
        this.SyntaxEditor.Document.AppendText(TextChangeTypes.Paste, prefixToAdd + newCommandToAppend);
    }

    private void ReplaceTextInEditor(string newCommandToAppend)
    {
        var (range, text) = this.BuildReplaceTextRangeAndText(newCommandToAppend);
        this.SyntaxEditor.Document.ReplaceText(TextChangeTypes.Replace, range, text);
    }

    private (TextRange, string) BuildReplaceTextRangeAndText(string newCommandToAppend)
    {
        TextRange range;
        string text;

        if (this.CurrentSelectedCommandIndex > 0)
        {
            // When a command precedes the selected one, the text from just past the previous
            // command's end is kept and the new command goes in front of it. The kept tail is cut
            // from a copy with carriage returns removed, so the previous command's end is moved
            // back by the carriage returns that come before it.
            var prevIndex = this.CurrentSelectedCommandIndex - 1;
            var prevCommandEnd = this.Commands[prevIndex].TextRange.EndOffset;
            var snapshotText = this._Editor.ActiveView.CurrentSnapshot.Text;
            var currentCommandStart = snapshotText.Replace("\r", string.Empty);
            var removedBeforeEnd = snapshotText.Substring(0, prevCommandEnd).Count(c => c == '\r');
            // The +1 skips the single character after the previous command. For example, if that
            // command ends at offset 40 with no carriage return before it, the tail starts at 41
            // in the stripped text.
            var checkLength = prevCommandEnd - removedBeforeEnd + 1;
            var remainingLength = currentCommandStart.Length - checkLength;
            var substringLength = Math.Max(0, remainingLength);
            var remainingString = substringLength > 0 ? currentCommandStart.Substring(checkLength, substringLength) : string.Empty;
            // The replaced range uses offsets in the real snapshot, from the previous command's
            // end to the end of the text, although the kept tail comes from the stripped copy.
            range = new TextRange(prevCommandEnd, this._Editor.ActiveView.CurrentSnapshot.Length);
            // The new command starts on its own line after the previous command, followed by the
            // kept tail.
            text = Environment.NewLine + newCommandToAppend + remainingString;
        }
        else
        {
            // With no earlier command the new command is put at the very front, directly before
            // the existing text with every carriage return removed; for example "A" and "B\r\nC"
            // become "AB\nC".
            var query = this._Editor.ActiveView.CurrentSnapshot.Text.Replace("\r", string.Empty);
            range = new TextRange(0, this._Editor.ActiveView.CurrentSnapshot.Length);
            text = newCommandToAppend + query;
        }
        return (range, text);
    }

    private void ModifyCommand(string atlCommandText)
    {
        var textRange = this.GetCurrentCommandTextRange();
        // The replaced range runs one character past the command's end, so the character right
        // after it is also overwritten.
        var textSnapshotRange = new TextSnapshotRange(this._Editor.ActiveView.CurrentSnapshot,
            textRange.StartOffset, textRange.EndOffset + 1);
        this._Editor.ActiveView.Selection.SelectRange(textRange.StartOffset, textRange.EndOffset - textRange.StartOffset);
        this.ReplaceText(atlCommandText, textSnapshotRange);
    }

    private DataPrepUICommandInfo GetCurrentCommandInfo(int commandWhereCaretIsPlaced = -1)
    {
        if (this.CommandEditorController == null)
        {
            return DataPrepUICommandInfo.GetNullCommandInfo();
        }

        if (this.IsCurrentCommandNull)
        {
            // The caret index is used directly into UICommandList; without it the first item is
            // taken, or the null info when the list is empty.
            this.CommandEditorController.Current = commandWhereCaretIsPlaced != -1 ? this.CommandEditorController.UICommandList[commandWhereCaretIsPlaced] 
                : this.CommandEditorController.UICommandList.FirstOrDefault() ?? DataPrepUICommandInfo.GetNullCommandInfo();
        }
        
        return this.CommandEditorController.Current;
    }

    private void ChangeSelectedCommand(DataPrepUICommandInfo dataPrepUiCommandInfo)
    {
        // Items whose command text is null, empty or whitespace are not selected, and the current
        // selection is kept.
        if (IsDataPrepUiNullOrHasNullCommand(dataPrepUiCommandInfo))
        {
            return;
        }

        if (this.CommandEditorController == null)
        {
            return;
        }

        // The old Current is kept as Before so the controller can step back to it.
        var transaction = BuildDataPrepTransaction(String.Format("Populating DataPrep Properties with command, \"{0}\"", dataPrepUiCommandInfo.CommandName),
            this.CommandEditorController.Current, dataPrepUiCommandInfo, DataPrepActionType.CommandSelected);
        this.DepositTransaction(transaction);

    }

    private static bool IsDataPrepUiNullOrHasNullCommand(DataPrepUICommandInfo dataPrepUiCommandInfo)
    {
        return dataPrepUiCommandInfo is null || string.IsNullOrEmpty(dataPrepUiCommandInfo.CommandText) || string.IsNullOrWhiteSpace(dataPrepUiCommandInfo.CommandText);
    }

    private static DataPrepTransaction BuildDataPrepTransaction(string description, DataPrepUICommandInfo beforeCommandInfo, DataPrepUICommandInfo currentCommandInfo, DataPrepActionType actionType)
    {
        return new DataPrepTransaction()
        {
            Description = description,
            UniqueId = Guid.Empty,
            Before = beforeCommandInfo,
            Current = currentCommandInfo,
            ActionType = actionType
        };
    }

    private void TriggerEmptySidePanelForNoRowSelected(string description)
    {
        if (this.CommandEditorController == null)
        {
            return;
        }

        var transaction = BuildDataPrepTransaction(description,
            this.CommandEditorController.Current, DataPrepUICommandInfo.GetNullCommandInfo(), DataPrepActionType.CommandSelected);
        // Highlights are removed before the transaction so nothing still marks a command once the
        // panel is empty.
        this.ClearIndicators();
        this.DepositTransaction(transaction);
    }

    private void DepositTransaction(DataPrepTransaction transaction)
    {
        // IsObserving is false only while this control deposits its own transaction, then goes
        // back to true.
        this.IsObserving = false;
        this.CommandEditorController?.DepositTransaction(transaction, -1);
        this.IsObserving = true;
    }

    private void ReplaceText(string query, TextSnapshotRange textRange)
    {
        // Unlike the other edits, this one goes through the control's Document property instead of
        // SyntaxEditor.Document.
        this.Document.ReplaceText(TextChangeTypes.Replace,
            textRange.StartOffset, textRange.Length, query);
    }

    private bool CurrentLineIsNotEmpty()
    {
        // Unlike CurrentLineHasText, this does not trim, so a line of spaces counts as not empty.
        return !string.IsNullOrEmpty(this.SyntaxEditor.ActiveView.CurrentSnapshotLine.Text);
    }
}
