/*
 * Defines a classification tagger ordered after the CurrentFieldTagger, and the tag it carries,
 * whose foreground color comes from the shared report color settings. Constructing a
 * CurrentErrorInstanceTag registers its style with the ambient highlighting registry under a fixed
 * key. ClassificationType returns whatever the registry holds for that key, falling back to the
 * static instance.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.Text.Utility;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI.TextReport.Fixed_Length;

public class CurrentErrorFieldInstanceTagger : CollectionTagger<IClassificationTag>
{
    public CurrentErrorFieldInstanceTagger(ICodeDocument document)
        : base("CurrentErrorFieldInstanceTagger",
            new[]
            {
                new Ordering("CurrentFieldTagger", OrderPlacement.After)
            },
            document,
            true)
    {
    }
}

public class CurrentErrorInstanceTag : IClassificationTag
{
    private const string CLASSIFIACTION_TAG_KEY = "CurrentErrorFieldInstanceTagger";
    private static readonly IClassificationType _classificationType = new ClassificationType(CLASSIFIACTION_TAG_KEY);

    public CurrentErrorInstanceTag()
    {
        // The style is registered on every construction, not once per type, and the color is read
        // from the settings at that moment.
        AmbientHighlightingStyleRegistry.Instance.Register(_classificationType,
            new HighlightingStyle(foreColor: FlowColors.Instance.FlowColorsTextReport.FieldVerificationSpanIndicator.ForeColor), true);
    }

    public IClassificationType ClassificationType
    {
        get { return AmbientHighlightingStyleRegistry.Instance.GetClassificationType(CLASSIFIACTION_TAG_KEY) ?? _classificationType; }
    }
}
