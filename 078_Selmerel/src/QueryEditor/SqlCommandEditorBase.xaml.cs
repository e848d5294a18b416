/*
 * A WPF user control that wraps an inner SQL editor, forwarding its events, text and editing
 * commands. Database context enters through EditorDbInfo. That setter sets ProviderType, passes
 * the provider's direct-OQL flag to the inner editor, reloads the language and raises
 * DbInfoChanged. ProviderType in turn rebuilds the snippet folder for the new provider. Snippets
 * reach the editor in three ways: a SnippetNode dropped on the editor, the helpers that build
 * INSERT, UPDATE or DELETE snippets for a table, and direct ActivateSnippet calls. All three end
 * in sqlEditor.ActivateSnippet.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.QueryEditor.Controls.SqlEditor;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.WindowsControls.Sql_Editor;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for SqlCommandEditorBase.xaml
    /// </summary>
    public partial class SqlCommandEditorBase : BaseUserControlWPF
    {
        private DatabaseInfo _EditorDbInfo;
        private DataProviderType _ProviderType;
        private QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippetFolder _SnippetFolder;
        /// <summary>
        /// Static, so the counter is shared by every editor in the process. Each constructed editor
        /// takes the next number for its default file name.
        /// </summary>
        private static int _NextDocNumber = 1;
        /// <summary>
        /// A public delegate field, not an event, invoked by the EditorDbInfo setter after the
        /// language reload.
        /// </summary>
        public EventHandler<CommandEditorDbInfoEventArgs> DbInfoChanged;

        /// <summary>
        /// A shortcut to the inner SyntaxEditor. The constructor attaches its key and drag handlers
        /// here.
        /// </summary>
        private QuaneniaSoftware.Windows.Controls.SyntaxEditor.SyntaxEditor _Editor => sqlEditor._Editor;

        #region Events

        /// <summary>
        /// Add and remove are forwarded, so handlers are stored on sqlEditor rather than on this
        /// control.
        /// </summary>
        public event EventHandler<EventArgs> SelectionChanged
        {
            add => sqlEditor.SelectionChanged += value;
            remove => sqlEditor.SelectionChanged -= value;
        }

        public event EventHandler FilePathChanged
        {
            add => sqlEditor.FilePathChanged += value;
            remove => sqlEditor.FilePathChanged -= value;
        }

        #endregion

        public string[] CommandBatches => sqlEditor.CommandBatches;

        public string FilePath => sqlEditor.FilePath;
        public void Indent() => sqlEditor.Indent();
        public void Outdent() => sqlEditor.Outdent();
        public void Comment() => sqlEditor.Comment();
        public void Uncomment() => sqlEditor.Uncomment();
        public void AppendText(string text) => sqlEditor.AppendText(text);

        [Browsable(false)]
        public DataProviderType ProviderType
        {
            get { return _ProviderType; }
            set
            {
                _ProviderType = value;

                // The language is reloaded here only for providers that run OQL directly, while
                // snippets are reloaded for every provider.
                if (JaldaLinContext.Client.DbProviders.GetDbProvider(value).RunsOqlDirectly)
                    sqlEditor.LoadLanguage();

                LoadSnippets(value);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DatabaseInfo EditorDbInfo
        {
            get => _EditorDbInfo;
            set
            {
                _EditorDbInfo = value;

                // A null DbInfo leaves the provider and the OQL flag unchanged. The language is
                // still reloaded and DbInfoChanged is still raised with null.
                if (EditorDbInfo != null)
                {
                    ProviderType = value.DataProvider;
                    var provider = EditorDbInfo.GetProvider();
                    sqlEditor.RunOqlDirectly = provider.RunsOqlDirectly;
                }

                sqlEditor.LoadLanguage();
                DbInfoChanged?.Invoke(this,
                    new CommandEditorDbInfoEventArgs(value));
            }
        }

        public IDbConnection Connection { get; set; }

        public SqlCommandEditorBase()
        {
            InitializeComponent();

            // Drop events only reach the inner editor when AllowDrop is set.
            _Editor.AllowDrop = true;
            _Editor.KeyDown += _Editor_KeyDown;

            _Editor.DragEnter += SqlCommandEditorBase_DragEnter;
            _Editor.Drop += SqlCommandEditorBase_DragDrop;
            _Editor.DragOver += SqlCommandEditorBase_DragOver;
            // For example, the first editor gets the localized query label followed by 1, the next
            // one 2, and so on.
            sqlEditor.DefaultFilePath = Selmerel.Localization.Localizable.Strings.Query + _NextDocNumber++;
        }

        private void _Editor_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void SqlCommandEditorBase_DragOver(object sender, DragEventArgs e)
        {
            // The Move effect is reported whatever is being dragged. The drop handler filters the
            // data.
            e.Effects = DragDropEffects.Move;
        }

        private void SqlCommandEditorBase_DragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Move;
        }

        private void SqlCommandEditorBase_DragDrop(object sender, DragEventArgs e)
        {
            // Drops whose data is not a SnippetNode are ignored.
            if (!(e.Data is SnippetNode snippetNode)) return;

            QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet snippet = snippetNode.CodeSnippet;
            ActivateSnippet(snippet);
        }

        private void LoadSnippets(DataProviderType providerType)
        {
            // A fresh folder replaces the previous one on each provider change.
            _SnippetFolder = new QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippetFolder(Localizable.Strings.SQLSnippets);
            _SnippetFolder.Items.Clear();
            if (SnippetManager.Instance.ContainsKey(providerType))
            {
                // When the provider has no snippet list, the folder stays empty.
                SnippetManager.Instance[providerType].ForEach(item => _SnippetFolder.Items.Add(item));
            }
        }

        public void ShowSnippets()
        {
        }

        /// <summary>
        /// Activates 'Update' code snippet with specified table. IntelliPrompt of editor window needs to be shown.
        /// </summary>
        /// <param name="table">Table to insert into</param>
        /// <param name="provider">Data provider to get database language</param>
        public void ActivateUpdateSnippet(Table table, IDbProvider provider)
        {
            // Each DML helper builds a one-off snippet from the table and provider, then goes
            // through the same activation path as any other snippet.
            DmlSnippets snippets = new DmlSnippets();
            QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet updateCodeSnippet = snippets.GetUpdateSnippet(table, provider);

            ActivateSnippet(updateCodeSnippet);
        }

        public void ActivateSnippet(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet snippet)
        {
            // All snippet routes end here, handing the snippet to the inner editor.
            sqlEditor.ActivateSnippet(snippet);
        }

        public void ActivateInsertSnippet(Table table, IDbProvider provider)
        {
            DmlSnippets snippets = new DmlSnippets();
            QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet snippet = snippets.GetInsertSnippet(table, provider);
            ActivateSnippet(snippet);
        }

        public void ActivateDeleteSnippet(Table table, IDbProvider provider)
        {
            DmlSnippets snippets = new DmlSnippets();
            QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet snippet = snippets.GetDeleteSnippet(table, provider);

            ActivateSnippet(snippet);
        }
    }
}
