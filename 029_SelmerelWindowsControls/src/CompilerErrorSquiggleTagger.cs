/*
 * Squiggle tagger for compiler errors, stored on the document under its own key. The static
 * constructor registers a red highlighting style for the compiler-error classification once,
 * before the first tagger of this type is created, so tags from every instance draw with that
 * style.
 */
using System.Windows.Media;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;

namespace Selmerel.WindowsControls
{
    public class CompilerErrorSquiggleTagger : BaseSquiggleTagger
    {
        private const string CompilerErrorSquiggleTaggerKey = "CompilerErrorSquiggleTagger";

        static CompilerErrorSquiggleTagger()
        {
            AmbientHighlightingStyleRegistry.Instance.Register(ClassificationTypes.CompilerError,
                new HighlightingStyle(Color.FromRgb(255, 0, 0)));
        }

        public CompilerErrorSquiggleTagger(ICodeDocument document) : base(document, CompilerErrorSquiggleTaggerKey)
        {
        }

        protected override IClassificationType ClassificationType => ClassificationTypes.CompilerError;
    }
}
