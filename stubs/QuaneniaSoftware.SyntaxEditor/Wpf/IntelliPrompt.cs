// Stand-in for QuaneniaSoftware SyntaxEditor for WPF (IntelliPrompt sessions and providers), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Media;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt
{
    public interface IIntelliPromptSessionType { string Key { get; } }

    public static class IntelliPromptSessionTypes
    {
        sealed class T : IIntelliPromptSessionType { public T(string k) { Key = k; } public string Key { get; } public override string ToString() => Key; }
        public static readonly IIntelliPromptSessionType Completion = new T(nameof(Completion)), ParameterInfo = new T(nameof(ParameterInfo)),
            QuickInfo = new T(nameof(QuickInfo)), CodeSnippetSelection = new T(nameof(CodeSnippetSelection)), CodeSnippetTemplate = new T(nameof(CodeSnippetTemplate));
    }

    public enum CompletionFilterResult { Include, Exclude }
    [Flags] public enum CompletionMatchOptions { None = 0, CaseInsensitive = 1, MatchFromStart = 2, PluralizationAgnostic = 4 }
    [Flags] public enum CodeSnippetTypes { None = 0, Expansion = 1 }

    public interface IContentProvider { object GetContent(); }
    public interface IParameterizedContentProvider : IContentProvider { int? ParameterIndex { get; set; } }
    public interface IImageSourceProvider { ImageSource GetImageSource(); }

    public interface IIntelliPromptSession
    {
        IIntelliPromptSessionType SessionType { get; }
        bool IsOpen { get; }
        IEditorView View { get; }
        TextSnapshotRange SnapshotRange { get; }
        void Open(IEditorView view, TextRange textRange);
        void Close(bool cancelled);
        event EventHandler<System.ComponentModel.CancelEventArgs> Closed;
    }

    public interface ICompletionItem
    {
        string Text { get; set; }
        string AutoCompletePreText { get; set; }
        string AutoCompletePostText { get; set; }
        IImageSourceProvider ImageSourceProvider { get; set; }
        IContentProvider DescriptionProvider { get; set; }
        object Tag { get; set; }
    }

    public interface ICompletionFilter
    {
        string Key { get; }
        CompletionFilterResult Filter(ICompletionSession session, ICompletionItem item);
    }

    public interface ICompletionSession : IIntelliPromptSession
    {
        IList<ICompletionItem> Items { get; }
        IList<ICompletionFilter> Filters { get; }
        bool CanCommitWithoutPopup { get; set; }
        bool CanFilterUnmatchedItems { get; set; }
        CompletionMatchOptions MatchOptions { get; set; }
        QuaneniaSoftware.Text.RegularExpressions.CharClass CommitCharacters { get; set; }
        void Open(IEditorView view);
        void SortItems();
        void SortItems(IComparer<ICompletionItem> comparer);
        void Commit();
        void Refresh();
    }

    public interface ISignatureItem
    {
        IContentProvider ContentProvider { get; set; }
        object Tag { get; set; }
    }

    public interface IParameterInfoSession : IIntelliPromptSession
    {
        IList<ISignatureItem> Items { get; }
        ISignatureItem Selection { get; set; }
        object Context { get; set; }
        void Open(IEditorView view);
        void SelectNext();
        void Refresh();
    }

    public interface IQuickInfoSession : IIntelliPromptSession
    {
        object Content { get; set; }
        object Context { get; set; }
    }

    public interface ICodeSnippetDeclaration
    {
        string Id { get; set; }
        string DefaultText { get; set; }
        string ToolTip { get; set; }
    }

    public interface ICodeSnippet
    {
        string Title { get; set; }
        string Description { get; set; }
        string Shortcut { get; set; }
        string CodeLanguage { get; set; }
        string CodeText { get; set; }
        CodeSnippetTypes SnippetTypes { get; set; }
        IList<ICodeSnippetDeclaration> Declarations { get; }
    }

    public interface ICodeSnippetFolder
    {
        string Name { get; set; }
        IList<ICodeSnippetFolder> Folders { get; }
        IList<ICodeSnippet> Items { get; }
    }

    public interface ICodeSnippetSelectionSession : IIntelliPromptSession
    {
        ICodeSnippetFolder RootFolder { get; set; }
        CodeSnippetTypes SnippetTypes { get; set; }
    }

    public interface ICodeSnippetTemplateSession : IIntelliPromptSession
    {
        ICodeSnippet CodeSnippet { get; set; }
    }

    public interface ICompletionProvider { bool RequestSession(IEditorView view, bool canCommitWithoutPopup); }
    public interface IParameterInfoProvider { bool RequestSession(IEditorView view); }
    public interface IQuickInfoProvider { }

    public class IntelliPromptSessionCollection : List<IIntelliPromptSession>
    {
        public IIntelliPromptSession this[IIntelliPromptSessionType type] => this.FirstOrDefault(s => s.SessionType == type);
        public bool Contains(IIntelliPromptSessionType type) => this[type] != null;
    }

    public class CodeSnippetManager
    {
        readonly IntelliPromptManager owner;
        internal CodeSnippetManager(IntelliPromptManager owner) { this.owner = owner; }
        public void Activate(ICodeSnippet snippet)
        {
            Cancel();
            var session = new CodeSnippetTemplateSession { CodeSnippet = snippet };
            session.Open(owner.Editor.ActiveView, owner.Editor.ActiveView.Selection.TextRange);
        }
        public void Cancel() => owner.CloseSessions(IntelliPromptSessionTypes.CodeSnippetTemplate);
    }

    public class IntelliPromptManager
    {
        public IntelliPromptManager(SyntaxEditor editor) { Editor = editor; CodeSnippets = new CodeSnippetManager(this); }
        public SyntaxEditor Editor { get; }
        public IntelliPromptSessionCollection Sessions { get; } = new IntelliPromptSessionCollection();
        public CodeSnippetManager CodeSnippets { get; }
        T Provider<T>() where T : class => Editor.Document?.Language?.GetService<T>();
        public bool RequestCompletionSession() => Provider<ICompletionProvider>()?.RequestSession(Editor.ActiveView, false) ?? false;
        public bool RequestParameterInfoSession() => Provider<IParameterInfoProvider>()?.RequestSession(Editor.ActiveView) ?? false;
        public bool RequestInsertSnippetSession() => Provider<CodeSnippetProvider>()?.RequestSelectionSession(Editor.ActiveView, CodeSnippetTypes.Expansion) ?? false;
        public void CloseAllSessions() { foreach (var s in Sessions.ToList()) s.Close(true); }
        public void CloseSessions(params IIntelliPromptSessionType[] types) { foreach (var s in Sessions.Where(s => types.Contains(s.SessionType)).ToList()) s.Close(true); }
        public void CloseSessions(IEnumerable<IIntelliPromptSessionType> types) => CloseSessions(types.ToArray());
        public void CloseSessions(IIntelliPromptSession session) => session?.Close(true);
        internal static IntelliPromptManager Of(IEditorView view) => view?.SyntaxEditor?.IntelliPrompt;
    }
}

