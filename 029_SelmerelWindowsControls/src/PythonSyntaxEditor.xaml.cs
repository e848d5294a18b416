/*
 * Hosts a Python code editor whose document carries generated header text (imports, an optional
 * State class, stub classes and a data context line) ahead of the user's code, and re-verifies the
 * code once typing pauses. A user text change sets Editing, which starts a dispatcher timer. Once
 * a tick finds that MinimumWaitAfterLastKeystroke has passed since the last change, Editing turns
 * false and ValidatePythonCode runs verification on a worker thread, then posts the messages to
 * the error icon's tooltip. RefreshView rebuilds State from the designer's flow document,
 * regenerates the header, and loads the instance's PythonCode or a default template. The
 * _isModifiedByRefresh flag, shared by EditorText and RefreshView, stops text set by code from
 * raising TextChanged or starting validation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.UserInterface;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;


namespace Selmerel.WindowsControls
{
    public partial class PythonSyntaxEditor : BaseUserControlWPF
    {
        /// <summary>
        /// Public and static, so one assignment changes the last import line in every editor's
        /// later header builds.
        /// </summary>
        public static string AiDataContextImport = "from aidatacontext import AiDataContext";
       
        /// <summary>
        /// Created in the constructor; HasContainerGroupBox decides whether it sits inside
        /// Container or is the control's Content directly.
        /// </summary>
        public readonly SyntaxEditor Editor;

        /// <summary>
        /// Created in RefreshView for the current instance; while it is null, ValidatePythonCode
        /// skips Verify but still reports the new verifier's messages.
        /// </summary>
        private PythonAiItemDataVerifier _Verifier;
        /// <summary>
        /// Created disabled in the constructor; it only ticks while Editing is true.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _Timer;
        private bool _Editing;
        /// <summary>
        /// Time of the most recent user text change, which _Timer_Tick compares against
        /// MinimumWaitAfterLastKeystroke.
        /// </summary>
        public DateTime _LastChange;
        /// <summary>
        /// True while code sets the text itself, so DocumentTextChanged ignores those changes.
        /// </summary>
        private bool _isModifiedByRefresh;
        private string additionalDependencies;
        
        /// <summary>
        /// Read only in the constructor, so changing it later does not alter the existing timer's
        /// interval.
        /// </summary>
        public int TimerInterval { get; set; } = 200;
        /// <summary>
        /// Example with 200 ms ticks: a keystroke at 0 starts ticks at 200, 400 and 600, and
        /// validation runs at 600; a further keystroke at 300 pushes it to the 800 tick, where 500
        /// ms have elapsed.
        /// </summary>
        public int MinimumWaitAfterLastKeystroke { get; set; } = 500;
        
        /// <summary>
        /// When non-null, BuildHeaderText emits its Python class and the State() stub method.
        /// </summary>
        public DynamicDataObject State { get; set; }
        
        /// <summary>
        /// Null when CurrentInstance does not implement IHasPythonCode.
        /// </summary>
        private IHasPythonCode _currentInstance => CurrentInstance as IHasPythonCode;

        /// <summary>
        /// Appended to every header; the methods have only ellipsis bodies.
        /// </summary>
        private string AiAgentContextPythonStub =
            """"
            class UserInfo:
                """Class representing user information."""

                def __init__(self):
                    """Initialize a UserInfo instance."""
                    ...

                @property
                def UserName(self) -> str:
                    """Get the username of the current user.
                    
                    Returns:
                        str: The username.
                    """
                    ...

                @property
                def Email(self) -> str:
                    """Get the email address of the current user.
                    
                    Returns:
                        str: The email address.
                    """
                    ...

                @property
                def UserDomain(self) -> str:
                    """Get the user's domain.
                    
                    Returns:
                        str: The user domain.
                    """
                    ...

            class AiAgentContext:
                """Class representing the context for the AI agent."""

                def __init__(self):
                    """Initialize an AiAgentContext instance."""
                    ...

                # def SessionId(self) -> int:
                #     """Return the session identifier.
                # 
                #     Returns:
                #         int: The session identifier.
                #     """
                #     ...

                def User(self) -> UserInfo:
                    """Return the user information for the current session.
                
                    Returns:
                        UserInfo: The user information containing username and other user details.
                    """
                    ...

                # def Client(self) -> ClientContextProvider:
                #     """Return the client context provider associated with the agent.
                # 
                #     Returns:
                #         ClientContextProvider: Contains client context for different documents.
                #     """
                #    ...
                 
                def ChatUi(self) -> AiChatUi:
                    """Return the chat user interface associated with the agent.

                    Returns:
                        AiChatUi: The chat user interface.
                    """
                    ...

                def Llm(self) -> LlmClientRegistry:
                    """Return the LLM client registry associated with the agent.

                    Returns:
                        LlmClientRegistry: The LLM client registry.
                    """
                    ...

                def Memory(self) -> LlmMemoryContext:
                    """Return the LLM memory context associated with the agent.

                    Returns:
                        LlmMemoryContext: The LLM memory context.
                    """
                    ...

                # def Parser(self) -> Parser:
                #     """Return the Parser helpers.
                # 
                #     Returns:
                #         Parser : Parser for different formats.
                #     """
                #     ... 
            """";

        /// <summary>
        /// Its content keeps one indentation level, so when it is appended right after the
        /// AiAgentContext stub, State() reads as another method of that class.
        /// </summary>
        private string PythonStateStub =
            """"

                def State(self) -> State:
                    """Return the current state of the agent.
                    
                    Returns:
                        State: The current state of the agent.
                    """
                    ...  
            """";
        

        /// <summary>
        /// True when Editor sits inside Container; the getter only compares Content with Editor.
        /// </summary>
        public bool HasContainerGroupBox
        {
            get => Content != Editor;
            set
            {
                if (value)
                {
                    Content = Container;
                    Container.Content = Editor;
                }
                else
                {
                    // Editor is detached from Container before it becomes Content, because a WPF
                    // element can have only one logical parent.
                    Container.Content = null;
                    Content = Editor;
                }
            }
        }

        public PythonSyntaxEditor()
        {
            InitializeComponent();

            Editor = new SyntaxEditor();
            var symbolSelector = new NavigableSymbolSelector
            {
                SyntaxEditor = Editor,
                AreMemberSymbolsSupported = true
            };

            Container.Content = Editor;

            // Tab handling is set to four spaces, which keeps Python indentation consistent.
            Editor.Document.Language = PythonEditor.PythonLanguageManager.Instance.Language;
            Editor.Document.TabSize = 4;
            Editor.Document.AutoConvertTabsToSpaces = true;
            Editor.Document.FileName = "mymodule.py";

            Editor.IsLineNumberMarginVisible = true;
            Editor.CanSplitHorizontally = false;
            // At this point State and AdditionalDependencies are unset, so the header holds only
            // the imports, the agent stubs and the data context line; RefreshView rebuilds it
            // later.
            SetHeaderAndFooterText();

            Editor.DocumentTextChanged += DocumentTextChanged;
            btnResetPythonCode.Click += BtnResetPythonCode_Click;
            imageError.Source = IconManager.GetImage(Localizable.Images.ErrorInfo);
            
            // No Tick handler is attached here; the Editing setter adds and removes it for each
            // editing run.
            _Timer = new();
            
            _Timer.Interval = TimeSpan.FromMilliseconds(
                TimerInterval
            );
            _Timer.IsEnabled = false;
            
            btnResetPythonCode.ToolTip = "Reset";
            btnResetPythonCode.Content = new Image
            {
                Source = IconManager.GetImage(Localizable.Images.ResetPythonCode)
            };
        }


        private void _Timer_Tick(object sender, EventArgs e)
        {
            // Stops the editing run only once the quiet period has passed, so a tick during active
            // typing does nothing.
            if ((DateTime.Now - _LastChange).TotalMilliseconds >= MinimumWaitAfterLastKeystroke)
            { 
                Editing = false; 
            }

        }

        private bool Editing
        {
            get { return _Editing; }

            set
            {
                // This guard attaches the Tick handler only once per run, and it stops a repeated
                // false from validating again.
                if (Editing == value)
                { return; }

                _Editing = value;

                if (_Editing)
                {
                    _LastChange = DateTime.Now;
                    _Timer.Tick += _Timer_Tick;
                    _Timer.IsEnabled = true;
                    _Timer.Start();
                }
                else
                {
                    _Timer.Stop();
                    _Timer.IsEnabled = false;
                    _Timer.Tick -= _Timer_Tick;

                    // Only queues work on Task.Run, so the UI thread is not blocked by
                    // verification.
                    ValidatePythonCode();
                }
            }
        }
        
        public PythonMethodSignature DefaultSignature { get; set; }
        
        private void BtnResetPythonCode_Click(object sender, RoutedEventArgs e)
        {
            ResetEditor();
        }

        /// <summary>
        /// Clears the text without raising TextChanged, then fills in DefaultPythonCode or a
        /// generated method. Those Editor.Text assignments bypass EditorText, so they raise
        /// DocumentTextChanged unless _isModifiedByRefresh is already set, as it is during
        /// RefreshView.
        /// </summary>
        private void ResetEditor()
        {
            EditorText = string.Empty;
            if(_currentInstance == null)
                return;

            DefaultSignature = new PythonMethodSignature(_currentInstance);
            
            if (_currentInstance is IHasPythonCode && string.IsNullOrWhiteSpace(EditorText))
            {
                var hasDefaultPythonCode = _currentInstance as IHasTemplateTextAndPythonCode;
                if (hasDefaultPythonCode?.DefaultPythonCode != null)
                {
                    Editor.Text = hasDefaultPythonCode.DefaultPythonCode;
                    return;
                }

                var pythonMethodSignature = new PythonMethodSignature(_currentInstance);
                Editor.Text = pythonMethodSignature.GetCompleteMethod();
            }
        }
        
        /// <summary>
        /// Public so callers can rebuild the header after changing inputs that it reads.
        /// </summary>
        public void SetHeaderAndFooterText()
        {
            var header = BuildHeaderText();
            Editor.Document.SetHeaderAndFooterText(header, string.Empty);
        }
        
        public static string AiDataContext
        {
            // Produces a Python statement that constructs AiDataContext with a token string. On
            // the server side it uses the tenant's token, otherwise the client context's token.
            get => $"data_context = AiDataContext(\"" + (JaldaLinContext.IsServer ? TenantContext.AuthToken : JaldaLinContext.AuthToken) + "\")";
        }

        public string AdditionalDependencies
        {
            get =>  additionalDependencies;
            set
            {
                additionalDependencies = value;
                // Each assignment rebuilds the header immediately.
                SetHeaderAndFooterText();
            }
        }

        /// <summary>
        /// The order is: four imports, a blank line, the State class if any, the agent stubs, the
        /// State() stub if any, the data context line, then AdditionalDependencies. With both State
        /// and AdditionalDependencies null, the header ends with the data context line and an empty
        /// line.
        /// </summary>
        private string BuildHeaderText()
        {
            var stringBuilder = new StringBuilder();
            var importRulesEngine = "from Selmerel.Transfer.AiAgent import *"; 
            var importPythonServer = "from Selmerel.DataContracts.PythonServer import *";
            var importAiTools = "from Selmerel.Core.AI.Tools import *";
            
            stringBuilder.AppendLine(importRulesEngine);

            stringBuilder.AppendLine(importPythonServer);

            stringBuilder.AppendLine(importAiTools);

            stringBuilder.AppendLine(AiDataContextImport);
            stringBuilder.AppendLine();
            
            if (State != null)
            {
                // The State class text is placed ahead of the agent stubs.
                var pythonClass = State.ToPythonClass(out var nestedClasses);
                stringBuilder.AppendLine(pythonClass);
            }
            
            stringBuilder.AppendLine(AiAgentContextPythonStub);

            if (State != null)
                stringBuilder.AppendLine(PythonStateStub);

            stringBuilder.AppendLine(AiDataContext);
            
            stringBuilder.AppendLine(AdditionalDependencies);

            return stringBuilder.ToString(); 
        }

        private void DocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
        {
            // Text loaded by code raises no event and does not count as editing.
            if (_isModifiedByRefresh) return;
            TextChanged?.Invoke(this, e);
            _LastChange = DateTime.Now;
            // If Editing is already true, this returns early, so the updated _LastChange above
            // only extends the quiet period.
            Editing = true;
        }

        /// <summary>
        /// Holds the source for the latest validation run; each run cancels the previous source
        /// before replacing it.
        /// </summary>
        private CancellationTokenSource _CancellationTokenSource { get; set; }
        
        [SuppressMessage("", "CA2025")]
        [SuppressMessage("", "CA1416")]
        [SuppressMessage("", "CS1998")]
        public void ValidatePythonCode()
        {
            try
            {
                // Checked on the calling thread before any work is queued; a missing server name
                // shows a message and skips verification.
                if(JaldaLinContext.Client.Servers?.Current?.ServerInfo?.ServerName is null)
                {
                    InfoBoxWPF.ShowMessage(Window.GetWindow(this), "An error occurred while verifying python code: Server is disconnected.");
                    return;
                }
                Task.Run(() =>
                {
                    if (_CancellationTokenSource != null)
                    {
                        _CancellationTokenSource.Cancel();
                    }

                    _CancellationTokenSource = new CancellationTokenSource();
                    try
                    {
                        if (_currentInstance is not null && FileContextProvider is not null)
                        {
                            // Throws if the provider is not a DesignerContext; the general catch
                            // below reports that.
                            var designerContext = (DesignerContext)FileContextProvider;
                            if (!string.IsNullOrWhiteSpace(designerContext?.Action?.Name))
                            {
                                // Its messages are read after Verify and are joined line by line
                                // into the error tooltip.
                                var verifier = new AiFlowDocumentVerifier(designerContext.DocumentContext, null, null);

                                if (_Verifier is not null)
                                {
                                    _Verifier.CancellationTokenSource = _CancellationTokenSource;
                                }
                                
                                _Verifier?.Verify(
                                    designerContext.Action.Name,
                                    verifier,
                                    performFullVerification: false);

                                var sb = new StringBuilder();
                                foreach (var message in verifier.Messages.AllMessages)
                                {
                                    sb.AppendLine(message.Message);
                                }

                                var errors = sb.ToString();
                                // UI elements are touched only through the dispatcher; empty
                                // message text hides the icon.
                                Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    imageError.ToolTip = errors;
                                    imageError.Visibility = string.IsNullOrWhiteSpace(errors) ?
                                        Visibility.Collapsed : Visibility.Visible;
                                }));
                            }
                        }
                    }
                    catch (LangException)
                    {
                        //ignore
                    }
                    catch (OperationCanceledException)
                    {
                        
                    }
                    catch (AggregateException)
                    {
                        
                    }
                    catch (Exception ex)
                    {
                        // Unexpected errors are shown in an error box on the UI thread.
                        // LangException, cancellation and AggregateException are swallowed
                        // silently, and the icon keeps its previous state.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            InfoBoxWPF.ShowError(ex, "An error occurred while verifying python code: " + ex.Message,
                                Window.GetWindow(this));
                        }));
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raised only for user-driven changes, not for text set through EditorText or during a
        /// refresh.
        /// </summary>
        public event EventHandler TextChanged;
        
        public string EditorText
        {
            get => Editor.Text;
            set
            {
                // Equal text skips the assignment, so no change event fires at all.
                if (EditorText == value) return;
                _isModifiedByRefresh = true;
               Editor.Text = value;
                _isModifiedByRefresh = false;
            }
        }
        
        public IProvidesFileContext FileContextProvider { get; set; }

        /// <summary>
        /// Null when the provider is some other type.
        /// </summary>
        public DesignerContext DesignerContext => FileContextProvider as DesignerContext;

        public static string GenerateMethodSignature(PythonMethodSignature methodSignature)
        {
            // Example: Name "run", Arguments a and b, ReturnType "str" gives "def run(a,b) ->
            // str:" plus a newline; arguments are joined with a bare comma.
            return $"def {methodSignature.Name}({string.Join(',', methodSignature.Arguments)}) -> {methodSignature.ReturnType}:{Environment.NewLine}";
        }       

        protected override void RefreshView()
        {
            // Stays set for the whole refresh, so ResetEditor and EditorText below neither raise
            // TextChanged nor start validation.
            _isModifiedByRefresh = true;
            base.RefreshView();
            
            var aiFlowDocument = DesignerContext?.Document as AiFlowDocument;
            
            if (aiFlowDocument != null)
            {
                var stateBuilder = new AiAgentStateBuilder(aiFlowDocument);
                RecordLayout baseLayout = stateBuilder.BuildStateLayout();
                if (_currentInstance is IHasLayout hasLayout)
                {

                    var objectLayout = hasLayout.Layout;
                    if (objectLayout != null && !objectLayout.IsEmpty())
                    {
                        // If no layout with the instance's name is referenced, the instance's
                        // layout is added. Otherwise, the first BaseLayout with that name is
                        // swapped for it.
                        if (!baseLayout.Referenced.Contains(hasLayout.Name))
                        {
                            baseLayout.Referenced.Add(objectLayout);
                        }
                        else
                        {
                            // Iterates over a copy, so removing from Referenced inside the loop
                            // does not break the enumeration.
                            foreach (var layout in baseLayout.Referenced.OfType<BaseLayout>().ToArray())
                            {
                                if (layout.Name == hasLayout.Name)
                                {
                                    baseLayout.Referenced.Remove(layout);
                                    baseLayout.Referenced.Add(hasLayout.Layout);
                                    break;
                                }
                            }
                        }
                    }
                }

                if (baseLayout != null)
                {
                    // Replacing State here lets the header rebuild just below include the current
                    // state class.
                    State = new DynamicDataObject(baseLayout);
                }
            }
            
            SetHeaderAndFooterText();

            if (_currentInstance != null)
            {
                // A new verifier is created on every refresh, bound to the current instance.
                _Verifier = new PythonAiItemDataVerifier(_currentInstance);
                // Keeps an existing signature and creates one only when none is set.
                DefaultSignature ??= new PythonMethodSignature(_currentInstance);
                if (!string.IsNullOrWhiteSpace(_currentInstance.PythonCode))
                {
                    EditorText = _currentInstance.PythonCode;
                }
                else
                {
                    // Empty code gets the template, which is written back so the instance holds
                    // the text now shown.
                    ResetEditor();
                    _currentInstance.PythonCode = EditorText;
                }
            }

            _isModifiedByRefresh = false;
        }
    }
}
