/*
 * A document window for AI template files that hosts one view per view type and swaps the
 * displayed view on demand. When the window's current instance changes, every view is detached
 * from the previous AiTemplateDocument and then attached to the new one, both as an observer and
 * as its template source. The ViewType setter and the instance-change handler both push
 * CurrentContext into the active view. That context is a selected sub-object or the whole
 * document. Undo, redo and the text description all read through AiTemplateDocument and do little
 * while it is null.
 */
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Persistence;
using System.Text;
using System.Windows.Controls;
using Selmerel.Localization;
using Selmerel.TransferFlowUI.AI;
using Selmerel.TransferFlowUI.AI.Views;
using Selmerel.Core;
using System.Windows;
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.TransferFlowUI;

public class DocumentWindowAiTemplate : DocumentWindowPersistableBaseWPF, ISupportsUndoRedo, IDocumentDescriptor
{
    private DocumentTemplateViewType viewType;

    public event EventHandler ViewChanged;
    public AiTemplateDocument AiTemplateDocument { get; set; }
    public DocumentTemplateViewType ViewType
    {
        get => viewType;
        set
        {
            // Setting the same type returns early only when the active view already shows
            // CurrentContext (a reference comparison); otherwise the view is refreshed with the
            // new context.
            if (value == ViewType)
            {
                if (CurrentView?.CurrentInstance == CurrentContext)
                {
                    return;
                }
            }
            viewType = value;
            OnViewChanged(value);
        }
    }

