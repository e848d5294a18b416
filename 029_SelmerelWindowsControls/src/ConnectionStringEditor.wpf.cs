/*
 * Wraps a syntax editor for typing connection strings. The constructor turns off the indicator
 * margin, both scroll bars and horizontal splitting, and turns on word wrap. LoadLanguage then
 * loads the highlighting definition from an embedded resource.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using QuaneniaSoftware.Text.Implementation;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls
{
    public partial class ConnectionStringEditorWPF :BaseUserControlWPF
    {
        private readonly string _FileName = "ConnectionStringSyntax.langdef";

        public ConnectionStringEditorWPF()
        {
            InitializeComponent();
            SqlEditor._Editor.IsIndicatorMarginVisible = false;
            SqlEditor._Editor.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            SqlEditor._Editor.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            SqlEditor._Editor.CanSplitHorizontally = false;
            SqlEditor._Editor.WordWrapMode = QuaneniaSoftware.Windows.Controls.SyntaxEditor.WordWrapMode.WordWrap;
        }

        public void LoadLanguage( )
        {
            try
            {
                var serializer = new SyntaxLanguageDefinitionSerializer();
                // The resource name is the runtime type's namespace, then a fixed folder path,
                // then the file name. Moving the .langdef file or the class changes the name that
                // is looked up.
                var code = GetType().Namespace + ".Database_Connection.Connection_Controls.Odbc_Connection_Controls." + _FileName;
                var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(code);
                
                var language = serializer.LoadFromStream(stream);
                SqlEditor._Editor.Document.Language = language;
            }
            catch (Exception e)
            {
                // Any exception while loading is shown in an error box instead of being thrown.
                // Because the language is assigned last, the editor keeps its previous language
                // when loading fails.
                InfoBoxWPF.ShowError(e);
            }
        }
    }
}