namespace QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
    public enum CommonImageKind { Object, Class, Column, Constant, Field, Folder, Keyword, Method, Module, Parameter, PrivateClass, PrivateMethod, Project, Property, Variable, Namespace, Interface }
    public enum CompletionFilterDisplayMode { Button, Scope, ScopeAll }

    public class CommonImageSourceProvider : IImageSourceProvider
    {
        public CommonImageSourceProvider(CommonImageKind kind) { Kind = kind; }
        public CommonImageKind Kind { get; }
        public CommonImageKind ImageKind => Kind;
        public ImageSource GetImageSource() => null;
    }

    public class HtmlContentProvider : IContentProvider
    {
        public HtmlContentProvider(string htmlSnippet) { HtmlSnippet = htmlSnippet; }
        public HtmlContentProvider(string htmlSnippet, Color? backgroundColorHint) : this(htmlSnippet) { BackgroundColorHint = backgroundColorHint; }
        public string HtmlSnippet { get; }
        public Color? BackgroundColorHint { get; set; }
        public virtual object GetContent() => HtmlSnippet;
        public static string Escape(string text) => WebUtility.HtmlEncode(text ?? string.Empty);
        static Color Fore(IHighlightingStyleRegistry registry, IClassificationType type, Color fallback)
            => registry?[type]?.Foreground ?? fallback;
        public static Color GetCommentForegroundColor(IHighlightingStyleRegistry registry) => Fore(registry, ClassificationTypes.Comment, Colors.Green);
        public static Color GetKeywordForegroundColor(IHighlightingStyleRegistry registry) => Fore(registry, ClassificationTypes.Keyword, Colors.Blue);
        public static Color GetNeutralForegroundColor(IHighlightingStyleRegistry registry) => Colors.Gray;
        public static Color GetTypeNameForegroundColor(IHighlightingStyleRegistry registry) => Colors.Teal;
    }

    public class PlainTextContentProvider : IContentProvider
    {
        public PlainTextContentProvider(string text) { Text = text; }
        public string Text { get; }
        public object GetContent() => Text;
    }

    public abstract class IntelliPromptSessionBase : IIntelliPromptSession
    {
        public abstract IIntelliPromptSessionType SessionType { get; }
        public bool IsOpen { get; private set; }
        public IEditorView View { get; private set; }
        public TextSnapshotRange SnapshotRange { get; set; }
        public event EventHandler<System.ComponentModel.CancelEventArgs> Closed;
        public virtual void Open(IEditorView view) => Open(view, view.Selection.TextRange);
        public virtual void Open(IEditorView view, TextRange textRange)
        {
            var manager = IntelliPromptManager.Of(view);
            manager?.CloseSessions(SessionType);
            View = view;
            if (view?.CurrentSnapshot != null) SnapshotRange = new TextSnapshotRange(view.CurrentSnapshot, textRange);
            IsOpen = true;
            manager?.Sessions.Add(this);
        }
        public virtual void Close(bool cancelled)
        {
            if (!IsOpen) return;
            IsOpen = false;
            IntelliPromptManager.Of(View)?.Sessions.Remove(this);
            Closed?.Invoke(this, new System.ComponentModel.CancelEventArgs(cancelled));
        }
    }

    public class CompletionItem : ICompletionItem
    {
        public CompletionItem() { }
        public CompletionItem(string text, IImageSourceProvider imageSourceProvider) { Text = text; ImageSourceProvider = imageSourceProvider; }
        public CompletionItem(string text, IImageSourceProvider imageSourceProvider, IContentProvider descriptionProvider) : this(text, imageSourceProvider) { DescriptionProvider = descriptionProvider; }
        public CompletionItem(string text, IImageSourceProvider imageSourceProvider, string description) : this(text, imageSourceProvider, description == null ? null : new PlainTextContentProvider(description)) { }
        public CompletionItem(string text, IImageSourceProvider imageSourceProvider, IContentProvider descriptionProvider, string autoCompletePreText, string autoCompletePostText)
            : this(text, imageSourceProvider, descriptionProvider) { AutoCompletePreText = autoCompletePreText; AutoCompletePostText = autoCompletePostText; }
        public CompletionItem(string text, IImageSourceProvider imageSourceProvider, IContentProvider descriptionProvider, string autoCompletePreText, string autoCompletePostText, object tag)
            : this(text, imageSourceProvider, descriptionProvider, autoCompletePreText, autoCompletePostText) { Tag = tag; }
        public string Text { get; set; }
        public string AutoCompletePreText { get; set; }
        public string AutoCompletePostText { get; set; }
        public IImageSourceProvider ImageSourceProvider { get; set; }
        public IContentProvider DescriptionProvider { get; set; }
        public object Tag { get; set; }
    }

    public class CompletionFilter : ICompletionFilter
    {
        readonly Func<ICompletionSession, ICompletionItem, CompletionFilterResult> filter;
        public CompletionFilter(string key, Func<ICompletionSession, ICompletionItem, CompletionFilterResult> filter) { Key = key; this.filter = filter; }
        public string Key { get; }
        public object Content { get; set; }
        public object ToolTip { get; set; }
        public CompletionFilterDisplayMode DisplayMode { get; set; }
        public System.Windows.Input.KeyGesture KeyGesture { get; set; }
        public string GroupName { get; set; }
        public CompletionFilterResult Filter(ICompletionSession session, ICompletionItem item) => filter?.Invoke(session, item) ?? CompletionFilterResult.Include;
    }

    public class CompletionSession : IntelliPromptSessionBase, ICompletionSession
    {
        public override IIntelliPromptSessionType SessionType => IntelliPromptSessionTypes.Completion;
        public CompletionItemCollection Items { get; } = new CompletionItemCollection();
        IList<ICompletionItem> ICompletionSession.Items => Items;
        public IList<ICompletionFilter> Filters { get; } = new List<ICompletionFilter>();
        public object Context { get; set; }
        public bool CanHighlightMatchedText { get; set; }
        public QuaneniaSoftware.Text.RegularExpressions.CharClass AllowedCharacters { get; set; }
        public bool CanCommitWithoutPopup { get; set; }
        public bool CanFilterUnmatchedItems { get; set; }
        public CompletionMatchOptions MatchOptions { get; set; }
        public QuaneniaSoftware.Text.RegularExpressions.CharClass CommitCharacters { get; set; }
        public ICompletionItem Selection { get; set; }
        public void SortItems() => SortItems(Comparer<ICompletionItem>.Create((a, b) => string.Compare(a?.Text, b?.Text, StringComparison.OrdinalIgnoreCase)));
        public void SortItems(IComparer<ICompletionItem> comparer)
        {
            var sorted = Items.OrderBy(i => i, comparer).ToList();
            Items.Clear();
            foreach (var i in sorted) Items.Add(i);
        }
        public void Commit()
        {
            var item = Selection ?? Items.FirstOrDefault();
            if (item != null && View != null)
            {
                var text = (item.AutoCompletePreText ?? item.Text) + item.AutoCompletePostText;
                View.Document.ReplaceText(TextChangeTypes.AutoComplete, SnapshotRange.TextRange, text);
            }
            Close(false);
        }
        public void Refresh() { }
    }

    public class CompletionItemCollection : List<ICompletionItem>
    {
        public IDisposable CreateBatch() => new Batch();
        sealed class Batch : IDisposable { public void Dispose() { } }
    }

    public class SignatureItem : ISignatureItem
    {
        public SignatureItem() { }
        public SignatureItem(IContentProvider contentProvider) { ContentProvider = contentProvider; }
        public SignatureItem(IContentProvider contentProvider, object tag) : this(contentProvider) { Tag = tag; }
        public IContentProvider ContentProvider { get; set; }
        public object Tag { get; set; }
    }

    public class ParameterInfoSession : IntelliPromptSessionBase, IParameterInfoSession
    {
        public override IIntelliPromptSessionType SessionType => IntelliPromptSessionTypes.ParameterInfo;
        public IList<ISignatureItem> Items { get; } = new List<ISignatureItem>();
        public ISignatureItem Selection { get; set; }
        public object Context { get; set; }
        public override void Open(IEditorView view, TextRange textRange) { if (Selection == null) Selection = Items.FirstOrDefault(); base.Open(view, textRange); }
        public void SelectNext() { if (Items.Count > 0) Selection = Items[(Items.IndexOf(Selection) + 1) % Items.Count]; }
        public void Refresh() { }
    }

    public class QuickInfoSession : IntelliPromptSessionBase, IQuickInfoSession
    {
        public override IIntelliPromptSessionType SessionType => IntelliPromptSessionTypes.QuickInfo;
        public object Content { get; set; }
        public object Context { get; set; }
    }

    public abstract class CompletionProviderBase : ICompletionProvider
    {
        public abstract bool RequestSession(IEditorView view, bool canCommitWithoutPopup);
        protected virtual void OnCompletionSessionInitializing(ICompletionSession session) { }
    }

    public abstract class ParameterInfoProviderBase : IParameterInfoProvider
    {
        public abstract bool RequestSession(IEditorView view);
    }

    public abstract class QuickInfoProviderBase : IQuickInfoProvider
    {
        protected QuickInfoProviderBase() { }
        protected QuickInfoProviderBase(string key) { Key = key; }
        public string Key { get; }
        protected virtual IEnumerable<Type> ContextTypes => Enumerable.Empty<Type>();
        public virtual object GetContext(IEditorView view, int offset) => null;
        protected abstract bool RequestSession(IEditorView view, object context);
        protected bool CanTrackPointerInput { get; private set; }
        public bool RequestSession(IEditorView view, object context, bool canTrackMouse) { CanTrackPointerInput = canTrackMouse; return RequestSession(view, context); }
    }

    public class SquiggleTagQuickInfoProvider : QuickInfoProviderBase
    {
        protected override bool RequestSession(IEditorView view, object context) => false;
    }

    public class CodeSnippetLiteralDeclaration : ICodeSnippetDeclaration
    {
        public string Id { get; set; }
        public string DefaultText { get; set; }
        public string ToolTip { get; set; }
    }

    public class CodeSnippet : ICodeSnippet
    {
        public CodeSnippet() { }
        public CodeSnippet(string title, string author, string description) { Title = title; Author = author; Description = description; }
        public string Title { get; set; }
        public string Author { get; set; }
        public string Description { get; set; }
        public string Shortcut { get; set; }
        public string CodeLanguage { get; set; }
        public string CodeText { get; set; }
        public CodeSnippetTypes SnippetTypes { get; set; } = CodeSnippetTypes.Expansion;
        public object Tag { get; set; }
        public IList<ICodeSnippetDeclaration> Declarations { get; } = new List<ICodeSnippetDeclaration>();
    }

    public class CodeSnippetSerializer
    {
        // Reads Visual Studio .snippet XML: Header/Title, Shortcut, Description, Author and Snippet/Declarations/Literal, Snippet/Code.
        public IEnumerable<ICodeSnippet> LoadFromStream(System.IO.Stream stream)
        {
            var list = new List<ICodeSnippet>();
            if (stream == null) return list;
            var doc = System.Xml.Linq.XDocument.Load(stream);
            string V(System.Xml.Linq.XElement e, string name) => e?.Elements().FirstOrDefault(x => x.Name.LocalName == name)?.Value;
            foreach (var cs in doc.Descendants().Where(x => x.Name.LocalName == "CodeSnippet"))
            {
                var header = cs.Elements().FirstOrDefault(x => x.Name.LocalName == "Header");
                var body = cs.Elements().FirstOrDefault(x => x.Name.LocalName == "Snippet");
                var code = body?.Elements().FirstOrDefault(x => x.Name.LocalName == "Code");
                var snippet = new CodeSnippet(V(header, "Title"), V(header, "Author"), V(header, "Description"))
                {
                    Shortcut = V(header, "Shortcut"), CodeText = code?.Value, CodeLanguage = code?.Attribute("Language")?.Value,
                };
                foreach (var lit in body?.Descendants().Where(x => x.Name.LocalName == "Literal") ?? Enumerable.Empty<System.Xml.Linq.XElement>())
                    snippet.Declarations.Add(new CodeSnippetLiteralDeclaration { Id = V(lit, "ID"), DefaultText = V(lit, "Default"), ToolTip = V(lit, "ToolTip") });
                list.Add(snippet);
            }
            return list;
        }
    }

    public class CodeSnippetFolder : ICodeSnippetFolder
    {
        public CodeSnippetFolder() { }
        public CodeSnippetFolder(string name) { Name = name; }
        public string Name { get; set; }
        public IList<ICodeSnippetFolder> Folders { get; } = new List<ICodeSnippetFolder>();
        public IList<ICodeSnippet> Items { get; } = new List<ICodeSnippet>();
    }

    public class CodeSnippetSelectionSession : IntelliPromptSessionBase, ICodeSnippetSelectionSession
    {
        public override IIntelliPromptSessionType SessionType => IntelliPromptSessionTypes.CodeSnippetSelection;
        public ICodeSnippetFolder RootFolder { get; set; }
        public CodeSnippetTypes SnippetTypes { get; set; }
        public string Label { get; set; }
        protected virtual void OnCompletionSessionInitializing(ICompletionSession session) { }
    }

    public class CodeSnippetTemplateSession : IntelliPromptSessionBase, ICodeSnippetTemplateSession
    {
        public override IIntelliPromptSessionType SessionType => IntelliPromptSessionTypes.CodeSnippetTemplate;
        public ICodeSnippet CodeSnippet { get; set; }
        public override void Open(IEditorView view, TextRange textRange)
        {
            base.Open(view, textRange);
            var text = CodeSnippet?.CodeText ?? string.Empty;
            foreach (var d in CodeSnippet?.Declarations ?? Array.Empty<ICodeSnippetDeclaration>()) text = text.Replace("$" + d.Id + "$", d.DefaultText);
            text = text.Replace("$end$", string.Empty).Replace("$selected$", string.Empty);
            view?.Document.ReplaceText(TextChangeTypes.Typing, textRange, text);
        }
    }

    public class CodeSnippetProvider
    {
        public CodeSnippetProvider() { }
        public CodeSnippetProvider(string rootFolderName) { RootFolder = new CodeSnippetFolder(rootFolderName); }
        public ICodeSnippetFolder RootFolder { get; set; }
        protected virtual ICodeSnippetSelectionSession CreateSelectionSession(ICodeSnippetFolder rootFolder, CodeSnippetTypes snippetType)
            => new CodeSnippetSelectionSession { RootFolder = rootFolder, SnippetTypes = snippetType };
        public bool RequestSelectionSession(IEditorView view, CodeSnippetTypes snippetType)
        {
            if (view == null || RootFolder == null) return false;
            CreateSelectionSession(RootFolder, snippetType).Open(view, view.Selection.TextRange);
            return true;
        }
        public bool RequestTemplateSession(IEditorView view, ICodeSnippet snippet)
        {
            if (view == null || snippet == null) return false;
            new CodeSnippetTemplateSession { CodeSnippet = snippet }.Open(view, view.Selection.TextRange);
            return true;
        }
    }
}