    private void OnViewChanged(DocumentTemplateViewType viewType)
    {
        // A type with no registered view leaves the content and CurrentView unchanged and raises
        // no event, although the viewType field has already been updated.
        if (Views.TryGetValue(viewType, out var view) && view != null)
        {
            // The context is assigned before the view becomes Content, and ViewChanged fires last,
            // after CurrentView is set.
            view.CurrentInstance = CurrentContext;
            CurrentView = view;
            Content = CurrentView;
            ViewChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public IPromptTemplateView CurrentView { get; private set; }
    /// <summary>
    /// When the instance changes, a null or stale context is replaced by the whole document.
    /// </summary>
    public object CurrentContext { get; internal set; }
    public Dictionary<DocumentTemplateViewType, IPromptTemplateView> Views { get; } = new();

    /// <summary>
    /// Comparing with true turns a missing document into false.
    /// </summary>
    public bool CanUndo => AiTemplateDocument?.UndoManager.CanUndo == true;

    public bool CanRedo => AiTemplateDocument?.UndoManager.CanRedo == true;

    public DocumentWindowAiTemplate() : base()
    {
        // Init must run first, because it builds the views and sets CurrentView, which
        // InitializeComponent puts into Content.
        Init();
        InitializeComponent();
        CurrentInstanceChanged += DocumentWindowAiTemplate_CurrentInstanceChanged;
    }

    public DocumentWindowAiTemplate(IDocumentWindow holder) : base(holder)
    {
        Init();
        InitializeComponent();
        CurrentInstanceChanged += DocumentWindowAiTemplate_CurrentInstanceChanged;
    }

    private void DocumentWindowAiTemplate_CurrentInstanceChanged(object sender, EventArgs e)
    {
        // The old document is kept so the context check below can tell whether the instance was
        // replaced.
        var previousDocument = AiTemplateDocument;
        // Views stop observing the old document and drop their reference before being attached to
        // the new one, so no view receives notifications from both.
        if (AiTemplateDocument != null)
        {
            foreach (var view in Views.Values)
            {
                AiTemplateDocument.RemoveObserver(view);
                view.TemplateDocument = null;
            }
        }

        // An instance of any other type yields null, which leaves every view detached.
        AiTemplateDocument = CurrentInstance as AiTemplateDocument;
        if (AiTemplateDocument != null)
        {
            foreach (var view in Views.Values)
            {
                AiTemplateDocument.AddObserver(view);
                view.TemplateDocument = AiTemplateDocument;
            }
        }

        if (CurrentView != null)
        {
            // A missing context, or one left from a replaced document, falls back to the whole document.
            if (CurrentContext == null || !ReferenceEquals(previousDocument, AiTemplateDocument))
            {
                CurrentContext = AiTemplateDocument;
            }
            CurrentView.CurrentInstance = CurrentContext;
        }
    }
    protected override void AttachCommonCommands()
    {
        base.AttachCommonCommands();

        AttachCommand("Wizard.RunSetting", "AITemplate.RunAiTemplate");
    }

    public override void Closing()
    {
        base.Closing();
        // Unsubscribing stops later instance changes from touching the views of a closed window.
        CurrentInstanceChanged -= DocumentWindowAiTemplate_CurrentInstanceChanged;
    }

    private void Init()
    {
        FileType = Selmerel.Localization.Localizable.DocDesc.AiTemplate.NewFilePrefix;
        FileTypes = new [] { Selmerel.Core.FileType.Agnt};
        MruTag = Selmerel.Localization.Localizable.Mru.AiTemplate;

        BuildViews();
    }

    private void InitializeComponent()
    {
        Content = CurrentView;
    }

    /// <summary>
    /// Replaces only the document property; unlike an instance change, this attaches nothing to the
    /// views.
    /// </summary>
    public override void NewObject()
    {
        AiTemplateDocument = new AiTemplateDocument();
    }

    protected override IObjectPersister CreatePersister()
    {
        return new AiTemplateDocumentPersister();
    }

    /// <summary>
    /// Registers one view per view type; a type without an entry here cannot be shown. The template
    /// view becomes the initial CurrentView, but its CurrentInstance stays unset until a context is
    /// pushed.
    /// </summary>
    private void BuildViews()
    {
        var templateView = new TemplateView();
        Views[DocumentTemplateViewType.Template] = templateView;

        var templateBuilderView = new TemplateBuilderView();
        Views[DocumentTemplateViewType.TemplateBuilder] = templateBuilderView;

        var promptView = new PromptView();
        Views[DocumentTemplateViewType.Prompt] = promptView;

        var llmView = new LlmView();
        Views[DocumentTemplateViewType.Llm] = llmView;

        var testCaseView = new TestCaseView();
        Views[DocumentTemplateViewType.TestCaseResult] = testCaseView;

        var versionView = new VersionsView();
        Views[DocumentTemplateViewType.Versions] = versionView;

        var evaluationView = new EvaluationView();
        Views[DocumentTemplateViewType.Evaluation] = evaluationView;

        var structuredOutputView = new StructuredOutputView();
        Views[DocumentTemplateViewType.StructuredOutput] = structuredOutputView;

        var testsView = new TestsView();
        Views[DocumentTemplateViewType.TestCases] = testsView;

        var gridView = new PromptVersionsView();
        Views[DocumentTemplateViewType.PromptVersions] = gridView;

        var llmsView = new LlmsView();
        Views[DocumentTemplateViewType.Llms] = llmsView;
			
        var toolsView = new ToolsView();
        Views[DocumentTemplateViewType.Tools] = toolsView;

        CurrentView = templateView;
    }

    public void Undo(int commandCount = 1)
    {
        // Without a document, undo and redo do nothing; commandCount is passed through unchanged.
        AiTemplateDocument?.UndoManager.Undo(commandCount);
    }

    public void Redo(int commandCount = 1)
    {
        AiTemplateDocument?.UndoManager.Redo(commandCount);
    }



    public string GetDocumentName()
    {
        // The file path doubles as the document name.
        return FilePath;
    }

    public virtual string GetDocumentType()
    {
        return "Template";
    }

    /// <summary>
    /// Builds a multi-line text summary. Name and type are always included; the template text and
    /// LLM name are added when a document is loaded. Details of the current prompt template follow
    /// when one is set, with one doubly indented line per parameter.
    /// </summary>
    public string GetFullDescription()
    {
        var description = new StringBuilder();
        description.AppendLine($"Document Name is {GetDocumentName()}");
        description.AppendLine($"Document Type is {GetDocumentType()}");
        if (AiTemplateDocument != null)
        {
            description.AppendLine($"Current Template is {AiTemplateDocument.Template.Text}");
            description.AppendLine($"Current Llm is {AiTemplateDocument.Template?.Llm.Name}");
            var currentTempalte = AiTemplateDocument.CurrentPromptTemplate;
            if (currentTempalte != null)
            {
                description.AppendLine("Prompt Template:");
                description.AppendLine($"\tDescription: {currentTempalte.Description}");
                description.AppendLine($"\tVersion Count: {currentTempalte.Versions.Count}:");
                description.AppendLine($"\tTest Count: {currentTempalte.TestMessages.Count}:");
                description.AppendLine($"\tLLM Count: {currentTempalte.Llms.Count}:");

                description.AppendLine("\tParameters:");
                foreach (var parameter in currentTempalte.Parameters)
                {
                    description.AppendLine($"\t\t{parameter}");
                }
            }
        }

        return description.ToString();
    }
}
