/*
 * Provides the fuzzy-lookup layout whose factory methods return match-specific layouts and fields.
 * MatchLayoutField adds per-field scoring and merge settings to the base field.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class MatchLayout : BaseLayout
{
    public override RecordType RecordType => RecordType.FuzzyLookup;

    public override BaseLayout CreateLayout()
    {
        return new MatchLayout();
    }

    /// <summary>
    /// Fields created through this layout are MatchLayoutField, which
    /// DataflowItemDataMatch.GetInputFields requires.
    /// </summary>
    public override BaseField CreateField()
    {
        return new MatchLayoutField();
    }
}

public class MatchLayoutField : BaseField
{
    public MatchLayoutField()
    {
    }

    public MatchLayoutField( BaseField source) : base( source)
    {
    }

    public MatchLayoutField( IMetaElement source) : base( source)
    {
    }

    /// <summary>
    /// Becomes MatchFieldInfo.MinScore in GetInputFields.
    /// </summary>
    public int MinimumScore { get; set; } = 80;

    public int Weight { get; set; } = 1;

    public Match.FieldMatchType FieldMatchType { get; set; }

    public Match.FieldMergeType FieldMergeType { get; set; }
}
