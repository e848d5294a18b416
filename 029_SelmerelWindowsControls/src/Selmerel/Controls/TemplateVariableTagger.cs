/*
 * Collection-based tagger of classification tags for a code document, created under the key
 * "TemplateVariableTagger" with false as the final flag.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace Selmerel.Controls
{
    public class TemplateVariableTagger : CollectionTagger<IClassificationTag>
    {
        public TemplateVariableTagger(ICodeDocument document) : base("TemplateVariableTagger", null, document, false)
        { }
    }
}
