/*
 * Base for taggers that keep a collection of squiggle tags on a code document under a string key.
 * Subclasses supply only the classification type, and GetSquiggleTag builds a tag of that type
 * whose quick-info content is the given message as plain text.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace Selmerel.WindowsControls
{
    public abstract class BaseSquiggleTagger : CollectionTagger<ISquiggleTag>
    {
        protected abstract IClassificationType ClassificationType { get; }

        protected BaseSquiggleTagger(ICodeDocument document, string key) : base(key, null, document, true)
        {
        }

        public SquiggleTag GetSquiggleTag(string msg)
        {
            return new SquiggleTag()
            {
                ClassificationType = ClassificationType,
                ContentProvider = new PlainTextContentProvider(msg)
            };
        }
    }
}
