/*
 * Hosts a GraphQL editor on EditorBaseWPF. Its language definition is loaded from an embedded
 * resource into the editor document, with a parse-error tagger registered. Turning
 * ShowSyntaxHighlighting off swaps in a plain "Dynamic" language, and turning it on reloads the
 * definition. Comment marks each non-blank line of the selection.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining;
using Selmerel.Core;
using Selmerel.WindowsControls.Sql_Editor;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace Selmerel.WindowsControls;

public sealed class GraphQLEditorWPF : EditorBaseWPF
{
    private bool _showSyntaxHighlighting = true;

    public GraphQLEditorWPF()
    {
        LoadLanguage();
        _Editor.IsDefaultContextMenuEnabled = true;
        _Editor.IsDelimiterHighlightingEnabled = true;
        _Editor.Document.OutliningMode = OutliningMode.Automatic;
    }

    private string FileName => "GraphQL.langdef";

    [Browsable(false)]
    public override bool ShowSyntaxHighlighting
    {
        get
        {
            return _showSyntaxHighlighting;
        }
        set
        {
            _showSyntaxHighlighting = value;

            if (!value)
            {
                _Editor.Document.Language = new SyntaxLanguage("Dynamic");
            }
            else
            {
                LoadLanguage();
            }
        }
    }

    public LanguageEditorManagerWPF EditorManager
    {
        set
        {
            // Assigning a manager turns highlighting off, and assigning null turns it back on and
            // reloads the language.
            ShowSyntaxHighlighting = value == null;
        }
    }

    public override void LoadLanguage()
    {
        try
        {
            var loader = new SyntaxLanguageDefinitionSerializer();
            // The resource name is built by putting FileName into the GraphQLConstants.ResourceUri
            // format string.
            string path = string.Format(GraphQLConstants.ResourceUri, FileName);
            Stream file = Assembly.GetExecutingAssembly().GetManifestResourceStream(path);
            var graphQLLanguage = loader.LoadFromStream(file);
            graphQLLanguage.RegisterService(new CodeDocumentTaggerProvider<ParseErrorTagger>(typeof(ParseErrorTagger)));
            _Editor.Document.Language = graphQLLanguage;
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    public override void Comment()
    {
        var selectedRegions = GetSelection();
        // The end line is included. Blank or whitespace-only lines are skipped, and the other
        // lines get three double quotes inserted at their start offset.
        for (int l = selectedRegions.Start.Line; l <= selectedRegions.End.Line; l++)
        {
            var line = _Editor.Document.CurrentSnapshot.Lines[l];
            if (!string.IsNullOrWhiteSpace(line.Text))
            {
                _Editor.Document.InsertText(TextChangeTypes.CommentLines, line.StartOffset, "\"\"\"");
            }
        }
    }
}
