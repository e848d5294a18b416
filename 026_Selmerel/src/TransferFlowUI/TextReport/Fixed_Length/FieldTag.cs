/*
 * Holds the base field highlighting. FieldTag registers a foreground style for the field key, and
 * FieldTagger, which has no ordering constraints, is the tagger that CurrentFieldTagger orders
 * itself after. The tag's ClassificationType resolves through the ambient registry by key and
 * falls back to its static instance.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI.TextReport.Fixed_Length;

public class FieldTag : IClassificationTag
{
    private const string CLASSIFIACTION_TAG_KEY = "FieldTagger";
    private static readonly IClassificationType _classificationType = new ClassificationType(CLASSIFIACTION_TAG_KEY);

    public FieldTag()
    {
        // Removing the old registration first lets a changed field color in the report settings
        // apply to the next tag created.
        AmbientHighlightingStyleRegistry.Instance.Unregister(_classificationType);

        AmbientHighlightingStyleRegistry.Instance.Register(_classificationType,
            new HighlightingStyle(foreColor: FlowColors.Instance.FlowColorsTextReport.FieldSpanIndicator.ForeColor), true);
    }

    public IClassificationType ClassificationType
    {
        get { return AmbientHighlightingStyleRegistry.Instance.GetClassificationType(CLASSIFIACTION_TAG_KEY) ?? _classificationType; }
    }
}

public class FieldTagger : CollectionTagger<IClassificationTag>
{
    public FieldTagger(ICodeDocument document)
            : base("FieldTagger",
                null,
                document,
                true)
    {
    }
}
