/*
 * Provides a squiggle tagger whose tags are classified as CompilerError, and styles that
 * classification for the text report. The static constructor registers a bold style once for the
 * type, using the palette's field-error colour both in the HighlightingStyle constructor and as
 * the background. Because the style is registered against the shared CompilerError classification
 * in the ambient registry, it is the style held for that classification from then on, not one
 * private to this tagger.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls.TextReport
{
    public class FieldVerificationErrorSpanIndicatorTagger : BaseSquiggleTagger
    {
        private const string FieldErrorErrorSquiggleTaggerKey = "FieldErrorErrorSquiggleTaggerKey";

        /// <summary>
        /// A static constructor runs once, before the first instance is created, so the style is
        /// registered a single time however many taggers are built for different documents.
        /// </summary>
        static FieldVerificationErrorSpanIndicatorTagger()
        {
            AmbientHighlightingStyleRegistry.Instance.Register(ClassificationTypes.CompilerError,
                                                               new HighlightingStyle(
                                                                   FlowColors
                                                                       .Instance
                                                                       .FlowColorsTextReport.FieldErrorSpanIndicator)
                                                               {
                                                                   Background =
                                                                       FlowColors
                                                                       .Instance
                                                                       .FlowColorsTextReport.FieldErrorSpanIndicator,
                                                                   Bold = true,
                                                               });
        }
        public FieldVerificationErrorSpanIndicatorTagger(ICodeDocument document) :
            base(document, FieldErrorErrorSquiggleTaggerKey)
        {
        }

        /// <summary>
        /// Ties this tagger's squiggles to the CompilerError classification styled in the static
        /// constructor.
        /// </summary>
        protected override IClassificationType ClassificationType
        {
            get { return ClassificationTypes.CompilerError; }
        }
    }
}
