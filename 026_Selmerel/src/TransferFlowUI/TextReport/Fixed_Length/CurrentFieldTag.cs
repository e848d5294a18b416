/*
 * Pairs a classification tag for the current field with a collection tagger ordered after the
 * FieldTagger. Each new CurrentFieldTag replaces the registry's style for its key with one that
 * uses the current-field color. ClassificationType looks the key up in the ambient registry, using
 * the static instance when nothing is registered.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor.Highlighting.Implementation;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI.TextReport.Fixed_Length;

public class CurrentFieldTag : IClassificationTag
{
    private const string CLASSIFIACTION_TAG_KEY = "CurrentFieldTagger";
    private static readonly IClassificationType _classificationType = new ClassificationType(CLASSIFIACTION_TAG_KEY);

    public CurrentFieldTag()
    {
        // Unregistering before registering drops any style left by an earlier instance, so the
        // newest construction's color is the one registered.
        AmbientHighlightingStyleRegistry.Instance.Unregister(_classificationType);

        AmbientHighlightingStyleRegistry.Instance.Register(_classificationType,
            new HighlightingStyle(foreColor: FlowColors.Instance.FlowColorsTextReport.CurrentFieldSpanIndicator.ForeColor), true);
    }

    public IClassificationType ClassificationType
    {
        get { return AmbientHighlightingStyleRegistry.Instance.GetClassificationType(CLASSIFIACTION_TAG_KEY) ?? _classificationType; }
    }
}

public class CurrentFieldTagger : CollectionTagger<IClassificationTag>
{
    public CurrentFieldTagger(ICodeDocument document)
        : base("CurrentFieldTagger",
            new[]
            {
                new Ordering("FieldTagger", OrderPlacement.After)
            },
            document,
            true)
    {
    }
}
