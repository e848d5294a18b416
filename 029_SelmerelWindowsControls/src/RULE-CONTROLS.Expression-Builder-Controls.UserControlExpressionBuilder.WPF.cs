/*
 * Provides a WPF control for writing an expression in a syntax editor, inserting functions and
 * object names from side lists, compiling the text and reporting whether it compiled and its
 * return type fits. It also defines editor IntelliPrompt helpers for snippet sorting, completion
 * lists, parameter tips and quick info. Setting a non-null Interpreter runs Init, which puts the
 * editor into its panel, prunes the interpreter context and binds the object tree. Until then
 * ruleEditor is null, so Expression, Clear, UpdateStatus and the double-click and compile handlers
 * need Interpreter set first. Editor text changes restart a 500 ms timer whose Compile call raises
 * ErrorInfoModified, and UpdateStatus then sets the status and message labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Parser_Files;
using Selmerel.WindowsControls.Rule_Controls;
using Application = System.Windows.Application;
namespace Selmerel.WindowsControls
{
    public partial class UserControlExpressionBuilderWPF: BaseUserControlWPF
    {
        /// <summary>
        /// The editor instance that AddRuleEditor copies into ruleEditor and places in the panel,
        /// so a replacement assigned before Interpreter is set is the one that gets used.
        /// </summary>
        public ExpressionEditorWPF RULEEDITOR { get; set; } = new ExpressionEditorWPF();
        /// <summary>
        /// Null until AddRuleEditor runs from Init; most members below dereference it.
        /// </summary>
        public ExpressionEditorWPF ruleEditor;
        /// <summary>
        /// When true, every error-free UpdateStatus overwrites ReturnType with bool before the type
        /// check.
        /// </summary>
        public bool IsBoolean;
        public static readonly string CompiledString = Strings.Successful;
        public static readonly string NotCompiledString = Strings.NotCompiled;
        public static readonly string ALL = Strings.AllWithLtGt;

        /// <summary>
        /// Backing field for CompileStatus, whose setter also refreshes the status label.
        /// </summary>
        private CompileStatus _compileStatus;
        private NetInterpreter _interpreter;

        private string _CompileErrorDetail;
        /// <summary>
        /// One-shot timer that is restarted on every text change, so Compile runs once, 500 ms
        /// after the last edit.
        /// </summary>
        private System.Timers.Timer _compileDebounceTimer;

        /// <summary>
        /// True only while Clear resets the editor and runtime error text.
        /// </summary>
        protected bool _IsChangingProgrammatically;

        /// <summary>
        /// Each row is a (from, to) pair that CanConvertToType accepts besides any conversion to
        /// string: int to double passes, double to int does not.
        /// </summary>
        private static readonly Type[,] ConvertMatrix = new[,]
        {
            {typeof(int), typeof(double)},
            {typeof(long), typeof(double)}
        };

        public UserControlExpressionBuilderWPF()
        {
            InitializeComponent();

            AddDelegates();
            InitializeDebounceTimer();
        }

        private void InitializeDebounceTimer()
        {
            // The interval is in milliseconds, and AutoReset false makes each Start produce at
            // most one Elapsed.
            _compileDebounceTimer = new System.Timers.Timer(500);
            _compileDebounceTimer.AutoReset = false;
            // Elapsed runs on a thread-pool thread, so Compile is marshalled to the application
            // dispatcher because the editor is a WPF control; Invoke blocks the timer thread until
            // the compile returns.
            _compileDebounceTimer.Elapsed += (s, e) =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ruleEditor.Compile();
                });
            };
        }

        #region Accessors

        [Browsable(false)]
        public string CompileError
        {
            // Shares the message label with UpdateStatus, so the next status update overwrites a
            // value set here.
            get { return labelMessage.Text; }
            set { labelMessage.Text = value; }
        }

        public Type ReturnType { get; set; }

        [Browsable(false)]
        public virtual NetInterpreter Interpreter
        {
            get { return _interpreter; }
            set
            {
                // Null values and design mode leave the previous interpreter in place; each
                // accepted value reruns Init, pruning the new context and re-adding the editor.
                if (!DesignMode && value != null)
                {
                    _interpreter = value;

                    // Init must come before the next line, because it is what assigns ruleEditor
                    // on the first call.
                    Init();
                    ruleEditor.Interpreter = value;
                    listBoxFunctions.Interpreter = value;
                }
            }
        }

        public bool ShowPushdownFunctionsCombo
        {
            get => listBoxFunctions.ShowDetails;
            set => listBoxFunctions.ShowDetails = value;
        }

        public bool ShowChildNodes
        {
            get => cpTreeObjects.ShowChildNodes;
            set => cpTreeObjects.ShowChildNodes = value;
        }

        public bool IncludeAggregateFunctions { get; set; } = false;

        private bool isInterpolated = false;
        public bool IsInterpolated
        {
            get { return isInterpolated; }
            set {
                isInterpolated = value;
                // The value is kept even while the editor does not exist yet; AddRuleEditor copies
                // it over later.
                if (ruleEditor != null)
                {
                    ruleEditor.IsInterpolated = value;
                }
            }
        }

        [Browsable(false)]
        public CompileStatus CompileStatus
        {
            get => _compileStatus;
            set
            {
                _compileStatus = value;
                // Only Compiled shows the success text; any other status shows the not-compiled
                // text.
                labelStatus.Text = value == CompileStatus.Compiled ? UserControlExpressionBuilderWPF.CompiledString : UserControlExpressionBuilderWPF.NotCompiledString;
            }
        }

        [Browsable(false)]
        public string Expression
        {
            // Only the getter trims, so "  a + b " set here reads back as "a + b".
            get { return ruleEditor.Text.Trim(); }
            set { ruleEditor.Text = value; }
        }

        [Browsable(false)]
        public bool ShowRuntimeError
        {
            get => panelRuntimeErrorMessage.Visibility == Visibility.Visible;
            // Collapsed, not Hidden, so the hidden panel takes no layout space.
            set => panelRuntimeErrorMessage.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Events
        public void ListBoxFunctionsDoubleClick(object sender, EventArgs e)
        {
            // Does nothing when no function is selected.
            if (listBoxFunctions.SelectedFunction != null)
            {
                var RuleFunctionSnippetBuilderWPF = new RuleFunctionSnippetBuilderWPF();
                var snippet = RuleFunctionSnippetBuilderWPF.BuildFunctionSnippet(listBoxFunctions.SelectedFunction, null);

                // In interpolated mode the snippet text is wrapped in braces, so f(x) becomes
                // {f(x)}.
                if (IsInterpolated)
                {
                    snippet.CodeText = "{" + snippet.CodeText + "}";
                }

                ruleEditor.ActivateSnippet(snippet);
            }
        }

        public void TreeViewObjectsDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Ignores double-clicks that do not land on a tree item, or land on an item other than
            // the selected one.
            var line = cpTreeObjects.TreeViewItemFromChild(e.OriginalSource as UIElement);
            if (line == null)
                return;
            if (line.DataContext != cpTreeObjects.SelectedValue)
                return;
            var o = cpTreeObjects.SelectedValue;

            // A name matching the reserved word "from" in any case is inserted in brackets, so
            // "From" becomes "[From]".
            var savedWords = new[] { "from" };
            if (o is ElementNode node && _interpreter != null)
            {
                var v = node.FullPath;
                var op = new ObjectPath(v);
                // A path valid in the interpreter context is inserted in its form without default;
                // otherwise the raw FullPath is used.
                var name = op.IsValid(Interpreter.Context) ? op.ToStringWithoutDefault() : v;
                if (savedWords.Any(o => o == name.ToLower()))
                    ruleEditor.ReplaceSelection("[" + name + "]");
                else
                    ruleEditor.ReplaceSelection(IsInterpolated ? "{"+name+"}" : name);
            }

            // Focus returns to the editor even when nothing was inserted.
            ruleEditor.Focus();
        }

        private void AddDelegates()
        {
            listBoxFunctions.ListBoxDoubleClicked += ListBoxFunctionsDoubleClick;
            cpTreeObjects.MouseDoubleClick += TreeViewObjectsDoubleClick;
            buttonCompile.Click += ButtonCompileClick;
            SizeChanged += UserControlExpressionBuilderWPF_SizeChanged;
        }

        private void UserControlExpressionBuilderWPF_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Height is ActualHeight minus 200 but never under 250: 600 gives 400, 300 gives 250.
            var height = Math.Max(ActualHeight - 200,250);
            if (height > 0)
            {
                // Setting MaxHeight, MinHeight and Height to the same value pins the row to
                // exactly that size.
                ObjFuncRow.MaxHeight = height;
                ObjFuncRow.MinHeight = height;
                ObjFuncRow.Height = new GridLength(height);
            }
        }
        #endregion

        protected void RuleEditor_ErrorInfoModified(object sender, EventArgs e)
        {
            UpdateStatus();
        }

        protected virtual void textBoxRunetimeErrorMessage_TextChanged(object sender, EventArgs e)
        {

        }

        public virtual void RuleEditor1TextChanged(object sender, EventArgs e)
        {
            // Non-empty text enables the button; clearing the text does not disable it again.
            if (!String.IsNullOrEmpty(ruleEditor.Text))
            {
                buttonCompile.IsEnabled = true;
            }

            // Stopping before starting restarts the countdown, so a burst of keystrokes yields a
            // single compile.
            _compileDebounceTimer.Stop();
            _compileDebounceTimer.Start();
        }

        protected virtual void ButtonCompileClick(object sender, EventArgs e)
        {
            // Hides the detail link and drops the stored detail before compiling, so an earlier
            // detail is not shown for this run.
            linkLabelErrorDetail.Visibility = Visibility.Collapsed;
            _CompileErrorDetail = String.Empty;

            // Compiles at once without waiting for the timer; a countdown already running is not
            // stopped and can compile again when it elapses.
            ruleEditor.Compile();
        }

        protected virtual void LinkLabelErrorDetailClick(object sender, EventArgs e)
        {
            // The warning box opens only when a detail has been stored.
            if (!String.IsNullOrEmpty(_CompileErrorDetail))
            {
                InfoBoxWPF.ShowWarning(Window.GetWindow(this),_CompileErrorDetail);
            }
        }

        public void Clear()
        {
            _IsChangingProgrammatically = true;
            ruleEditor.Text = string.Empty;
            textBoxRunetimeErrorMessage.Text = string.Empty;
            _IsChangingProgrammatically = false;
        }

        public void UpdateStatus()
        {
            // A null ErrorInfo means the editor reported no error, which counts as compiled unless
            // the type check below fails.
            var message = ruleEditor.ErrorInfo;
            if (message == null)
            {
                labelMessage.Text = null;
                this.CompileStatus = CompileStatus.Compiled;
                if (IsBoolean)
                {
                    // This replaces any ReturnType the caller set.
                    ReturnType = typeof(bool);
                }
                if (ReturnType != null)
                {
                    // Checked only when both types are known and differ: expecting double with an
                    // editor result of int passes through CanConvertToType and stays Compiled,
                    // while expecting int with a double result becomes NotCompiled.
                    if ((ruleEditor.ReturnType != null) && ruleEditor.ReturnType != ReturnType &&
                        !CanConvertToType(ruleEditor.ReturnType, ReturnType))
                    {
                        this.CompileStatus = CompileStatus.NotCompiled;
                        // The message is formatted with the expected type, not the type the
                        // expression produced.
                        this.labelMessage.Text = string.Format(Messages.ExpressionMustEvaluateToAP0OrCompatibleDataType.Text, ReturnType);
                    }
                }
            }
            else
            {
                this.CompileStatus = CompileStatus.NotCompiled;
                labelMessage.Text = message.Message;
            }
        }

        private bool CanConvertToType(Type fromType, Type toType)
        {
            // Any source type is accepted when the target is string.
            if (toType == typeof(string))
                return true;

            // Scans every ConvertMatrix row and accepts only an exact (from, to) match.
            for (int i = 0; i < ConvertMatrix.GetLength(0); i++)
            {
                if (ConvertMatrix.GetValue(i, 0) == fromType &&
                    ConvertMatrix.GetValue(i, 1) == toType)
                {
                    return true;
                }
            }
            return false;
        }

        protected override void LocalizeStrings()
        {
            // Base strings are set first, then this control's labels.
            base.LocalizeStrings();

            labelCompileMessage.Text = Selmerel.Localization.Localizable.Controls.UserControlExpressionBuilder_labelCompileMessage_Text;
            labelCompileStatus.Text = Selmerel.Localization.Localizable.Controls.UserControlExpressionBuilder_labelCompileStatus_Text;
            buttonCompile.Content = Selmerel.Localization.Localizable.Controls.UserControlExpressionBuilder_buttonCompile_Text;
            // The header reflects IsInterpolated at localization time; changing it later does not
            // update the header.
            groupBoxExpression.Header = IsInterpolated ? Selmerel.Localization.Localizable.Controls.UserControlExpressionBuilder_labelInterpolatedExpression_Text : Selmerel.Localization.Localizable.Controls.UserControlExpressionBuilder_labelExpression_Text;
            groupBoxFunctions.Header = Selmerel.Localization.Localizable.Controls.UserControlExpressionBuilder_groupBoxFunctions_Text;
            listBoxFunctions.MruTag = Selmerel.Localization.Localizable.Controls.UserControlExpressionBuilder_listBoxFunctions_MruTag;
            groupBoxObjects.Header = Selmerel.Localization.Localizable.Controls.UserControlExpressionBuilder_groupBoxObjects_Text;
            labelRuntimeErrorMessage.Text = Selmerel.Localization.Localizable.Controls.UserControlExpressionBuilder_labelRuntimeErrorMessage_Text;
        }

        private void Init()
        {
            // Creates the editor first, because the Interpreter setter uses ruleEditor right after
            // Init returns.
            AddRuleEditor();

            // Before the tree is bound, every context entry whose parent is also in the context
            // causes that parent to be removed from Interpreter.Context. This changes the
            // interpreter's own list, not a copy, and the loop index steps back when an entry at
            // or before it is removed.
            for (var i = 0; i < Interpreter.Context.Count; i++)
            {
                var parent = Interpreter.Context[i].Meta.Parent;
                if (parent == null) continue;

                // For example, with [A, B] where B's parent is A: at i = 1 A is found at 0 and
                // removed, i drops to 0, the loop moves to 1, which equals the count, and [B] is
                // left.
                var namespaceIndex = Interpreter.Context.IndexOf(parent);
                if (namespaceIndex >= 0)
                {
                    Interpreter.Context.RemoveAt(namespaceIndex);
                    if (namespaceIndex <= i)
                        i--;
                }
            }

            // Bound after pruning, so the tree shows the reduced list.
            cpTreeObjects.NetContext = Interpreter.Context;
        }

        /// <summary>
        /// Adds the expression editor inside the expression text panel.
        /// </summary>
        private void AddRuleEditor()
        {
            ruleEditor = RULEEDITOR;
            ruleEditor.IsInterpolated = IsInterpolated;
            // NaN width and height mean Auto in WPF, so the editor sizes to its panel.
            ruleEditor.editor.Height = double.NaN;
            ruleEditor.editor.Width = double.NaN;
            ruleEditor.editor.MinHeight = 100;
            ruleEditor.IsModified = false;
            ruleEditor.Multiline = true;
            ruleEditor.SelectionStart = 0;
            ruleEditor.ParentOnly = false;
            ruleEditor.Wordwrap = true;
            // Emptying the panel first leaves this editor as its only child.
            panelExpressionText.Children.Clear();
            panelExpressionText.Children.Add(ruleEditor);
            // Text edits go to the debounce timer, and error changes go to UpdateStatus.
            ruleEditor.DocumentModified += RuleEditor1TextChanged;
            ruleEditor.ErrorInfoModified += RuleEditor_ErrorInfoModified;
        }
    }

    #region Editor Snippet That Autowraps 


    /// <summary>
    /// Replaces the library's snippet selection session with CustomCodeSnippetSession, labelled
    /// from the library resources for an expansion or for a surrounding snippet.
    /// </summary>
    public class CustomCodeSnippetProvider : QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippetProvider
    {
        protected override QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.ICodeSnippetSelectionSession CreateSelectionSession(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.ICodeSnippetFolder rootFolder, QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.CodeSnippetTypes snippetType) 
        {
            return new CustomCodeSnippetSession() { Label = QuaneniaSoftware.Products.SyntaxEditor.SR.GetString(snippetType == QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.CodeSnippetTypes.Expansion ? 
                                                                                                                                                 QuaneniaSoftware.Products.SyntaxEditor.SRName.CodeSnippetSelectionSessionExpansionLabel : 
                                                                                                                                                 QuaneniaSoftware.Products.SyntaxEditor.SRName.CodeSnippetSelectionSessionEncompassingLabel), 
                                                    RootFolder = rootFolder 
            };
        }
    }

    public class CustomCodeSnippetSession : QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippetSelectionSession
    {
        protected override void OnCompletionSessionInitializing(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.ICompletionSession session)
        {
            base.OnCompletionSessionInitializing(session);
            // Reorders the items after the base class has filled the session.
            session.SortItems(new SnippetSorter());
        }
    }


    /// <summary>
    /// Items whose Tag types match are ordered by Text; otherwise an item tagged with a CodeSnippet
    /// comes first.
    /// </summary>
    public class SnippetSorter: IComparer<QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.ICompletionItem>
    {
        public int Compare(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.ICompletionItem itemOne, QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.ICompletionItem itemTwo)
        {
            // Ordinal comparison puts uppercase before lowercase, so "Zeta" sorts ahead of
            // "alpha".
            if (itemOne?.Tag.GetType() == itemTwo?.Tag.GetType())
                return string.Compare(itemOne?.Text, itemTwo?.Text, StringComparison.Ordinal);

            if (itemOne?.Tag.GetType() == typeof(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet))
                return -1;

            // Reached when the Tag types differ and itemOne is not a snippet, so itemTwo is placed
            // first.
            return 1;
        }
    }
    #endregion

    #region Quanenia Related

    /// <summary>
    /// Provides type completion for a language.
    /// </summary>
    /// <remarks>
    /// This class is part of the Quanenia standard application pattern.
    /// </remarks>
    public class CustomCompletionProvider : QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionProviderBase
    {
        /// <summary>
        /// Filled by callers before a session is requested and emptied when that session closes, so
        /// each list serves one session.
        /// </summary>
        public List<Selmerel.RulesEngine.Parser_Files.ParserAutoComplete.CompletionOperationItem> Tokens { get; } = new List<Selmerel.RulesEngine.Parser_Files.ParserAutoComplete.CompletionOperationItem>();

        /// <summary>
        /// Given to every session as its AllowedCharacters.
        /// </summary>
        private readonly QuaneniaSoftware.Text.RegularExpressions.CharClass _allowedCharacters =
                    new QuaneniaSoftware.Text.RegularExpressions.CharClass("\\_$");

        /// <summary>
        /// Requests a completion session.
        /// </summary>
        /// <param name="view">The view that is requesting the session.</param>
        /// <param name="canCommitWithoutPopup">A value indicating whether an IntelliPrompt item may be committed without making the popup visible.</param>
        /// <returns><c>true</c> if a session was opened; otherwise, <c>false</c>.</returns>
        public override bool RequestSession(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IEditorView view, bool canCommitWithoutPopup)
        {
            // Create a new session
            var session = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionSession
            {
                CanCommitWithoutPopup = canCommitWithoutPopup,
                MatchOptions = QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.CompletionMatchOptions.PluralizationAgnostic,
                CanHighlightMatchedText = true,
                AllowedCharacters = _allowedCharacters
            };

            // Add items to the list
            foreach (var item in Tokens.Select(GetSessionItem))
                session.Items.Add(item);

            // Each token yields one item, so this returns false exactly when Tokens is empty.
            if (session.Items.Count <= 0)
                return false;

            // The close handler unsubscribes itself and empties Tokens.
            session.Closed += OnSessionClosed;
            view.Scroller.ScrollToCaret();
            session.SortItems();
            session.Open(view);
            return true;
        }

        /// <summary>
        /// Raised when a <see cref="ICompletionSession"/> has been closed.
        /// </summary>
        private void OnSessionClosed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (sender is QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.ICompletionSession session)
                session.Closed -= OnSessionClosed;

            Tokens.Clear();
        }

        /// <summary>
        /// Maps the token's text, pre and post text and HTML description, and gives every item the
        /// class icon.
        /// </summary>
        private static QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionItem GetSessionItem(Selmerel.RulesEngine.Parser_Files.ParserAutoComplete.CompletionOperationItem item)
        {
            return new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CompletionItem()
            {
                Text = item.Text,
                AutoCompletePostText = item.AutoCompletePostText,
                AutoCompletePreText = item.AutoCompletePreText,
                DescriptionProvider = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.HtmlContentProvider(item.Description),
                ImageSourceProvider = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageSourceProvider(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CommonImageKind.Class),
            };
        }
    }

    /// <summary>
    /// Provides member/signature help for a language.
    /// </summary>
    /// <remarks>
    /// This class is part of the Quanenia standard application pattern.
    /// </remarks>
    public class CustomParameterInfoProvider : QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.ParameterInfoProviderBase
    {
        /// <summary>
        /// HTML strings, each shown as one signature; replaced by PopulateParameterInfo and emptied
        /// when a session closes.
        /// </summary>
        private List<string> ToolTip { get; } = new List<string>();

        /// <summary>
        /// Requests a parameter info session.
        /// </summary>
        /// <param name="view">The view that is requesting the session.</param>
        /// <returns><c>true</c> if a session was opened; otherwise, <c>false</c>.</returns>
        public override bool RequestSession(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IEditorView view)
        {
            if (view == null)
                return false;

            // Create a new session
            var session = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.ParameterInfoSession();
            foreach (var item in ToolTip)
                session.Items.Add(new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.SignatureItem(new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.HtmlContentProvider(item)));

            if (session.Items.Count <= 0)
                return false;

            session.Closed += SessionOnClosed;

            // The session is anchored to the word at the caret.
            session.Open(view, view.GetCurrentWordTextRange());
            return true;
        }

        /// <summary>
        /// Replaces the list rather than appending to it.
        /// </summary>
        public void PopulateParameterInfo(IEnumerable<string> items)
        {
            ToolTip.Clear();
            ToolTip.AddRange(items);
        }

        private void SessionOnClosed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!(sender is QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.ParameterInfoSession session))
                return;

            // Empties both the session and the list, so the next request needs a new
            // PopulateParameterInfo call.
            session.Items.Clear();
            ToolTip.Clear();
            session.Closed -= SessionOnClosed;
        }
    }

    /// <summary>
    /// Provides quick info tip support for a language.
    /// </summary>
    /// <remarks>
    /// This class is part of the Quanenia standard application pattern.
    /// </remarks>
    public class CustomQuickInfoProvider : QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.QuickInfoProviderBase
    {
        private const string Custom = "CustomProviderKey";

        public QuickInfoContent Content { get; set; }

        /// <summary>
        /// Registers this provider under the fixed key string.
        /// </summary>
        public CustomQuickInfoProvider() : base(Custom){  }

        protected override IEnumerable<Type> ContextTypes { get; }

        /// <summary>
        /// Returns null for every view and offset.
        /// </summary>
        public override object GetContext(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IEditorView view, int offset) => null;

        protected override bool RequestSession(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IEditorView view, object context)
        {
            // Content must be set before a session is requested, since its ToHtml is read here;
            // the method always reports success.
            new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.QuickInfoSession()
            {
                Context = context,
                Content = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.HtmlContentProvider(Content.ToHtml).GetContent()
            }.Open(view, view.GetCurrentWordTextRange());

            return true;
        }
    }

    /// <summary>
    /// Builds quick-info HTML from a heading and a description; the description must not be null
    /// because ToHtml reads its Length.
    /// </summary>
    public class QuickInfoContent
    {
        private readonly string _Heading;
        private readonly string _Description;

        public QuickInfoContent(string description, string heading)
        {
            _Description = description;
            _Heading = heading;
        }

        /// <summary>
        /// The heading goes in a magenta span, with a line break only for a non-empty description:
        /// ("Adds", "Sum") gives the span, a break, then Adds, while ("", "Sum") gives only the
        /// span.
        /// </summary>
        public string ToHtml => $"<span style=\"color: #FF00FF;\">{_Heading}</span>{(_Description.Length > 0 ? "<br/>" : string.Empty)}{_Description}";
    }

    internal class TextRangeContext
    {
        //we have to override equals and gethashcode so that the session works properly.
        public QuaneniaSoftware.Text.TextRange Range;

        /// <summary>
        /// Contexts are equal when their Range values are equal, matching GetHashCode, so two
        /// instances over the same range compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var range = obj as TextRangeContext;
            if (range == null) return false;
            return range.Range.Equals(Range);
        }

        public override int GetHashCode() => Range.GetHashCode();
    }
    #endregion Quanenia Related 
}
