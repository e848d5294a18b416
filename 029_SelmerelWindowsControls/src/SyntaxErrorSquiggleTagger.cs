/*
 * Squiggle tagger for syntax errors, stored on the document under its own key. The static
 * constructor registers a red highlighting style for the syntax-error classification once, before
 * the first instance is created, so tags from every instance share that style.
 */
using System.Windows.Media;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;

namespace Selmerel.WindowsControls
{
    public class SyntaxErrorSquiggleTagger : BaseSquiggleTagger
    {
        private const string SyntaxErrorSquiggleTaggerKey = "SyntaxErrorSquiggleTagger";

        static SyntaxErrorSquiggleTagger()
        {
            AmbientHighlightingStyleRegistry.Instance.Register(ClassificationTypes.SyntaxError,
                new HighlightingStyle(Color.FromRgb(255, 0, 0)));
        }

        public SyntaxErrorSquiggleTagger(ICodeDocument document) : base(document, SyntaxErrorSquiggleTaggerKey)
        {
        }

        protected override IClassificationType ClassificationType => ClassificationTypes.SyntaxError;
    }
}
