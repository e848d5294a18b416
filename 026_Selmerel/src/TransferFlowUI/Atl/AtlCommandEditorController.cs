/*
 * Keeps an observable list of UI entries that mirrors the commands of a parsed ATL script for the
 * dataprep window selected in the IDE, tracks which entry is current, and turns user actions into
 * dataprep transactions. Add, delete, modify and select requests go through DepositTransaction,
 * which checks a gate flag and a re-entrancy flag, applies the change to the list in PerformAction
 * and then hands the transaction to the document's observers. UpdateDataPrepUiCommandInfoList
 * rebuilds the whole list from script command infos, keeping collapse state by position and the
 * current position where it still exists. Each entry's CommandIndex is kept equal to its list
 * position by shifting later entries on insert and delete, and lookups match on both command text
 * and index. Editor, document and panels are resolved again from the IDE's selected document on
 * every access.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Schema;
using System.Buffers;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using IDocumentObserver = Selmerel.Transfer.IDocumentObserver;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.TransferFlowUI.Atl
{
    public class AtlCommandEditorController : IAtlCommandEditorController
    {
        /// <summary>
        /// Set on every list rebuild, either to the passed variable data or, when that data has no
        /// meta elements, to the script's config variables.
        /// </summary>
        public IDataObject VariablesData { get; set; }
        /// <summary>
        /// Stays null until InitializeObservers runs; may hold null entries when the selected
        /// window lacks an editor or panels.
        /// </summary>
        private List<IDocumentObserver> Observers;
        /// <summary>
        /// Raised on every transaction deposit attempt, with the current value of the processing
        /// gate.
        /// </summary>
        public event EventHandler<bool> CanTransactionBeProcessed;

        /// <summary>
        /// Entries are expected to carry a CommandIndex equal to their position; CommandInserted
        /// and CommandDeleted shift later entries to keep this true.
        /// </summary>
        public ObservableCollection<DataPrepUICommandInfo> UICommandList { get; } =
            new ObservableCollection<DataPrepUICommandInfo>();

        /// <summary>
        /// Holds a copy built by GetUpdatedCommandInfoMeta rather than the list entry itself, so
        /// finding it in the list relies on text and index matching, not reference equality.
        /// </summary>
        private DataPrepUICommandInfo _Current;

        private IAtlCommandEditorController
            _atlCommandEditorControllerImplementation;

        /// <summary>
        /// Reading returns the stored copy; writing an invalid info stores a null command info,
        /// otherwise a copy carrying the preceding entry's dataset, variables and named datasets.
        /// </summary>
        public DataPrepUICommandInfo Current
        {
            get => _Current;
            set
            {
                if (IsInvalidCommand(value))
                {
                    _Current = DataPrepUICommandInfo.GetNullCommandInfo();
                    return;
                }

                _Current = GetUpdatedCommandInfoMeta(value) ?? DataPrepUICommandInfo.Null;
            }
        }

        /// <summary>
        /// Position of the first entry whose text and CommandIndex equal those of Current; callers
        /// treat -1 as no match, which includes a null Current, whose index is taken as -1.
        /// </summary>
        public int CurrentCommandIndex =>
            UICommandList.IndexOf(item => DoesCommandInfosMatch(Current, item));

        /// <summary>
        /// Null when there is no current entry or the current entry is the last one.
        /// </summary>
        public DataPrepUICommandInfo Next
        {
            get
            {
                var currentIndex = CurrentCommandIndex;

                if (currentIndex < 0 || currentIndex + 1 >= UICommandList.Count)
                {
                    return null;
                }

                return UICommandList[currentIndex + 1];
            }
        }

        /// <summary>
        /// Null when the current entry is first, or when there is no current entry (index -1 gives
        /// -2).
        /// </summary>
        public DataPrepUICommandInfo Previous
        {
            get
            {
                var currentIndex = CurrentCommandIndex;

                if (currentIndex - 1 < 0)
                {
                    return null;
                }

                return UICommandList[currentIndex - 1];
            }
        }

        /// <summary>
        /// Gate read by CanTransactionProcess; when false every deposit is dropped.
        /// </summary>
        private bool ShouldControllerProcessTransaction { get; set; } = true;
        /// <summary>
        /// Re-entrancy guard: a deposit made while another is being applied or broadcast is
        /// ignored.
        /// </summary>
        private bool CurrentlyProcessingTransaction { get; set; } = false;
        public bool IsCommandBeingAdded { get; set; } = false;

        #region Current IMetaControlDesignerManager

        /// <summary>
        /// Resolved through the selected document on each access, so it is null whenever the
        /// selected document is not a dataprep window.
        /// </summary>
        private AtlEditorManagerWPF EditorManager =>
            DocumentWindowDataprep?.Editor.EditorManager as AtlEditorManagerWPF;

        #endregion

        private DocumentWindowDataprepWPF DocumentWindowDataprep =>
            IdeManager.Instance.SelectedDocument as DocumentWindowDataprepWPF;

        private DataprepDocument DataprepDocument => DocumentWindowDataprep?.Dataprep;
        private DataPrepMainPanel.DataPrepMainPanelWPF MainPanel => DocumentWindowDataprep?.DataPrepMainPanel;

        private DataPrepPropertyControl.DataPrepPropertiesControlWPF PropertiesControl =>
            MainPanel?.PropertiesControl;

        private DataPrepScriptsPanelWPF ScriptsPanel => MainPanel?.ScriptsPanel;

        /// <summary>
        /// Builds the list from the selected window's script at construction time, then follows
        /// document switches and list changes.
        /// </summary>
        public AtlCommandEditorController()
        {
            BuildCommandListFromScript();
            IdeManager.Instance.SelectedDocumentChanged += IdeManager_SelectedDocumentChanged;
            UICommandList.CollectionChanged += UICommandListOnCollectionChanged;
        }

        /// <summary>
        /// Copies state from another controller into a new collection that holds the same entry
        /// objects. It registers no event handlers, so this instance does not react to document
        /// switches or list changes. A null source leaves the default empty list.
        /// </summary>
        public AtlCommandEditorController(AtlCommandEditorController other)
        {
            if (other == null) return;
            UICommandList = new ObservableCollection<DataPrepUICommandInfo>(other.UICommandList);
            Observers = other.Observers != null ? new List<IDocumentObserver>(other.Observers) : null;
            _Current = other._Current != null ? new DataPrepUICommandInfo(other._Current) : null;
            VariablesData = other.VariablesData;
            ShouldControllerProcessTransaction = other.ShouldControllerProcessTransaction;
            CurrentlyProcessingTransaction = other.CurrentlyProcessingTransaction;
        }

        public bool IsNoCommandsPresent()
        {
            // The list is set by its initializer or the copy constructor, so in practice this
            // reports an empty list.
            return UICommandList?.Count == 0;
        }

        public void AddDataPrepInitialMessage()
        {
            DocumentWindowDataprep?.PrintMessageOnMainGrid(Localizable.Strings.ImportDatasetToGetStartedWithDataprep);
        }

        private void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs documentWindowsEventArgs)
        {
            // Switching to a non-dataprep document keeps the previous observer registration
            // untouched.
            if (DocumentWindowDataprep is null)
            {
                return;
            }

            InitializeAndAddObservers();
        }

        private void InitializeObservers()
        {
            // Built from the current window's editor, main panel and properties control; any of
            // them may be null.
            Observers = new List<IDocumentObserver>
            {
                DocumentWindowDataprep?.AtlEditor,
                MainPanel,
                PropertiesControl
            };
        }

        private void AddObserversToDocument()
        {
            if (Observers == null)
            {
                return;
            }

            foreach (var item in Observers)
            {
                DataprepDocument?.AddObserver(item);
            }
        }

        /// <summary>
        /// Removal runs on the freshly built list, so the objects taken off the document are the
        /// ones about to be added, which keeps a repeated call from registering them twice.
        /// </summary>
        public void InitializeAndAddObservers()
        {
            InitializeObservers();
            RemoveObserversFromDocument();
            AddObserversToDocument();
        }

        public void RemoveObserversFromDocument()
        {
            if (Observers == null)
            {
                return;
            }

            foreach (var item in Observers)
            {
                DataprepDocument?.RemoveObserver(item);
            }
        }

        public void AddOnlyMainPanelAsObserver()
        {
            DataprepDocument?.AddObserver(MainPanel);
        }

        public void RemoveUndoManagerFromObservers()
        {
            DataprepDocument?.RemoveObserverType(typeof(UndoManager));
        }

        public void AddUndoManagerToObservers()
        {
            DataprepDocument?.AddUndoManager();
        }

        public void AddOnlyEditorAsObserver()
        {
            DataprepDocument?.AddObserver(DocumentWindowDataprep?.AtlEditor);
        }

        /// <summary>
        /// An info counts as invalid when it is null, has no command text or has a negative
        /// CommandIndex.
        /// </summary>
        private bool IsInvalidCommand(DataPrepUICommandInfo commandInfo)
        {
            return commandInfo == null
                   || string.IsNullOrEmpty(commandInfo.CommandText)
                   || commandInfo.CommandIndex < 0;
        }

        public void UpdateDataPrepUiCommandInfoList(IEnumerable<AtlCommandInfo> commandInfos,
            IEnumerable<AtlCommand> commands,
            IDataObject variableData = null)
        { 
            UpdateCommandListAndVariableData(commandInfos, commands, variableData);
        }

        private void UpdateCommandListAndVariableData(IEnumerable<AtlCommandInfo> commandInfos,
            IEnumerable<AtlCommand> commands,
            IDataObject variableData = null)
        {
            // Empty meta falls back to config variables, or an empty CDataObject when there are
            // none. A null argument is stored as null, because the lifted comparison with zero is
            // false.
            VariablesData = variableData?.Meta.Elements.Count == 0
                ? GetConfigVariables() ?? new CDataObject()
                : variableData;


            // Captured before the list is cleared and Current is reset, since both would make the
            // lookup return -1.
            var temporaryStoreForIndex = CurrentCommandIndex;
            // Collapse flags are kept by position so the rebuilt entries can reuse them.
            var isCollapsedList = UICommandList.Select(command => command.IsCollapsed).ToList();
            ControlExtensions.InvokeOnUiThreadIfRequired(() => UICommandList.Clear());
            Current = DataPrepUICommandInfo.GetNullCommandInfo();
            int index = 0;
            var atlCommandInfos = commandInfos as AtlCommandInfo[] ?? commandInfos.ToArray();
            var atlCommands = commands as AtlCommand[] ?? commands.ToArray();
            // With no commands the list stays empty and Current stays the null command info.
            if (!atlCommandInfos.Any() && !atlCommands.Any())
            {
                return;
            }

            var temporaryCommandInfoList = new List<DataPrepUICommandInfo>();

            // Commands are paired with command infos by position, so commands must hold at least
            // as many elements as command infos; otherwise the span indexer throws.
            var commandInfoSpan = new ReadOnlySpan<AtlCommandInfo>(atlCommandInfos);
            var commandsSpan = new ReadOnlySpan<AtlCommand>(atlCommands);

            for (var commandInfoIndex = 0; commandInfoIndex < commandInfoSpan.Length; commandInfoIndex++)
            {
                var atlCommandInfo = commandInfoSpan[commandInfoIndex];
                var atlCommand = commandsSpan[commandInfoIndex];
                // The shared counter gives consecutive CommandIndex values 0, 1, 2 and so on,
                // matching list positions.
                var dataPrepUiCommandInfo = BuildDataPrepUiCommandInfo(atlCommandInfo, atlCommand, ref index);
                // Example: an old list of 3 entries and a new one of 5 give entries 0 to 2 the old
                // flags, while entries 3 and 4 keep their defaults.
                dataPrepUiCommandInfo.IsCollapsed = isCollapsedList.Count > commandInfoIndex
                    ? isCollapsedList[commandInfoIndex]
                    : dataPrepUiCommandInfo.IsCollapsed;
                temporaryCommandInfoList.Add(dataPrepUiCommandInfo);
            }

            // Repopulated on the UI thread because the collection is bound to UI; each Add raises
            // CollectionChanged, which refreshes the scripts panel.
            ControlExtensions.InvokeOnUiThreadIfRequired(() =>
            {
                UICommandList.Clear();
                foreach (var commandInfo in temporaryCommandInfoList)
                {
                    UICommandList.Add(commandInfo);
                }

                // Restores the old position when it still exists, otherwise selects the last
                // entry. Example: old index 4 with 3 new entries selects entry 2; old index 1 with
                // 3 entries selects entry 1.
                if (temporaryStoreForIndex == -1 || temporaryStoreForIndex >= UICommandList.Count)
                {
                    if (UICommandList.Count > 0)
                    {
                        Current = UICommandList[UICommandList.Count - 1];
                    }
                }
                else
                {
                    Current = UICommandList[temporaryStoreForIndex];
                }
            });
        }

        /// <summary>
        /// Each list change asks the scripts panel, if one exists, to refresh its command display.
        /// </summary>
        private void UICommandListOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ScriptsPanel == null) return;

            ScriptsPanel.UpdateUiCommandInfo();
        }

        /// <summary>
        /// Returns null when the script has no archive or the archive defines no config parameters.
        /// Otherwise the parameters' meta elements form the object's schema and each parameter
        /// value is set under its name.
        /// </summary>
        private CDataObject GetConfigVariables()
        {
            var archive = EditorManager?.Script?.Archive;

            if (archive == null)
            {
                return null;
            }

            var configFileReader = new AtlConfigParameterProcessor(archive);
            var configParameterMetaElements = configFileReader.GetConfigParameterMetaElements();

            var atlConfigParameterProcessors = configParameterMetaElements as IMetaElement[]
                                               ?? configParameterMetaElements.ToArray();
            if (!atlConfigParameterProcessors.Any())
            {
                return null;
            }

            var configVariableData = new CDataObject(new AtlMetaObject(atlConfigParameterProcessors));
            configFileReader.ConfigFileParameters.ForEach(configFileParameter =>
            {
                configVariableData.SetValue(configFileParameter.Name, configFileParameter.Value);
            });

            return configVariableData;
        }

        public CDataObject GetterConfigVariables()
        {
            return GetConfigVariables();
        }

        /// <summary>
        /// The counter is post-incremented, so the first call yields index 0 and leaves the counter
        /// at 1.
        /// </summary>
        private static DataPrepUICommandInfo BuildDataPrepUiCommandInfo(AtlCommandInfo atlCommandInfo,
            AtlCommand atlCommand, ref int index)
        {
            var commandText = atlCommand.GenerateCode();
            var commandIndex = index++;

            var dataPrepUiCommandInfo = new DataPrepUICommandInfo(atlCommandInfo)
            { CommandText = commandText, CommandIndex = commandIndex, Command = atlCommand };

            return dataPrepUiCommandInfo;
        }

        /// <summary>
        /// Copies IsCollapsed and IsSelected from the existing command with the same command text;
        /// if none exists, the command is marked as selected and expanded.
        /// </summary>
        /// <param name="dataPrepUiCommandInfo"></param>
        private void UpdateDataPrepUiCommandInfoUiState(DataPrepUICommandInfo dataPrepUiCommandInfo)
        {
            // With an empty list the info is returned unchanged, not marked as selected.
            if (UICommandList.Count <= 0)
            {
                return;
            }

            // Matches on command text only; the first entry with equal text supplies the state.
            for (var index = 0; index < UICommandList.Count; index++)
            {
                var existingCommandInfo = UICommandList[index];
                if (existingCommandInfo.CommandText != dataPrepUiCommandInfo.CommandText)
                {
                    continue;
                }

                dataPrepUiCommandInfo.IsCollapsed = existingCommandInfo.IsCollapsed;
                dataPrepUiCommandInfo.IsSelected = existingCommandInfo.IsSelected;
                return;
            }

            dataPrepUiCommandInfo.IsSelected = true;
            dataPrepUiCommandInfo.IsCollapsed = false;
        }

        /// <summary>
        /// Does nothing when no script can be obtained, even after compiling.
        /// </summary>
        private void BuildCommandListFromScript()
        {
            var script = GetScript();

            if (script == null)
            {
                return;
            }

            UpdateCommandListAndVariableData(script.CommandInfos, script.Commands);
        }

        private AtlScript GetScript()
        {
            // Uses the already compiled script when present; otherwise compiles once and reads it
            // again, which can still give null.
            var atlScript = EditorManager?.ScriptInfo?.Script;
            if (atlScript != null)
            {
                return atlScript;
            }

            EditorManager?.Compile();
            atlScript = EditorManager?.ScriptInfo?.Script;

            return atlScript;
        }

        /// <summary>
        /// Returns the null command info when the current entry is first or there is no current
        /// entry (-1 gives -2).
        /// </summary>
        private DataPrepUICommandInfo GetPreviousCommandInfo()
        {
            if (CurrentCommandIndex == 0)
            {
                return DataPrepUICommandInfo.Null;
            }

            var previousIndex = CurrentCommandIndex - 1;

            if (previousIndex < 0)
            {
                return DataPrepUICommandInfo.Null;
            }

            return UICommandList[previousIndex];
        }

        private DataPrepUICommandInfo GetCurrentDataPrepUiCommandInfo()
        {
            // Falls back to the last list entry, or the null command info for an empty list, when
            // Current is missing or wraps no real command. The result is a copy, so later changes
            // do not touch Current or the list.
            var commandShouldBeNull = Current == null || Current.Command is AtlNullCommand or null;
            var commandInfo = new DataPrepUICommandInfo(commandShouldBeNull ? GetLastCommandInfo() : Current);

            return commandInfo;
        }

        /// <summary>
        /// Text made only of whitespace counts as a null command.
        /// </summary>
        private static bool IsNullCommand(ReadOnlySpan<char> atlCommandText)
        {
            return atlCommandText.IsEmpty || atlCommandText.Trim().IsEmpty;
        }

        /// <summary>
        /// Determines whether the atl script contains "read command" in its commands list, even if there are semantic
        /// errors in that command.
        /// </summary>
        /// <param name="isSemanticErrorsAllowed">If "true" the method will return "true" if there are semantic errors in
        /// the "read command"; otherwise, only returns "true" if the "read" command contains no errors.
        /// </param>
        /// <returns></returns>
        public bool HasReadCommand(bool isSemanticErrorsAllowed = false)
        {
            if (UICommandList.Count > 0)
            {
                if (!isSemanticErrorsAllowed)
                {
                    return HasReadCommandWithoutAnyErrors();
                }

                return HasReadCommandWithError();
            }

            return false;
        }

        private bool HasReadCommandWithError()
        {
            // Counts any read command, whatever its messages contain.
            return UICommandList.Any(item => item.Command is AtlRead);
        }

        private bool HasReadCommandWithoutAnyErrors()
        {
            // Only a read command whose messages report no errors counts.
            return UICommandList.Any(item => item.Command is AtlRead && !item.Command.Messages.HasErrors);
        }

        /// <inheritdoc/>
        public void SetShouldProcessTransaction(bool shouldProcessTransaction)
        {
            ShouldControllerProcessTransaction = shouldProcessTransaction;
        }

        /// <summary>
        /// Mutates the info it is given, which callers pass as a copy. The incremented index puts
        /// the new command after the current one: a current entry at index 2 yields an info with
        /// index 3. Current becomes the transaction's Before.
        /// </summary>
        private DataPrepTransaction PrepareTransaction(DataPrepUICommandInfo currentCommandInfo, string commandText)
        {
            currentCommandInfo.CommandText = commandText;
            currentCommandInfo.CommandIndex += 1;
            var transaction = BuildDataPrepTransaction(Current ?? DataPrepUICommandInfo.Null, currentCommandInfo);

            return transaction;
        }

        /// <summary>
        /// Strips snippet markers: "$&lt;col&gt;$" becomes "col" and "[&lt;x&gt;]" becomes "[x]".
        /// </summary>
        private static string RemoveSnippetsPlaceHolders(string commandText)
        {
            return commandText
                .Replace("$<", string.Empty).Replace(">$", string.Empty)
                .Replace("[<", "[").Replace(">]", "]");
        }

        /// <summary>
        /// Concatenates the text of every entry up to and including the current one, with no
        /// separator; empty when there is no current entry.
        /// </summary>
        public string GetCommandsTextTillCurrent()
        {
            var script = new StringBuilder();
            var currentIndex = CurrentCommandIndex;

            if (currentIndex == -1)
            {
                return string.Empty;
            }

            for (var i = 0; i <= currentIndex; i++)
            {
                script.Append(UICommandList[i].CommandText);
            }

            return script.ToString();
        }

        /// <summary>
        /// The info is copied and given fallback meta first, then looked up in the list by its text
        /// and CommandIndex.
        /// </summary>
        private DataPrepUICommandInfo GetScriptCommand(DataPrepUICommandInfo uiCommandInfo)
        {
            uiCommandInfo = CoalesceDataPrepUiCommandInfo(uiCommandInfo);
            var commandText = uiCommandInfo.CommandText ?? string.Empty;
            var commandTextMemory = commandText.AsSpan();
            var commandIndex = uiCommandInfo.CommandIndex;

            return GetScriptCommand(commandTextMemory, commandIndex);
        }

      /// <summary>
      /// The method removes [< and >] occurrences within commands.
      /// </summary>
      /// <param name="commandText"></param>
      /// <returns></returns>
        private string RemoveAngularBraces(string commandText)
        {
            // Lazy groups keep each match to the nearest closing brace: "[<a>];" becomes "[a];"
            // and "<b>;" becomes "b;".
            return Regex.Replace(commandText, @"\[<(.+?)>\];|<(.+?)>;", match =>
            {
                return match.Groups[1].Success ? $"[{match.Groups[1].Value}];" : $"{match.Groups[2].Value};";
            });
        }
        /// <summary>
        /// Has side effects: clears the selection flag on every list entry and sets it on the given
        /// info. It returns a copy whose dataset, variables and named datasets come from the entry
        /// just before the command's index, so CommandIndex 3 takes meta from entry 2, while index
        /// 0 takes entry 0. An index past the list end returns the given info itself.
        /// </summary>
        private DataPrepUICommandInfo GetUpdatedCommandInfoMeta(DataPrepUICommandInfo commandInfo)
        {
            if (commandInfo == null || IsInvalidCommand(commandInfo))
            {
                return commandInfo;
            }

            ClearSelectedCommands();
            commandInfo.IsSelected = true;

            var newCommandInfo = new DataPrepUICommandInfo(commandInfo);

            var index = commandInfo.CommandIndex > 0 ? commandInfo.CommandIndex - 1 : commandInfo.CommandIndex;
            if (index >= UICommandList.Count)
            {
                return commandInfo;
            }

            var dataPrepUiCommandInfo = UICommandList[index];
            newCommandInfo.Dataset = dataPrepUiCommandInfo.Dataset;
            newCommandInfo.Variables = dataPrepUiCommandInfo.Variables;
            newCommandInfo.NamedDatasets = dataPrepUiCommandInfo.NamedDatasets;

            return newCommandInfo;
        }

        /// <summary>
        /// Defaults to Current; does nothing when neither is available.
        /// </summary>
        public void RemoveCurrentCommand(DataPrepUICommandInfo uiCommandInfo = null)
        {
            if (uiCommandInfo == null)
            {
                uiCommandInfo = Current;
            }

            if (uiCommandInfo == null)
            {
                return;
            }

            // Select command so that when Undo is performed, the row gets selected (GA-21879)
            SelectCommand(uiCommandInfo);

            // Deleting is recorded with the null command info as Before, which makes
            // SetCurrentAfterDeleting choose the new current entry by position.
            var txnDescription = $"Removing command, \"{uiCommandInfo.CommandName}\"";
            var dataPrepTransaction = uiCommandInfo.BuildDataPrepTransaction(
                DataPrepUICommandInfo.GetNullCommandInfo(), DataPrepActionType.DeleteCommand, txnDescription);

            DepositTransaction(dataPrepTransaction);
        }

        /// <summary>
        /// The info must not be null. Unless the check is skipped, selecting the info already held
        /// as Current produces no transaction.
        /// </summary>
        public void SelectCommand(DataPrepUICommandInfo uiCommandInfo, bool ignoreCurrentCheck = false)
        {
            if (!ignoreCurrentCheck && uiCommandInfo.Equals(Current))
            {
                return;
            }

            var txnDescription = $"Populating DataPrep Properties with command, \"{uiCommandInfo.CommandName}\"";
            var currentUiCommandInfo = Current ?? DataPrepUICommandInfo.GetNullCommandInfo();
            var dataPrepTransaction = uiCommandInfo.BuildDataPrepTransaction(currentUiCommandInfo,
                DataPrepActionType.CommandSelected, txnDescription);

            DepositTransaction(dataPrepTransaction);
        }

        private void ClearSelectedCommands()
        {
            foreach (var uiCommand in UICommandList)
            {
                uiCommand.IsSelected = false;
            }
        }

        /// <summary>
        /// Order matters: the gate is checked and its event raised first, then the cast, which
        /// throws for anything other than a DataPrepTransaction, then the re-entrancy guard. The
        /// list is changed before observers are notified, so observers see the updated list and the
        /// transaction's adjusted Current.
        /// </summary>
        public void DepositTransaction(DocumentTransactionBase transaction, int index = -1)
        {
            if (!CanTransactionProcess())
            {
                return;
            }

            var dataPrepTransaction = (DataPrepTransaction)transaction;
            if (CurrentlyProcessingTransaction)
            {
                return;
            }

            CurrentlyProcessingTransaction = true;

            PerformAction(dataPrepTransaction, index);
            NotifyObservers(dataPrepTransaction);

            CurrentlyProcessingTransaction = false;
        }

        /// <summary>
        /// Turns a parsed command into an add transaction placed after the current entry, or at the
        /// given index when one is passed. Null commands and null-command objects are ignored.
        /// </summary>
        public void DepositTransaction(AtlCommand command, int index = -1)
        {
            var currentDataPrepUiCommandInfo = GetCurrentDataPrepUiCommandInfo();

            if (command is AtlNullCommand or null)
            {
                return;
            }

            var commandText = RemoveSnippetsPlaceHolders(command.GenerateCode());

            // Brace removal applies only to the three listed command types.
            if (RemoveBracesExceptForSelectiveCommands(command))
            {
                commandText = RemoveAngularBraces(commandText);
            }

            var transaction = PrepareTransaction(currentDataPrepUiCommandInfo, commandText);

            DepositTransaction(transaction, index);
        }

        /// <summary>
        /// Determines whether the specified command is one of the listed command types whose angular braces are removed.
        /// </summary>
        /// <param name="command">The command object to evaluate.</param>
        /// <returns>
        ///   <c>true</c> if the command is one of the listed types; otherwise, <c>false</c>.
        /// </returns>
        private static bool RemoveBracesExceptForSelectiveCommands(AtlCommand command)
        {
            // Compared by exact runtime type, so subclasses of these types do not count.
            var validCommandTypes = new List<Type>
            {
                typeof(AtlWriteToDelimited), typeof(AtlSplitColumn), typeof(AtlFilter),
            };

            return validCommandTypes.Any(commandToExclude => command.GetType() == commandToExclude);
        }

        /// <summary>
        /// The flag is read after the event is raised, so a handler that calls
        /// SetShouldProcessTransaction changes the outcome of this same call.
        /// </summary>
        private bool CanTransactionProcess()
        {
            if (CanTransactionBeProcessed != null)
            {
                CanTransactionBeProcessed.Invoke(this, ShouldControllerProcessTransaction);
            }

            return ShouldControllerProcessTransaction;
        }

        private void PerformAction(DataPrepTransaction dataPrepTransaction, int index)
        {
            // Every branch updates the list and Current, then replaces the transaction's Current
            // with a copy carrying the preceding entry's meta, which is what observers receive.
            // Action types not listed change nothing, but observers are still notified.
            switch (dataPrepTransaction.ActionType)
            {
                case DataPrepActionType.AddCommand:
                    Current = CommandInserted(dataPrepTransaction.Current, index);

                    var updatedCommandInfo = GetUpdatedCommandInfoMeta(Current);
                    dataPrepTransaction.Current = updatedCommandInfo;
                    break;

                case DataPrepActionType.DeleteCommand:
                    // Order matters: the entry is removed and later indices shifted before the new
                    // current entry is chosen from the shorter list, and Before is then set from
                    // that new Current.
                    CommandDeleted(dataPrepTransaction.Current);
                    SetCurrentAfterDeleting(dataPrepTransaction.Before, dataPrepTransaction.Current);
                    SetBeforeInTxnForPanelPopulation(dataPrepTransaction);

                    var newUpdatedCommandInfo = GetUpdatedCommandInfoMeta(dataPrepTransaction.Current);
                    dataPrepTransaction.Current = newUpdatedCommandInfo;
                    break;

                case DataPrepActionType.ModifyCommand:
                    // The entry at the current position is replaced before Current is set, because
                    // changing Current first could make the old position unfindable.
                    CommandModified(dataPrepTransaction.Current);
                    Current = dataPrepTransaction.Current;

                    var commandInfo = GetUpdatedCommandInfoMeta(dataPrepTransaction.Current);
                    dataPrepTransaction.Current = commandInfo;
                    break;

                case DataPrepActionType.CommandSelected:
                    // Current becomes the list entry matching the selected info's text and index,
                    // or the null command info when none matches.
                    Current = GetScriptCommand(dataPrepTransaction.Current);

                    var infoToUpdate = GetUpdatedCommandInfoMeta(dataPrepTransaction.Current);
                    dataPrepTransaction.Current = infoToUpdate;
                    break;
            }
        }

        private void SetCurrentAfterDeleting(DataPrepUICommandInfo before, DataPrepUICommandInfo current)
        {
            // A null Before picks by position in the shortened list; otherwise Before is looked up
            // by its recorded text and index.
            Current = before.IsNullCommandInfo()
                ? DetermineNewCurrent(current.CommandIndex)
                : GetScriptCommand(before);
        }

        /// <summary>
        /// Example: with 4 entries, deleting index 3 leaves 3 entries, and 3 &gt; 2 selects entry
        /// 2; deleting index 1 selects the entry now at 1, formerly at 2. An empty list gives null.
        /// </summary>
        private DataPrepUICommandInfo DetermineNewCurrent(int deletedCommandIndex)
        {
            DataPrepUICommandInfo newCurrent;

            if (UICommandList.Count == 0)
            {
                newCurrent = null;
            }
            else if (deletedCommandIndex > UICommandList.Count - 1)
            {
                newCurrent = UICommandList[deletedCommandIndex - 1];
            }
            else
            {
                newCurrent = UICommandList[deletedCommandIndex];
            }

            return newCurrent;
        }

        /// <summary>
        /// Updates the `Before` property of the given `DataPrepTransaction` with the current command,
        /// or with the transaction's own `Current` when the current command is a null command.
        /// This is useful in scenarios where the `Before` value needs to be correctly set for UI population purposes.
        /// </summary>
        /// <param name="dataPrepTransaction">The DataPrepTransaction to update.</param>
        private void SetBeforeInTxnForPanelPopulation(DataPrepTransaction dataPrepTransaction) 
        {
            // When Current is null the test is false, so Before becomes null too.
            dataPrepTransaction.Before = Current?.Command is AtlNullCommand ? dataPrepTransaction.Current : Current;
        }

        /// <summary>
        /// Inserts a copy of the command with fallback meta. An index of -1 lets GetInsertionIndex
        /// choose the position. The returned copy's CommandIndex equals its position.
        /// </summary>
        private DataPrepUICommandInfo CommandInserted(DataPrepUICommandInfo command, int index)
        {
            command = CoalesceDataPrepUiCommandInfo(command);
            var insertionIndex = index == -1 ? GetInsertionIndex() : index;
            command.CommandIndex = insertionIndex;
            UICommandList.Insert(insertionIndex, command);

            var count = UICommandList.Count;

            if (insertionIndex == count)
            {
                return command;
            }

            // Entries after the inserted one move up a slot, so their indices grow by one:
            // inserting at 2 into entries 0 to 3 gives the former entries 2 and 3 the indices 3
            // and 4.
            for (var updateIndex = insertionIndex + 1; updateIndex < count; updateIndex++)
            {
                UICommandList[updateIndex].CommandIndex++;
            }

            return command;

            // An index equal to the current position inserts in front of the current entry.
            // Otherwise the command goes right after the current entry, or at the end when there
            // is none: with 4 entries and no current entry, 3 + 1 = 4 appends.
            int GetInsertionIndex()
            {
                int insertionIndex;
                if (command.CommandIndex == CurrentCommandIndex)
                {
                    insertionIndex = CurrentCommandIndex;
                }
                else
                {
                    var currentCommandIndex = CurrentCommandIndex;
                    var count = UICommandList.Count;

                    if (currentCommandIndex == -1)
                    {
                        currentCommandIndex = count - 1;
                    }

                    insertionIndex = currentCommandIndex + 1;
                }

                return insertionIndex;
            }
        }

        /// <summary>
        /// Always returns a new copy. Only when the copy's meta is empty does it take dataset,
        /// variables and named datasets from the current info, or from the previous entry when
        /// pickPreviousMeta is set, and only if that source's meta is not empty as well.
        /// </summary>
        private DataPrepUICommandInfo CoalesceDataPrepUiCommandInfo(DataPrepUICommandInfo command,
            bool pickPreviousMeta = false)
        {
            var tempCommand = new DataPrepUICommandInfo(command);
            if (!IsMetaNull(tempCommand))
            {
                return tempCommand;
            }

            var currentCommandInfo = PickCommandInfo();

            if (IsMetaNull(currentCommandInfo))
            {
                return tempCommand;
            }

            SetMeta();

            return tempCommand;

            void SetMeta()
            {
                tempCommand.Dataset = currentCommandInfo.Dataset;
                tempCommand.Variables = currentCommandInfo.Variables;
                tempCommand.NamedDatasets = currentCommandInfo.NamedDatasets;
            }

            DataPrepUICommandInfo PickCommandInfo()
            {
                return pickPreviousMeta ? GetPreviousCommandInfo() : GetCurrentDataPrepUiCommandInfo();
            }
        }

        /// <summary>
        /// True only when a dataset is present with zero elements and the variables have no name; a
        /// null dataset makes this false, so such a command is never filled in.
        /// </summary>
        private static bool IsMetaNull(DataPrepUICommandInfo command)
        {
            var attributesCount = command.Dataset?.Elements.Count();
            var isAttributesNull = attributesCount.HasValue && attributesCount.Value == 0;

            var isVariablesNull = string.IsNullOrEmpty(command.Variables?.Name);

            return isAttributesNull && isVariablesNull;
        }

        private void CommandModified(DataPrepUICommandInfo current)
        {
            // Without a current entry in range the modification is dropped.
            if (CurrentCommandIndex == -1 || CurrentCommandIndex >= UICommandList.Count)
            {
                return;
            }

            // The replacement takes its missing meta from the entry before the current one and
            // keeps the CommandIndex it arrived with.
            current = CoalesceDataPrepUiCommandInfo(current, pickPreviousMeta: true);
            UICommandList[CurrentCommandIndex] = current;
        }

        /// <summary>
        /// Relies on CommandIndex equalling the list position. Example: deleting index 1 from
        /// entries 0 to 3 leaves the former entries 2 and 3 at positions 1 and 2 with indices
        /// lowered to match.
        /// </summary>
        private void CommandDeleted(DataPrepUICommandInfo deleted)
        {
            UICommandList.RemoveAt(deleted.CommandIndex);
            for (var index = deleted.CommandIndex; index < UICommandList.Count; index++)
            {
                UICommandList[index].CommandIndex--;
            }
        }

        /// <summary>
        /// This function returns the command info based on the instance of the
        /// <see cref="AtlCommand"/> command that was parsed.
        /// </summary>
        /// <param name="atlCommandText"></param>
        /// <param name="commandIndex"></param>
        /// <returns></returns>
        private DataPrepUICommandInfo GetScriptCommand(ReadOnlySpan<char> atlCommandText, int commandIndex)
        {
            if (IsNullCommand(atlCommandText))
            {
                return DataPrepUICommandInfo.Null;
            }

            // The rented array can be longer than requested, so only the first Count slots are
            // searched. It goes back to the pool on both the found and not-found paths.
            var commandList = ArrayPool<DataPrepUICommandInfo>.Shared.Rent(UICommandList.Count);
            UICommandList.CopyTo(commandList, 0);
            var commandSpan = commandList.AsSpan(0, UICommandList.Count);

            for (var iterator = 0; iterator < commandSpan.Length; iterator++)
            {
                ref var uiCommand = ref commandSpan[iterator];

                if (!DoCommandsMatch(atlCommandText, commandIndex, uiCommand))
                {
                    continue;
                }

                var commandInfo = uiCommand;
                ArrayPool<DataPrepUICommandInfo>.Shared.Return(commandList);
                return commandInfo;
            }

            ArrayPool<DataPrepUICommandInfo>.Shared.Return(commandList);
            return DataPrepUICommandInfo.Null;
        }

        /// <summary>
        /// A null first info yields index -1, which never matches.
        /// </summary>
        public bool DoesCommandInfosMatch(DataPrepUICommandInfo firstCommandInfo, DataPrepUICommandInfo secondCommandInfo)
        {
            var commandTextMemory = (firstCommandInfo?.CommandText ?? string.Empty).AsSpan();
            var commandIndex = firstCommandInfo?.CommandIndex ?? -1;

            return DoCommandsMatch(commandTextMemory, commandIndex, secondCommandInfo);
        }

        /// <summary>
        /// Requires exact ordinal text equality and equal CommandIndex. An entry with empty or null
        /// text never matches, since a null string gives an empty span.
        /// </summary>
        private static bool DoCommandsMatch(ReadOnlySpan<char> atlCommandText, int commandIndex, DataPrepUICommandInfo item)
        {
            if (commandIndex == -1)
            {
                return false;
            }

            var itemCommandText = item.CommandText.AsSpan();

            return !itemCommandText.IsEmpty
                   && itemCommandText.Equals(atlCommandText, StringComparison.Ordinal)
                   && item.CommandIndex == commandIndex;
        }

        private void NotifyObservers(DocumentTransactionBase transaction)
        {
            DataprepDocument?.NotifyObservers(transaction);
        }

        /// <summary>
        /// Returns the null command info rather than null for an empty list.
        /// </summary>
        private DataPrepUICommandInfo GetLastCommandInfo() => UICommandList.LastOrDefault() ?? DataPrepUICommandInfo.Null;

        /// <summary>
        /// Always builds an add-command transaction with the given Before and new info.
        /// </summary>
        internal static DataPrepTransaction BuildDataPrepTransaction(DataPrepUICommandInfo beforeDataPrepUiCommandInfo, DataPrepUICommandInfo newDataPrepUiCommandInfo) => new DataPrepTransaction($"Dropped {newDataPrepUiCommandInfo.CommandName} from DataSourceBrowser", beforeDataPrepUiCommandInfo, newDataPrepUiCommandInfo, DataPrepActionType.AddCommand);
    }
}
