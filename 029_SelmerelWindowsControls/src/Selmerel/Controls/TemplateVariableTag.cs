/*
 * Supplies a classification tag whose type, keyed "TemplateVariableTagger", is paired with a blue
 * highlighting style in the ambient registry. Each construction registers that style again, and
 * the ClassificationType getter resolves the type from the registry by key.
 */
using System.Windows.Media;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;

namespace Selmerel.Controls
{
    public class TemplateVariableTag : IClassificationTag
    {
        const string CLASSIFIACTION_TAG_KEY = "TemplateVariableTagger";

        static readonly IClassificationType _classificationType = new ClassificationType(CLASSIFIACTION_TAG_KEY);

        public TemplateVariableTag()
        {
            // The type is static and shared by every tag, so each construction drops its earlier
            // registration and registers it again with blue.
            AmbientHighlightingStyleRegistry.Instance.Unregister(_classificationType);
            AmbientHighlightingStyleRegistry.Instance.Register(
                _classificationType,
                new HighlightingStyle(Colors.Blue),
                true);
        }
        public IClassificationType ClassificationType
        {
            get
            {

                // Falls back to the static type when the registry returns null for the key.
                return AmbientHighlightingStyleRegistry.Instance.GetClassificationType(CLASSIFIACTION_TAG_KEY) ?? _classificationType;
            }
        }
    }
}
