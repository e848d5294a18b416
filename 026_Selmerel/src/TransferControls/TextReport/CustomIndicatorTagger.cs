/*
 * Three taggers that attach indicator tags of a given type to a code document. Each registers
 * under its own key and orders itself against the tagger keyed "Token". The custom-span tagger
 * goes after "Token", and the positive and negative region taggers go before it. All three pass
 * the same trailing true flag to the shared base class.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace Selmerel.TransferControls.TextReport
{
    public class CustomIndicatorTagger : IndicatorClassificationTaggerBase<CustomSpanIndicator>
    {
        private const string TaggerKey = "CustomIndicatorTagger";

        /// <summary>
        /// Placing this tagger After "Token" is the one difference from the two region taggers
        /// below, which both use Before.
        /// </summary>
        public CustomIndicatorTagger(ICodeDocument document) :
            base(TaggerKey, new[] { new QuaneniaSoftware.Text.Utility.Ordering("Token", QuaneniaSoftware.Text.Utility.OrderPlacement.After) },
                 document, true)
        {
        }
    }

    /// <summary>
    /// Same construction as CustomIndicatorTagger, but with its own key and ordered before "Token".
    /// </summary>
    public class PositiveRegionSpanIndicatorTagger : IndicatorClassificationTaggerBase<PositiveRegionSpanIndicator>
    {
        private const string TaggerKey = "PositiveRegionSpanIndicatorTagger";
        public PositiveRegionSpanIndicatorTagger(ICodeDocument document) :
            base(TaggerKey, new[] { new QuaneniaSoftware.Text.Utility.Ordering("Token", QuaneniaSoftware.Text.Utility.OrderPlacement.Before) },
                 document, true)
        {
        }
    }

    public class NegativeRegionSpanIndicatorTagger : IndicatorClassificationTaggerBase<NegativeRegionSpanIndicator>
    {
        private const string TaggerKey = "NegativeRegionSpanIndicatorTagger";
        public NegativeRegionSpanIndicatorTagger(ICodeDocument document) :

            base(TaggerKey, new[] { new QuaneniaSoftware.Text.Utility.Ordering("Token", QuaneniaSoftware.Text.Utility.OrderPlacement.Before) },
                 document, true)
        {
        }
    }
}
