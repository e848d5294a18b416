/*
 * Tagger that keeps EditCommandIndicator tags on a code document, with all tagging done by the
 * base class.
 */
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.Text;
using Selmerel.WindowsControls.AtlEditor;

namespace Selmerel.WindowsControls.AtlEditor
{
    /// <summary>
    /// Tags ranges that carry an edit command indicator.
    /// </summary>
    public class EditCommandIndicatorTagger : IndicatorClassificationTaggerBase<EditCommandIndicator>
    {
        private const string TaggerKey = "EditCommandIndicatorTagger";

        /// <summary>
        /// Registers under TaggerKey, ordered before the tagger named "Token"; the document and the
        /// true flag go straight to the base.
        /// </summary>
        public EditCommandIndicatorTagger(ICodeDocument document)
            : base(TaggerKey, new Ordering[] { new Ordering("Token", OrderPlacement.Before) }, document, true)
        {
        }
    }
}
