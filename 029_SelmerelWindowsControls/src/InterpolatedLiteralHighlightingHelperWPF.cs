/*
 * Syntax highlighting for interpolated text. Its override registers one tagger provider, for the
 * nested classification tagger, in place of the base taggers. That tagger's light styles paint
 * identifiers and enclosures in bold blue, strings in black, and invalid or unexpected text in
 * bold red.
 */
using System.Windows.Media;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace Selmerel.WindowsControls
{
    public class InterpolatedLiteralHighlightingHelperWPF : SyntaxHighlightingHelperWPF
    {
        public InterpolatedLiteralHighlightingHelperWPF(LanguageEditorManagerWPF manager) : base(manager)
        {
        }

        protected override void RegisterTaggers()
        {
            Editor.Document.Language.RegisterService(
                new CodeDocumentTaggerProvider<InterpolatedClassificationTagger>(typeof(InterpolatedClassificationTagger)));
        }
        
        private class InterpolatedClassificationTagger : CustomClassificationTagger
        {
            /// <summary>
            /// A fresh dictionary is built on each call, and it creates new "Enclosures" and
            /// "InvalidOrUnexpected" classification types each time.
            /// </summary>
            protected override System.Collections.Generic.Dictionary<IClassificationType, HighlightingStyle> GetLightCustomTags() =>
                new System.Collections.Generic.Dictionary<IClassificationType, HighlightingStyle>()
                {
                    { ClassificationTypes.Identifier, new HighlightingStyle(Colors.Blue){Bold = true} },
                    { ClassificationTypes.String, new HighlightingStyle(Colors.Black) },
                    { new ClassificationType("Enclosures"), new HighlightingStyle(Colors.Blue){Bold = true} },
                    { new ClassificationType("InvalidOrUnexpected"), new HighlightingStyle(Colors.Red){Bold = true} },
                };

            public InterpolatedClassificationTagger(ICodeDocument document) : base(document)
            {
            }
        }
    }
}
