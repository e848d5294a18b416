/*
 * Hosts an editor for one field of an LLM prompt, either its user text or its system text, plus a
 * side panel that inserts function calls or context paths wrapped in braces as placeholders.
 * Typing starts a debounce: the first keystroke marks the control as editing, and a dispatcher
 * timer writes the editor text back into Prompt once no key has arrived for
 * MinimumWaitAfterLastKeystroke milliseconds. Replacing Prompt or PromptFieldName commits pending
 * text first. Two toolbar actions clone the selected dataflow document, put this item's data and
 * the prompts the current one depends on into the clone, and run a preview engine on it. Resolve
 * shows the prompt filled from the first input rows, while output runs the whole data and lists
 * the generated values; both read Interpreter's context, so it must be set first.
 */
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using Selmerel.Parser;
using Selmerel.DataTransfer.AIFeatures;

using Selmerel.Transfer.UiSupport;

namespace Selmerel.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Selmerel.Transfer.Dataflow;
    using Selmerel.WindowsControls.Rule_Controls;

    public partial class UserControlInterpolatedPromptExpression : BaseUserControlWPF
    {
        #region Properties
        /// <summary>
        /// Settings of the dataflow item being edited. Previews return null without it, and its
        /// Name selects the action whose item data is replaced in the cloned document.
        /// </summary>
        public DataflowItemDataLlmGeneration ItemData { get; set; }

        private Prompt _prompt = null;

        public NetInterpreter Interpreter
        {
            get
            {
                return _interpreter;
            }

            set
            {
                // The editor and the function list receive the interpreter before BuildTree reads
                // its context. A null value makes that lookup throw, and BuildTree reports this in
                // an error box.
                _interpreter = value;
                this.RuleEditor.Interpreter = value;
                this.listBoxFunctions.Interpreter = value;
                this.BuildTree();
            }
        }

        public Prompt Prompt
        {
            get
            {
                return _prompt;
            }

            set
            {
                // Ending the edit first writes pending editor text into the outgoing prompt,
                // because the commit writes to whatever Prompt holds at that moment; the editor is
                // then reloaded from the new prompt.
                if (Editing)
                {
                    Editing = false;
                }

                _prompt = value;
                RefreshView();
            }
        }

        /// <summary>
        /// Tick period of the debounce timer in milliseconds; the constructor copies it into the
        /// timer once.
        /// </summary>
        public int TimerInterval { get; set; } = 200;

        /// <summary>
        /// Quiet time needed after the last keystroke before a commit. With the defaults, a key at
        /// 0 ms gives ticks at 200, 400 and 600 ms and commits on the 600 ms tick. A further key at
        /// 300 ms moves the commit to the 800 ms tick, where 800 - 300 = 500.
        /// </summary>
        public int MinimumWaitAfterLastKeystroke { get; set; } = 500;
        #endregion

        /// <summary>
        /// Exactly "System", compared case-sensitively, selects SystemText; any other value selects
        /// Text.
        /// </summary>
        private string _promptFieldName = "User";

        public string PromptFieldName
        {
            get
            {
                return _promptFieldName;
            }

            set
            {
                // Pending edits are saved into the field they were typed in before it changes.
                if (Editing)
                {
                    Editing = false;
                }

                _promptFieldName = value;
            }
        }
        /// <summary>
        /// While set, RuleEditorOnDocumentModified ignores modifications, so text written by the
        /// control itself is not counted as a user edit.
        /// </summary>
        private bool _isChangingProgrammatically = false;

        #region Constructors

        public UserControlInterpolatedPromptExpression()
        {
            this.InitializeComponent();

            _Timer = new DispatcherTimer();
            // The timer stays off until the first user edit turns Editing on.
            _Timer.Interval = TimeSpan.FromMilliseconds(TimerInterval);
            _Timer.IsEnabled = false;

            // Handlers are attached only once the control is loaded; OnUnloaded detaches the
            // editor, list and tree double-click handlers again.
            Loaded += (_, _) => AddDelegates();
            SetControlProperties();
        }

        /// <summary>
        /// Assigns the toolbar images and turns on function details; the overload taking a flag
        /// instead locks or unlocks the control around a preview.
        /// </summary>
        private void SetControlProperties()
        {
            ToggleButtonFunctions.Image = Localizable.Images.Function16;
            ToggleButtonResolvePrompt.Image = Localizable.Images.VerifyJson;
            ToggleButtonOutputPrompt.Image = Localizable.Images.DataprepPreviewOutput;
            listBoxFunctions.ShowDetails = true;
        }

        #endregion

        /// <summary>
        /// Empties the editor and resets the label to its neutral text, with the programmatic flag
        /// raised during the change and lowered again before returning.
        /// </summary>
        public void Clear()
        {
            this._isChangingProgrammatically = true;

            this.RuleEditor.Text = String.Empty;
            this.LabelInterpolatedPrompt.Content = "Interpolated Prompt";

            this._isChangingProgrammatically = false;
        }

        /// <summary>
        /// While either preview flag is set, editor modifications are not treated as user edits;
        /// ActivateRuleEditorSnippet clears both.
        /// </summary>
        private bool _showResolvedPrompt;
        private bool _showPreviewOutput;
        private NetInterpreter _interpreter;
        /// <summary>
        /// Engine of the most recent preview, kept so Close can ask it to stop and ShowException
        /// can tell a stopped run from a failed one; null until the first preview creates one.
        /// </summary>
        private IDataViewEngine DataViewEngine;

        #region Methods
        /// <summary>
        /// Blank or null text leaves the editor empty with the neutral label and skips compiling.
        /// Otherwise the text is set, the label names the field, the editor is made writable and
        /// the text is compiled.
        /// </summary>
        private void ActivateRuleEditorSnippet(string prompt)
        {
            Clear();
            if (string.IsNullOrWhiteSpace(prompt))
            {
                return;
            }

            this.RuleEditor.Manager.Editor.WrappedLineIndentAmount = 0;
            this.RuleEditor.Text = prompt;

            UpdateLabelForField();

            // don't show preview on initial load
            _showPreviewOutput = false;
            _showResolvedPrompt = false;
            RuleEditor.editor.IsDocumentReadOnly = false;
            this.RuleEditor.Compile();
        }

        private void UpdateLabelForField()
        {
            this.LabelInterpolatedPrompt.Content = IsEditingSystemText() ? "System Prompt" : "User Prompt";
        }

        private bool IsEditingSystemText()
        {
            return PromptFieldName == "System";
        }

        /// <summary>
        /// Reads the field that PromptFieldName selects; Prompt must be set.
        /// </summary>
        private string GetCurrentFieldValue()
        {
            return IsEditingSystemText() ? Prompt.SystemText : Prompt.Text;
        }

        /// <summary>
        /// Used by the commit in Editing, so the text goes back into the same field it was loaded
        /// from.
        /// </summary>
        private void SetCurrentFieldValue(string value)
        {
            if (IsEditingSystemText())
            {
                Prompt.SystemText = value;
            }
            else
            {
                Prompt.Text = value;
            }
        }

        /// <summary>
        /// Reloads the editor from the selected field of Prompt and refreshes which preview buttons
        /// respond; runs whenever Prompt is replaced.
        /// </summary>
        protected override void RefreshView()
        {
            this._isChangingProgrammatically = true;

            ActivateRuleEditorSnippet(GetCurrentFieldValue());
            UpdatePreviewButtonsVisibility();

            this._isChangingProgrammatically = false;
        }

        /// <summary>
        /// Output preview responds only for the user text. SetControlProperties(false) makes that
        /// button clickable again after every preview, so ToggleButtonOutputPrompt_Click returns
        /// early for system text as well.
        /// </summary>
        private void UpdatePreviewButtonsVisibility()
        {
            var shouldShow = !IsEditingSystemText();
            ToggleButtonOutputPrompt.IsHitTestVisible = shouldShow;
            ToggleButtonResolvePrompt.IsHitTestVisible = true; // Resolution works for both Text and SystemText
        }

        /// <summary>
        /// The label set here is replaced by the field-specific text as soon as RefreshView or the
        /// functions toggle runs.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.GroupBoxFunctions.Header = Localizable.Controls.UserControlExpressionBuilder_groupBoxCompletedPrompts_Text;
            LabelInterpolatedPrompt.Content = Localizable.Controls.UserControlExpressionBuilder_labelInterpolatedPrompt_Text;
            listBoxFunctions.MruTag = Localizable.Controls.UserControlExpressionBuilder_listBoxFunctions_MruTag;
        }

        private void AddDelegates()
        {
            this.RuleEditor.DocumentModified += this.RuleEditorOnDocumentModified;
            listBoxFunctions.ListBoxDoubleClicked += this.ListBoxFunctionsDoubleClick;
            LLMTree.MouseDoubleClick += LLMTree_NodeDoubleClick;
            // Cancels every in-place rename, so tree node names cannot be edited.
            LLMTree.AfterRenameEdit += (sender, e) =>
            {
                e.CancelEdit = true;
            };

            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            RuleEditor.DocumentModified -= RuleEditorOnDocumentModified;
            listBoxFunctions.ListBoxDoubleClicked -= ListBoxFunctionsDoubleClick;
            LLMTree.MouseDoubleClick -= LLMTree_NodeDoubleClick;
            Unloaded -= OnUnloaded;
        }

        private void RuleEditorOnDocumentModified(object sender, EventArgs e)
        {
            // ignore document modifications when programmatically changing the editor.
            if (_isChangingProgrammatically || _showResolvedPrompt || _showPreviewOutput)
            {
                return;
            }

            // The first modification after a quiet period starts an edit, which records the time
            // and starts the timer. Later ones only move the timestamp forward, which pushes the
            // commit back.
            if (!Editing)
            {
                Editing = true;
            }
            else
            {
                _LastChange = DateTime.Now;
            }
        }


        #region Events

        private void ToggleButtonFunctions_OnClick(object sender, QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
        {
            UpdateLabelForField();

            // switch between listbox and tree
            var showFunctions = this.listBoxFunctions.Visibility == Visibility.Visible;
            // Hidden rather than Collapsed keeps the layout space of whichever panel is out of
            // view.
            this.listBoxFunctions.Visibility = showFunctions ? Visibility.Hidden : Visibility.Visible;
            this.LLMTree.Visibility = showFunctions ? Visibility.Visible : Visibility.Hidden;
            // The header shows the completed-prompts text when the tree appears and the functions
            // text when the list appears.
            this.GroupBoxFunctions.Header = showFunctions ?
                Localizable.Controls.UserControlExpressionBuilder_groupBoxCompletedPrompts_Text :
                Localizable.Controls.UserControlExpressionBuilder_groupBoxFunctions_Text;
        }

        private void ListBoxFunctionsDoubleClick(object sender, EventArgs e)
        {
            if (this.listBoxFunctions.SelectedFunction != null)
            {
                // Activate
                var builder = new RuleFunctionSnippetBuilderWPF();
                var snippet = builder.BuildFunctionSnippet(this.listBoxFunctions.SelectedFunction);
                snippet.CodeText = "{" + snippet.CodeText + "}"; // surround with curly braces
                this.RuleEditor.ActivateSnippet(snippet);
            }
        }

        private void LLMTree_NodeDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only an ElementNode with a non-empty FullPath inserts anything; a path P is inserted
            // as the placeholder {P}.
            if (this.LLMTree.SelectedNode is not ElementNode node)
            {
                return;
            }

            var path = node.FullPath;

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            var content = "{" + path + "}";
            var snippet = new CodeSnippet() { CodeText = content };
            this.RuleEditor.ActivateSnippet(snippet);
        }

        private void BuildTree()
        {
            try
            {
                // The tree shows only the interpreter's LLM entry, with its child list and the
                // child list of its first referenced meta object emptied before display. If there
                // is no LLM entry, the tree is left as it was.
                var llmNode = GetLlmNodeNetContextEntry();

                // only include the children that are relevant for this situation
                if (llmNode?.Meta?.Children != null)
                {
                    llmNode.Meta.Children.Clear();
                }

                var children = (llmNode?.Meta?.Referenced[0] as MetaObject)?.Children;

                if (children is not null)
                {
                    children.Clear();
                }

                if (llmNode != null)
                {
                    llmNode.Meta.Children.Clear();
                }

                if (llmNode == null)
                {
                    return;
                }
                // A new context holding just this entry is given to the tree, so the other
                // interpreter entries are not listed.
                var netContext = new NetContext { llmNode, };
                LLMTree.NetContext = netContext;
                LLMTree.ExpandAll();
            }
            catch (Exception ex)
            {
                // Die NetContext hat nicht aufgebaut werden können
                InfoBoxWPF.ShowError(ex.Message);
            }
        }

        private NetContextEntry GetLlmNodeNetContextEntry()
        {
            // Returns the first entry whose ObjectName is exactly "LLM", or null if there is none.
            foreach (NetContextEntry name in Interpreter.Context)
            {
                if (name.ObjectName == "LLM")
                {
                    return name;
                }
            }

            return null;
        }

        private bool IsPreviewAllowed()
        {
            // A preview needs an LLMTemplate entry with meta in the interpreter context and
            // non-empty prompt Text. ValidatePrompt shows a message when the text is missing.
            var node = GetLlmTemplateNetContextEntry();
            var llmMeta = node?.Meta;
            return llmMeta != null && ValidatePrompt(llmMeta);
        }

        private NetContextEntry GetLlmTemplateNetContextEntry()
        {
            // Same search as GetLlmNodeNetContextEntry, for the entry named "LLMTemplate".
            foreach (NetContextEntry name in Interpreter.Context)
            {
                if (name.ObjectName == "LLMTemplate")
                {
                    return name;
                }
            }

            return null;
        }

        private bool ValidateInputOutputLayouts(IMetaObject llmMeta)
        {
            foreach (IMetaObject item in llmMeta.Referenced)
            {
                if (item.Name == "Input" && item.IsEmpty())
                {
                    InfoBoxWPF.ShowMessage(Localizable.Messages.NoInputLayoutfound.Text);
                    return false;
                }

                if (item.Name == "Output" && item.IsEmpty())
                {
                    InfoBoxWPF.ShowMessage(Localizable.Messages.NoOutputLayoutfound.Text);
                    return false;
                }
            }

            return true;
        }

        private bool ValidatePrompt(IMetaObject llmMeta)
        {
            // Text is checked even when the system field is being edited, so resolving a system
            // prompt also requires user text.
            if (string.IsNullOrEmpty(Prompt.Text))
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.NoPromptTextfound.Text);
                return false;
            }

            return true;
        }
        #endregion

        private bool _Editing;
        /// <summary>
        /// Time of the last counted keystroke; the timer compares the current time against it.
        /// </summary>
        public DateTime _LastChange;

        /// <summary>
        /// Setting true starts the debounce; setting false ends it and commits. The Tick handler is
        /// added only on the true branch and removed on the false one, and callers set true only
        /// when not already editing, so at most one subscription exists.
        /// </summary>
        private bool Editing
        {
            get
            {
                return this._Editing;
            }

            set
            {
                _Editing = value;
                if (_Editing == true)
                {
                    _LastChange = DateTime.Now;

                    this._Timer.Tick += new System.EventHandler(this._Timer_Tick);
                    this._Timer.IsEnabled = true;
                    this._Timer.Start();
                }
                else
                {
                    // Commit: stop the timer, compile, then write the editor text into the field
                    // PromptFieldName selects.
                    this._Timer.Stop();
                    this._Timer.IsEnabled = false;
                    this._Timer.Tick -= new System.EventHandler(this._Timer_Tick);
                    this.RuleEditor.Compile();

                    SetCurrentFieldValue(this.RuleEditor.Text);
                }
            }
        }

        private void _Timer_Tick(object sender, System.EventArgs e)
        {
            // Ticks that arrive before the quiet time has passed do nothing.
            if ((DateTime.Now - _LastChange).TotalMilliseconds >= MinimumWaitAfterLastKeystroke)
            {
                this.Editing = false;
            }
        }

        private DispatcherTimer _Timer;

        public void AssignMetaToInterpolatedManager(IMetaObject topMeta)
        {
            // Takes effect only when the editor's manager is an InterpolatedEditorManagerWPF;
            // otherwise the meta is not stored.
            if (this.RuleEditor?.Manager is InterpolatedEditorManagerWPF manager)
            {
                manager.TopMeta = topMeta;
            }
        }

        private async void ToggleButtonResolvePrompt_Click(object sender, QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
        {
            // Locks the editor and buttons, shows the panel with a progress label, then resolves
            // the system or user prompt from the first preview rows. A null result is shown as a
            // fallback message, and the finally block unlocks the controls whether the run
            // succeeds or throws.
            if (!IsPreviewAllowed())
            {
                _showResolvedPrompt = false;
                return;
            }

            try
            {
                SetControlProperties(isPreviewInProgress: true);
                SetLabel("Resolving prompt in progress...");
                ShowOutputPanel();

                var resolvedFormat = IsEditingSystemText()
                    ? await GetResolvedSystemPrompt()
                    : await GetResolvedPrompt();

                SetLabel(IsEditingSystemText() ? "Resolved System Prompt:" : "Resolved Prompt:");
                SetPreviewText(resolvedFormat ?? "Could not resolve prompt.");
            }
            catch (Exception exception)
            {
                ShowException(exception);
                _showResolvedPrompt = false;
            }
            finally
            {
                SetControlProperties(isPreviewInProgress: false);
            }
        }

        private void SetControlProperties(bool isPreviewInProgress)
        {
            // True disables the editor and both preview buttons and shows the progress bar. False
            // reverses this and re-enables both buttons, whichever field is being edited.
            var noPreviewInProgress = !isPreviewInProgress;

            RuleEditor.IsEnabled = noPreviewInProgress;
            this.ToggleButtonOutputPrompt.IsHitTestVisible = noPreviewInProgress;
            this.ToggleButtonResolvePrompt.IsHitTestVisible = noPreviewInProgress;

            // Progress bar visibility
            preivewProgressBar.Visibility = isPreviewInProgress ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ShowOutputPanel()
        {
            this.LabelContainer.Visibility = Visibility.Visible;
            this.RulePreviewEditor.Visibility = Visibility.Visible;
            this.LabelPreviewInterpolatedPrompt.Visibility = Visibility.Visible;
            this.EditorSplitter.Visibility = Visibility.Visible;
        }

        private void SetPreviewText(string promptText)
        {
            // The result is shown read-only with a trailing newline appended.
            RulePreviewEditor.editor.Document.IsReadOnly = true;
            RulePreviewEditor.editor.WrappedLineIndentAmount = 0;
            RulePreviewEditor.Text = promptText + "\n";
        }

        private void SetLabel(string label)
        {
            this.LabelPreviewInterpolatedPrompt.Content = label;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Asks the current engine to stop and hides the preview panel, then unlocks the
            // controls at once without waiting for the running preview. Because the stop request
            // is now set, ShowException stays silent about any error from that run.
            if (DataViewEngine != null)
            {
                DataViewEngine.StopRequested = true;
            }

            this.LabelContainer.Visibility = Visibility.Hidden;
            this.RulePreviewEditor.Visibility = Visibility.Hidden;

            SetControlProperties(isPreviewInProgress: false);
        }

        private async void ToggleButtonOutputPrompt_Click(object sender, QuaneniaSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
        {
            // Preview output is only available for the main Prompt Text, not SystemText
            if (IsEditingSystemText())
            {
                return;
            }

            if (!IsPreviewAllowed())
            {
                _showPreviewOutput = false;
                return;
            }

            try
            {
                SetControlProperties(isPreviewInProgress: true);

                SetLabel("Previewing prompt output...");
                ShowOutputPanel();

                // GetPreviewOutput is started on the thread pool so the whole-data run does not
                // block the UI thread.
                var output = await Task.Run(async () => await GetPreviewOutput());

                SetLabel("Prompt Output:");
                SetPreviewText(output ?? "No output");
            }
            catch (Exception exception)
            {
                ShowException(exception);
                _showPreviewOutput = false;
            }
            finally
            {
                SetControlProperties(isPreviewInProgress: false);
            }
        }

        private void ShowException(Exception ex)
        {
            // Errors are reported only while the label container is visible and an engine exists
            // with no stop request. A hidden container, a stop request, or no engine created yet
            // all return silently.
            if (this.LabelContainer.Visibility == Visibility.Visible)
            {
                if (DataViewEngine is not { StopRequested: false })
                {
                    return;
                }

                SetLabel("Request resulted in errors");
                InfoBoxWPF.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Returns null when there is no item data, no selected dataflow document, or no preview
        /// data. Otherwise it runs the whole data and turns the output of the first row into text,
        /// one value per line.
        /// </summary>
        private async Task<string> GetPreviewOutput()
        {
            // Output preview only applies to the main Prompt to check if JSON validation passes
            // and assign the result to the custom output schema.
            if (ItemData == null)
            {
                return null;
            }

            // Temporarily disable evaluation metrics while the preview runs.
            var originalEvalMetrics = ItemData.AiSdkOptions.EvaluationMetrics;
            ItemData.AiSdkOptions.EvaluationMetrics = false;
            
            AObject data;
            try
            {
                data = await Task.Run(async () => await GetPreviewData(DataPreviewType.WholeData));
            }
            finally
            {
                ItemData.AiSdkOptions.EvaluationMetrics = originalEvalMetrics;
            }

            if (data == null)
            {
                return null;
            }

            // Every row is converted, the first is kept, and its second referenced object is the
            // output. When there are no rows, First throws and the click handler reports the
            // error.
            var outputObject = data.rows.Select(row => row.ToDataObject(row.aType.ToMeta())).ToList().First().GetReferenced(1);

            var previewResultRows = outputObject.GetValues().ToList();

            //from json results it is a unnamed cdataobject with 2 referenced items where the 2nd item is an array or text
            //from marked text results the first item is a text field and the second is the array or text
            if (outputObject is CDataObject { } outputCdataObject && outputCdataObject.Referenced.Count() > 0)
            {
                previewResultRows.Add(outputCdataObject.Referenced[^1].GetValues().First());
            }

            var resultBuilder = new StringBuilder();

            // Each value becomes one line, and a null value becomes an empty line: the values "a"
            // and null give "a\n\n".
            foreach (var resultRow in previewResultRows)
            {
                resultBuilder.Append(resultRow?.ToString() + "\n");
            }

            return resultBuilder.ToString();
        }

        /// <summary>
        /// Returns null unless ItemData is set and the selected IDE document is a diagram window
        /// whose current instance is a DataflowDocument. The run works on the result of
        /// CloneWithXmlSerialization, not on currentInstance itself. The engine is stored in
        /// DataViewEngine before it runs, so Close can stop it.
        /// </summary>
        private async Task<AObject> GetPreviewData(DataPreviewType previewType)
        {
            if (ItemData == null)
            {
                return null;
            }

            var dataflowWindow = IdeManager.Instance.SelectedDocument as DocumentWindowDiagramWpf;
            if (dataflowWindow == null)
            {
                return null;
            }

            var currentInstance = dataflowWindow.CurrentInstance as DataflowDocument;
            if (currentInstance == null)
            {
                return null;
            }

            var document = XmlConverter.CloneWithXmlSerialization<DataflowDocument>(currentInstance, false);
            ReBuildRequiredOutputPrompts(document);
            DataViewEngine = new DataflowPreviewEngine(document, ItemData.Name,
                previewType, false);
            return await Task.Run(() => DataViewEngine.GetViewData());
        }

        /// <summary>
        /// Puts a clone of this control's ItemData into the action with the same name, so the
        /// preview uses the item data held here, then trims its prompts to the chain the current
        /// prompt needs. If no action matches, the document is left unchanged.
        /// </summary>
        private void ReBuildRequiredOutputPrompts(DataflowDocument document)
        {
            var allFlowActions = document.Actions;
            var flowAction = allFlowActions.FirstOrDefault(a => a.Name == ItemData.Name);

            if (flowAction == null)
            {
                return;
            }

            flowAction.ItemData = XmlConverter.CloneWithXmlSerialization<DataflowItemDataLlmGeneration>(ItemData, false);

            if (flowAction.ItemData is DataflowItemDataLlmGeneration dataItem)
            {
                ReBuildRequiredOutputPrompts(dataItem.Prompts);
            }

            document.Update(flowAction);
        }

        /// <summary>
        /// Keeps only the current prompt plus the unbroken run of earlier prompts it depends on
        /// through LLM.LastPrompt.Result, and enables every prompt it keeps. Example: for prompts
        /// A, B, C with C current, if C references the last result and B does not, the list becomes
        /// B, C. If C has no such reference, the list becomes C alone.
        /// </summary>
        private void ReBuildRequiredOutputPrompts(PromptList prompts)
        {
            var lastResultMetaPath = "LLM.LastPrompt.Result";
            // If Prompt.Name is not in the list, FindIndex gives -1 and prompts[-1] throws, which
            // the calling click handler reports.
            var currentIndex = prompts.FindIndex(p => p.Name == Prompt.Name);

            var requiredPrompts = GetRequiredPrompts(currentIndex);
            requiredPrompts.ForEach(prompt => prompt.IsEnabled = true);

            prompts.Clear();
            prompts.AddRange(requiredPrompts);
            return;

            // recursively get the all required prompts i.e. if a prompt is referencing gather all the required ones above.
            List<Prompt> GetRequiredPrompts(int currentIndex)
            {
                // Only each prompt's Text is checked for the reference, verified against the
                // display meta of the live ItemData.
                var currentPromptReferences = PromptVerifier.Verify(prompts[currentIndex].Text, ItemData.GetDisplayMeta(), Interpreter);

                // no more prompts to verify
                if (currentIndex == 0 || !currentPromptReferences.Any(it => it.ExpressionText == lastResultMetaPath))
                {
                    return [prompts[currentIndex]];
                }

                var previousPrompts = GetRequiredPrompts(currentIndex - 1);
                previousPrompts.Add(prompts[currentIndex]);

                return previousPrompts;
            }
        }

        private async Task<string> GetResolvedPrompt()
        {
            return await GetResolvedPromptInternal((processor, records) =>
                processor.PreviewResolvedPrompt(records, Prompt.Name));
        }

        private async Task<string> GetResolvedSystemPrompt()
        {
            return await GetResolvedPromptInternal((processor, records) =>
                processor.PreviewResolvedSystemPrompt(records, Prompt.Name));
        }

        /// <summary>
        /// Shared by both resolve actions. It loads only the first preview rows, builds a processor
        /// from the live ItemData and calls the given resolver on the thread pool. The rows are
        /// converted lazily, so conversion also happens there. Returns null when there is no item
        /// data or no preview data.
        /// </summary>
        private async Task<string> GetResolvedPromptInternal(
            Func<LlmTemplateRunProcessor, System.Collections.Generic.IEnumerable<Selmerel.Core.IDataObject>, string> resolver)
        {
            if (this.ItemData == null)
            {
                return null;
            }

            var data = await GetPreviewData(DataPreviewType.FirstLines);
            if (data == null)
            {
                return null;
            }

            var inputRecords = data.rows.Select(row => row.ToDataObject(row.aType.ToMeta()));
            var processor = new LlmTemplateRunProcessor(ItemData);

            return await Task.Run(() => resolver(processor, inputRecords));
        }

        #endregion
    }
}
