/*
 * Collection-based tagger of read-only region tags for a code document, keyed
 * "ReadOnlyRegionTagger", passing true as the final flag.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Utility;

namespace Selmerel.TransferFlowUI.TextReport.Fixed_Length
{
    public class ReadOnlyRegionTagger : CollectionTagger<IReadOnlyRegionTag>
    {
        public ReadOnlyRegionTagger(ICodeDocument document) : base("ReadOnlyRegionTagger", null, document, true)
        { }
    }
}
